/*
 * Wraps Unibill store billing. Init walks the item mall table in order and collects each row's iOS
 * or Google Play id for the current billing platform. It then hooks the biller's ready, complete,
 * failed and cancelled events and starts Unibill, and onInitDone learns whether the state was
 * anything but CRITICAL_ERROR. DoPurchase keeps its three callbacks in static fields, so only the
 * most recent purchase's callbacks are called, and the event handlers pass each outcome on with
 * the item id.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Unibill;
using Unibill.Impl;

public delegate void PurchaseSuccessCallback( string ID, string Receipt, object pReceiptInfo );
public delegate void PurchaseFailedCallback( string ID, UnibillError[] Errors );
public delegate void PurchaseCancelledCallback( string ID );

/// <summary>
/// Store billing over Unibill: initialised with the store ids of the item mall table, one
/// purchase at a time, answered through the three callbacks.
/// </summary>
public static class IAPSystem
{
	private static bool m_IsInitSuccess;
	private static PurchaseSuccessCallback m_OnSuccess;
	private static PurchaseFailedCallback m_OnFailed;
	private static PurchaseCancelledCallback m_OnCancelled;

	public static void Init( Action<bool> onInitDone )
	{
		bool isApple = GetBillingPlatform() == BillingPlatform.AppleAppStore;
		List<string> storeIDs = new List<string>();
		// ResetByOrder comes before the loop so that GetDataByOrder reads the rows in order from
		// the first.
		GameDataDB.ItemMallDB.ResetByOrder();
		for (int i = 0; i < GameDataDB.ItemMallDB.GetDataSize(); i++)
		{
			S_ItemMall_Tmp item = GameDataDB.ItemMallDB.GetDataByOrder();
			string storeID = isApple ? item.IOSID : item.GooglePlayID;
			// Rows with no id for this platform are left out of the list Unibill is initialised
			// with.
			if (!string.IsNullOrEmpty(storeID))
			{
				storeIDs.Add(storeID);
			}
		}

		Unibiller.onBillerReady = delegate(UnibillState state)
		{
			m_IsInitSuccess = state != UnibillState.CRITICAL_ERROR;
			UnityEngine.Debug.Log("IAP init: " + state);
			if (onInitDone != null)
			{
				onInitDone(m_IsInitSuccess);
			}
		};
		Unibiller.onPurchaseCompleteEvent = OnPurchaseComplete;
		Unibiller.onPurchaseFailed = OnPurchaseFailed;
		Unibiller.onPurchaseCancelled = OnPurchaseCancelled;
		Unibiller.Initialise(storeIDs);
	}

	public static bool IsInitSuccess()
	{
		return m_IsInitSuccess;
	}

	public static BillingPlatform GetBillingPlatform()
	{
		return Unibiller.BillingPlatform;
	}

	public static PurchasableItem GetPurchasableItem( string productID )
	{
		return Unibiller.GetPurchasableItemById(productID);
	}

	public static void DoPurchase( string productID, PurchaseSuccessCallback onSuccess, PurchaseFailedCallback onFailed, PurchaseCancelledCallback onCancelled )
	{
		m_OnSuccess = onSuccess;
		m_OnFailed = onFailed;
		m_OnCancelled = onCancelled;
		Unibiller.initiatePurchase(GetPurchasableItem(productID));
	}

	// A Google Play receipt is the purchase record itself, read into PurchaseReceipt_GooglePlay.
	private static void OnPurchaseComplete( PurchaseEvent e )
	{
		// Stays null on every other platform, so there the success callback gets only the raw
		// receipt string.
		object receiptInfo = null;
		if (GetBillingPlatform() == BillingPlatform.GooglePlay)
		{
			receiptInfo = JsonConvert.DeserializeObject<PurchaseReceipt_GooglePlay>(e.Receipt);
		}
		m_OnSuccess(e.PurchasedItem.Id, e.Receipt, receiptInfo);
	}

	private static void OnPurchaseFailed( PurchasableItem item )
	{
		m_OnFailed(item.Id, Unibiller.Errors);
	}

	private static void OnPurchaseCancelled( PurchasableItem item )
	{
		m_OnCancelled(item.Id);
	}
}
