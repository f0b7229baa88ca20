/*
 * Runs an in-app purchase from a mall item template through to a server-side receipt check.
 * DoPayment validates the template, payment type and packing flags, then DoIAPPurchase picks the
 * product ID for the billing platform, starts the store purchase with three callbacks and shows a
 * wait screen. On success the receipt is copied into saved check data for Google Play or the App
 * Store and sent to a web check page. CB_ServerCheckDone then closes the wait screen, and if the
 * request failed, ServerCheckRedo resends the saved Google Play record. InitIAP must have
 * succeeded before any purchase can start.
 */
using System;
using System.Collections.Generic;
using Unibill;
using Unibill.Impl;
using UnityEngine;

/// <summary>
/// Drives one store purchase at a time: the item's template ID is recorded just before
/// IAPSystem.DoPurchase; the failed and cancelled store callbacks clear it, and after a success
/// the server check result clears it.
/// </summary>
public class ItemmallSystem
{
	/// <summary>
	/// Order ID made by GetOrderID for the analytics charge request; the success callback reports
	/// it and empties it.
	/// </summary>
	private string m_IAPOrderID = string.Empty;

	/// <summary>
	/// Template GUID of the item being bought, or -1 when no order is in flight; CheckIfMakingOrder
	/// reads it and the server checks send it as tmpID.
	/// </summary>
	private int m_TmpID = -1;

