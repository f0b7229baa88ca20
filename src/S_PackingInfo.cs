/*
 * Plain holder of packing options: a pack time, per-category flags, store and tracking
 * identifiers, currency, channel, logo and payment type, all public and mutable.
 */
using UnityEngine;


public class S_PackingInfo
{
	public int ResourcePackTime = 0;
	
	/// <summary>
	/// Each category flag starts false, so a category is off unless it is set.
	/// </summary>
	public bool bDBF = false;
	public bool bLanguage = false;
	public bool bSound = false;
	public bool bScene = false;
	public bool bTexture = false;
	public bool bCharacter = false;

	public string AppleAppID				= "YOUR_APPLE_APP_ID";
	public string AppsFlyerID 				= "YOUR_APPSFLYER_DEV_KEY";
	public string CurrencyType 				= string.Empty;
	public string DistributionChannel 		= string.Empty;
	public string TalkingDataID 			= string.Empty;
	public string OpeningLogo 				= string.Empty;

	public bool bGooglePlay					= false;
	public bool biTuneStore					= false;
	public ENUM_PaymentType	emPaymentType;
	public bool UseNameRule					= false;
}
