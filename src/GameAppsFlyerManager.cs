/*
 * Wraps AppsFlyerManager behind a lazily created singleton and enables tracking only when the
 * current packing info has an AppsFlyer ID. Init must run first, because every tracking call
 * returns silently until it has. One-time events are gated by a saved PlayerPrefs flag.
 */
using UnityEngine;

public class GameAppsFlyerManager 
{	
    bool m_isInited = false;
	readonly string PREFIX_NAME = "GameAppsFlyerManager_";

	static GameAppsFlyerManager _instance = null;
	public static GameAppsFlyerManager Instance
	{
		get
		{
			if (_instance == null) 
			{
				_instance = new GameAppsFlyerManager();
			}

			return _instance;
		}
	}

	public void Init()
	{
		S_PackingInfo curPackingInfo = PackingInfoMgr.GetNowPackingInfo ();
		
		// An empty ID leaves m_isInited false, which turns off all tracking.
		if(curPackingInfo.AppsFlyerID == string.Empty)
		{
			return;
		}

		m_isInited = true;
		
		string bundleId = NPBinding.Utility.GetBundleIdentifier ();
		AppsFlyerManager.Instance.Init(curPackingInfo.AppsFlyerID,curPackingInfo.AppleAppID,bundleId);
        AppsFlyerManager.Instance.SetCurrencyCode(curPackingInfo.CurrencyType);
	}

	public void TrackCreateRole()
	{
		if(!m_isInited)
			return;

		EventOnce("CreateRole",0);
	}

	public void TrackIapUseRichEvent(string productName,double money)
	{
		if(!m_isInited)
			return;

		AppsFlyerManager.Instance.TrackRevenueUseRichEvent(productName,money);
	}

	void EventOnce(string eventName,double value)
	{
		string evName = string.Format ("{0}{1}", PREFIX_NAME, eventName);
		// A missing key reads as 0, so the first call goes through.
		int ev = PlayerPrefs.GetInt (evName);
		if (ev == 1)
			return;
		
		// The flag is saved before tracking, so "GameAppsFlyerManager_CreateRole" blocks later
		// reports even if this one fails.
		PlayerPrefs.SetInt (evName, 1);
		PlayerPrefs.Save ();
		
		TrackIapUseRichEvent (eventName, value);
	}
}