	public void DoPayment(ENUM_PaymentType emPaymentType, int tmpID)
	{
		S_ItemMall_Tmp data = GameDataDB.ItemMallDB.GetData(tmpID);
		// A missing template, a non-Normal payment type, or a packing with neither store flag set
		// each show the same message box and return before any purchase state is touched.
		if (data == null)
		{
			Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(1454), GameDataDB.StrID(1453), ENUM_MessageBoxType.OK);
			return;
		}
		S_PackingInfo nowPackingInfo = PackingInfoMgr.GetNowPackingInfo();
		if (emPaymentType != ENUM_PaymentType.Normal)
		{
			Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(1454), GameDataDB.StrID(1453), ENUM_MessageBoxType.OK);
			return;
		}
		// Either store flag is enough here; the store actually used is chosen later from the
		// billing platform, not from these flags.
		if (!nowPackingInfo.bGooglePlay && !nowPackingInfo.biTuneStore)
		{
			Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(1454), GameDataDB.StrID(1453), ENUM_MessageBoxType.OK);
			return;
		}
		UnityEngine.Debug.LogWarning("DoPayment - itemTmpGUID:" + data.GetGUID());
		this.DoIAPPurchase(data);
	}

	public void InitIAP()
	{
		IAPSystem.Init(null);
	}

	public bool IsIAPInit()
	{
		return IAPSystem.IsInitSuccess();
	}

	private void DoIAPPurchase(S_ItemMall_Tmp itemTmp)
	{
		// Every early exit in this method shows the same message box and leaves m_TmpID as it was,
		// so no order is marked in flight.
		if (!this.IsIAPInit())
		{
			Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(1454), GameDataDB.StrID(1453), ENUM_MessageBoxType.OK);
			return;
		}
		string productID = string.Empty;
		string platformName = string.Empty;
		// GooglePlay and NexusDesignated both use the template's GooglePlayID, AppleAppStore uses
		// IOSID, and any other platform is refused.
		switch (IAPSystem.GetBillingPlatform())
		{
		case BillingPlatform.GooglePlay:
		case BillingPlatform.NexusDesignated:
			productID = itemTmp.GooglePlayID;
			platformName = "GooglePlay";
			UnityEngine.Debug.LogWarning("DoIAPPurchase - Platform GooglePlay");
			break;
		case BillingPlatform.AppleAppStore:
			productID = itemTmp.IOSID;
			platformName = "AppStore";
			break;
		default:
			Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(1454), GameDataDB.StrID(1453), ENUM_MessageBoxType.OK);
			return;
		}
		// An empty product ID means the template has no product for this store.
		if (productID.Length == 0)
		{
			Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(1454), GameDataDB.StrID(1453), ENUM_MessageBoxType.OK);
			return;
		}
		// The product must also be known to the billing layer, or the purchase is refused.
		PurchasableItem purchasableItem = IAPSystem.GetPurchasableItem(productID);
		if (purchasableItem == null)
		{
			Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(1454), GameDataDB.StrID(1453), ENUM_MessageBoxType.OK);
			return;
		}
		// Recorded before DoPurchase so that the callbacks handed to it find the template ID
		// already set.
		this.m_TmpID = itemTmp.GetGUID();
		IAPSystem.DoPurchase(productID, new PurchaseSuccessCallback(this.CB_PurchaseSuccess), new PurchaseFailedCallback(this.CB_PurchaseFailed), new PurchaseCancelledCallback(this.CB_PurchaseCancelled));
		// Made only after the purchase request; it is used for the analytics charge request below
		// and the charge-success report in CB_PurchaseSuccess.
		this.m_IAPOrderID = this.GetOrderID();
		PurchasableItem purchasableItemById = Unibiller.GetPurchasableItemById(productID);
		Project2App.instance.m_TalkingDataManager.OnChargeRequest(this.m_IAPOrderID, productID, (double)purchasableItemById.priceInLocalCurrency, purchasableItemById.isoCurrencySymbol, itemTmp.Count, platformName);
		// The wait screen stays up until a failed or cancelled callback or the server check result
		// closes it.
		Singleton<GUIWaitServerResponse>.instance.Show(0f);
		UnityEngine.Debug.LogWarning("ItemmallSystem , DoIAPPurchase - End");
	}

	private string GetOrderID()
	{
		// Joins the role's database ID and the tick count of the corrected UTC time with no
		// separator; for example, role 42 and 123456789 ticks give "42123456789".
		DateTime dateTime = DateTime.UtcNow + Project2App.instance.CorrectionTime;
		return Project2App.instance.roleSystem.GetRoleData().roleDBID.ToString() + dateTime.Ticks.ToString();
	}

	/// <summary>
	/// Reports the charge to analytics and, outside debug builds, logs the purchase with its store
	/// price to Facebook and AppsFlyer. It then hands the receipt to the server check that matches
	/// the billing platform.
	/// </summary>
	private void CB_PurchaseSuccess(string ID, string Receipt, object pReceiptInfo)
	{
		UnityEngine.Debug.LogWarning("ItemmallSystem , CB_PurchaseSuccess - ID:" + ID);
		Project2App.instance.m_TalkingDataManager.OnChargeSuccess(this.m_IAPOrderID);
		this.m_IAPOrderID = string.Empty;
		if (Project2App.instance.GameVersion != ENUM_GameVersion.ENUM_Debug)
		{
			PurchasableItem purchasableItemById = Unibiller.GetPurchasableItemById(ID);
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("IAPID", ID);
			FB.AppEvents.LogPurchase((float)purchasableItemById.priceInLocalCurrency, purchasableItemById.isoCurrencySymbol, dictionary);
			GameAppsFlyerManager.Instance.TrackIapUseRichEvent(ID, (double)purchasableItemById.priceInLocalCurrency);
			string message = string.Format("------------- 購買商品成功 : ID = {0} , 價錢 = {1} ", ID, (double)purchasableItemById.priceInLocalCurrency);
			UnityEngine.Debug.Log(message);
		}
		UnityEngine.Debug.LogWarning("Server驗証加值ID[" + ID + "]");
		// Only GooglePlay and AppleAppStore have a server check; any other platform,
		// NexusDesignated included, only logs a warning and sends no check.
		BillingPlatform billingPlatform = IAPSystem.GetBillingPlatform();
		if (billingPlatform != BillingPlatform.GooglePlay)
		{
			if (billingPlatform != BillingPlatform.AppleAppStore)
			{
				UnityEngine.Debug.LogWarning("沒有針對[" + IAPSystem.GetBillingPlatform() + "]設定Server查驗方式");
			}
			else
			{
				// The Apple check data lives in game system data and is saved before the request
				// is sent.
				ServerCheckDataApple iAP_CheckDataApple = Project2App.instance.m_GameDataManager.m_GameSystemData.IAP_CheckDataApple;
				iAP_CheckDataApple.accountId = Project2App.instance.roleSystem.GetAccountName();
				iAP_CheckDataApple.productID = ID;
				iAP_CheckDataApple.receipt = Receipt;
				iAP_CheckDataApple.roleDBID = Project2App.instance.roleSystem.GetRoleData().roleDBID;
				iAP_CheckDataApple.tmpID = this.m_TmpID;
				Project2App.instance.m_GameDataManager.SaveData();
				// The receipt goes out as the purchase_info field rather than in the URL.
				this.ServerCheck_ForAppStore(Project2App.instance.roleSystem.GetAccountName(), ID, Receipt, Project2App.instance.roleSystem.GetRoleData().roleDBID, this.m_TmpID);
			}
		}
		else
		{
			// For Google Play the third callback argument must be a PurchaseReceipt_GooglePlay; if
			// it is null or of another type, only the message box is shown and no check is sent.
			PurchaseReceipt_GooglePlay purchaseReceipt_GooglePlay = null;
			if (pReceiptInfo != null)
			{
				purchaseReceipt_GooglePlay = (pReceiptInfo as PurchaseReceipt_GooglePlay);
			}
			if (purchaseReceipt_GooglePlay == null)
			{
				Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(1454), GameDataDB.StrID(1453), ENUM_MessageBoxType.OK);
			}
			else
			{
				// The fields are copied into the saved Google check record and saved before the
				// request, so ServerCheckRedo can resend the same check from it; a non-empty
				// accountId marks the record as pending.
				ServerCheckDataGoogle iAP_CheckDataGoogle = Project2App.instance.m_GameDataManager.m_GameSystemData.IAP_CheckDataGoogle;
				iAP_CheckDataGoogle.accountId = Project2App.instance.roleSystem.GetAccountName();
				iAP_CheckDataGoogle.orderId = purchaseReceipt_GooglePlay.orderId;
				iAP_CheckDataGoogle.packageName = purchaseReceipt_GooglePlay.packageName;
				iAP_CheckDataGoogle.productID = purchaseReceipt_GooglePlay.productId;
				iAP_CheckDataGoogle.token = purchaseReceipt_GooglePlay.purchaseToken;
				iAP_CheckDataGoogle.purchaseTime = purchaseReceipt_GooglePlay.purchaseTime;
				iAP_CheckDataGoogle.roleDBID = Project2App.instance.roleSystem.GetRoleData().roleDBID;
				iAP_CheckDataGoogle.tmpID = this.m_TmpID;
				iAP_CheckDataGoogle.receipt = Receipt;
				Project2App.instance.m_GameDataManager.SaveData();
				string message = string.Format("CB_PurchaseSuccess - account:{0}, roleID:{1}, tmpID:{2}", new object[]
				{
					iAP_CheckDataGoogle.accountId,
					iAP_CheckDataGoogle.roleDBID,
					iAP_CheckDataGoogle.tmpID
				});
				UnityEngine.Debug.LogError(message);
				// Only the account, role, template and raw receipt go to this check; the other
				// copied receipt fields stay in the saved record.
				this.ServerCheck_ForGooglePlay2(Project2App.instance.roleSystem.GetAccountName(), Project2App.instance.roleSystem.GetRoleData().roleDBID, this.m_TmpID, Receipt);
			}
		}
	}

	public void ServerCheck_ForGooglePlay(string accountId, string orderId, string packageName, string productID, string token, long purchaseTime, int roleDBID, int tmpID)
	{
		// Puts every receipt field plus the game server IP into the query string and sends no
		// separate form field; the result goes to CB_ServerCheckDone.
		string url = string.Format("/checkpurchase/checkpurchase_googleplay.php?accountId={0}&orderId={1}&packageName={2}&productId={3}&token={4}&purchaseTime={5}&roleDBID={6}&tmpID={7}&gameServerIP={8}", new object[]
		{
			accountId,
			orderId,
			packageName,
			productID,
			token,
			purchaseTime,
			roleDBID,
			tmpID,
			Project2App.instance.serverSevice.GetGameClient().GetGameServerIP()
		});
		UnityEngine.Debug.Log("通知驗証 orderId:" + orderId);
		Project2App.instance.LoadDataFromWebServer(url, string.Empty, string.Empty, new LoadUrlDone(this.CB_ServerCheckDone));
	}

	public void ServerCheck_ForGooglePlay2(string accountId, int roleDBID, int tmpID, string receipt)
	{
		// Sends the account, role, template, game server IP and the area version from
		// DalvitixApkConfig in the query string, with the full receipt as the field named receipt;
		// the result goes to CB_ServerCheckDone, as with the other two checks.
		string url = string.Format("/checkpurchase/checkpurchase_googleplayNew.php?accountId={0}&roleDBID={1}&tmpID={2}&gameServerIP={3}&areaVerson={4}", new object[]
		{
			accountId,
			roleDBID,
			tmpID,
			Project2App.instance.serverSevice.GetGameClient().GetGameServerIP(),
			DalvitixApkConfig.GetHolder().GetOwnAreaVerson()
		});
		UnityEngine.Debug.LogWarning("ItemmallSystem , ServerCheck_ForGooglePlay2 - URL:" + url);
		Project2App.instance.LoadDataFromWebServer(url, "receipt", receipt, new LoadUrlDone(this.CB_ServerCheckDone));
	}

	public void ServerCheck_ForAppStore(string accountId, string productID, string purchase_info, int roleDBID, int tmpID)
	{
		// Like ServerCheck_ForGooglePlay2 but for the App Store: the product ID goes in the query,
		// the receipt goes as the purchase_info field, and no area version is sent.
		string url = string.Format("/checkpurchase/checkpurchase_appstore.php?accountId={0}&productId={1}&roleDBID={2}&tmpID={3}&gameServerIP={4}", new object[]
		{
			accountId,
			productID,
			roleDBID,
			tmpID,
			Project2App.instance.serverSevice.GetGameClient().GetGameServerIP()
		});
		UnityEngine.Debug.Log("通知驗証 URL:" + url);
		Project2App.instance.LoadDataFromWebServer(url, "purchase_info", purchase_info, new LoadUrlDone(this.CB_ServerCheckDone));
	}

	/// <summary>
	/// When bSuccess is false it calls ServerCheckRedo, which answers to this same callback, so
	/// each failure triggers another resend for as long as the saved Google record keeps its
	/// accountId.
	/// </summary>
	public void CB_ServerCheckDone(bool bSuccess, string Text)
	{
		string message = string.Format("Check結果 bSuccess[{0}] Text:\n{1}", bSuccess, Text);
		UnityEngine.Debug.LogWarning("ItemmallSystem , CB_ServerCheckDone - Msg:" + message);
		// Cleared on every result, failures included, so CheckIfMakingOrder is false even while a
		// redo is running.
		this.m_TmpID = -1;
		Singleton<GUIWaitServerResponse>.instance.CloseEX();
		if (!bSuccess)
		{
			this.ServerCheckRedo();
			return;
		}
		// A response without the text successandfinish shows a message box, but the saved record
		// below is cleared in either case.
		if (-1 == Text.IndexOf("successandfinish"))
		{
			Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(1447), GameDataDB.StrID(1446), ENUM_MessageBoxType.OK);
		}
		// Emptying accountId ends the retry chain; this clears the Google record even after an App
		// Store check, and the Apple record is left as it is.
		ServerCheckDataGoogle iAP_CheckDataGoogle = Project2App.instance.m_GameDataManager.m_GameSystemData.IAP_CheckDataGoogle;
		iAP_CheckDataGoogle.accountId = string.Empty;
		Project2App.instance.m_GameDataManager.SaveData();
	}

	/// <summary>
	/// A failed or cancelled store purchase only clears the in-flight template and closes the wait
	/// screen; nothing is saved and no server check is made.
	/// </summary>
	private void CB_PurchaseFailed(string ID, UnibillError[] Errors)
	{
		this.m_TmpID = -1;
		Singleton<GUIWaitServerResponse>.instance.CloseEX();
	}

	private void CB_PurchaseCancelled(string ID)
	{
		// Same handling as a failed purchase.
		this.m_TmpID = -1;
		Singleton<GUIWaitServerResponse>.instance.CloseEX();
	}

	public void ServerCheckRedo()
	{
		// Resends the saved Google Play check with the values stored in CB_PurchaseSuccess, and
		// shows the wait screen again, only when the record's accountId is non-empty. Otherwise it
		// does nothing, and the saved App Store record is never resent here.
		if (!string.IsNullOrEmpty(Project2App.instance.m_GameDataManager.m_GameSystemData.IAP_CheckDataGoogle.accountId))
		{
			string message = string.Format("ServerCheckRedo - account:{0}, roleID:{1}, tmpID:{2}", new object[]
			{
				Project2App.instance.m_GameDataManager.m_GameSystemData.IAP_CheckDataGoogle.accountId,
				Project2App.instance.m_GameDataManager.m_GameSystemData.IAP_CheckDataGoogle.roleDBID,
				Project2App.instance.m_GameDataManager.m_GameSystemData.IAP_CheckDataGoogle.tmpID
			});
			UnityEngine.Debug.LogError(message);
			this.ServerCheck_ForGooglePlay2(Project2App.instance.m_GameDataManager.m_GameSystemData.IAP_CheckDataGoogle.accountId, Project2App.instance.m_GameDataManager.m_GameSystemData.IAP_CheckDataGoogle.roleDBID, Project2App.instance.m_GameDataManager.m_GameSystemData.IAP_CheckDataGoogle.tmpID, Project2App.instance.m_GameDataManager.m_GameSystemData.IAP_CheckDataGoogle.receipt);
			Singleton<GUIWaitServerResponse>.instance.Show();
		}
	}

	public bool CheckIfMakingOrder()
	{
		// True from the moment DoIAPPurchase records the template until a purchase callback or the
		// first server check result resets it to -1.
		return this.m_TmpID >= 0;
	}
}
