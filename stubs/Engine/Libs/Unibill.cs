// Stand-in for Unibill (in-app billing). Unibiller.Initialise(product ids) makes the store's items, unpriced
// (price 0, empty price strings), or a test hands it the store's items; onBillerReady is called a frame later.
// There is no store: every purchase ends a frame later failed, unpaid, unless a test called TestApproveNextPurchase(receipt)
// since billing or the engine last started.
using System;
using System.Collections.Generic;
using System.Globalization;
using LibTweens;
using Unibill.Impl;
using UnityEngine;

namespace Unibill.Impl
{
    public enum BillingPlatform
    {
        GooglePlay, AppleAppStore, NexusDesignated
    }

    public enum UnibillError
    {
        BILLER_NOT_READY, BILLING_UNAVAILABLE
    }
}

namespace Unibill
{
    public enum UnibillState
    {
        SUCCESS, CRITICAL_ERROR
    }

    public class PurchasableItem
    {
        public string Id;
        public string LocalId;
        public decimal priceInLocalCurrency;
        public string isoCurrencySymbol = "";
        public string localizedPriceString = "";

        // An item whose price the store did not give.
        internal PurchasableItem(string id)
        {
            Id = id;
            LocalId = id;
        }

        // Priced item: localizedPriceString is "<currency> <price>", e.g. "USD 4.00".
        public PurchasableItem(string id, string localId, decimal price, string isoCurrencySymbol)
        {
            Id = id;
            LocalId = localId;
            priceInLocalCurrency = price;
            this.isoCurrencySymbol = isoCurrencySymbol;
            // Real stores give a price string localized for the buyer, but this one is always the
            // ISO code, a space and an invariant two-decimal price.
            localizedPriceString = isoCurrencySymbol + " " + price.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem;
        public string Receipt;
    }

    public static class Unibiller
    {
        static readonly List<PurchasableItem> s_Items = new List<PurchasableItem>();
        internal static string s_ApprovedReceipt;

        public static readonly BillingPlatform BillingPlatform = BillingPlatform.GooglePlay;

        public static Action<UnibillState> onBillerReady;
        public static Action<PurchaseEvent> onPurchaseCompleteEvent;
        public static Action<PurchasableItem> onPurchaseFailed;
        /// <summary>
        /// This is never raised in the stub, where a purchase that does not go through always ends
        /// in onPurchaseFailed, unlike Unibill, which raises it when the user backs out of a
        /// purchase.
        /// </summary>
        public static Action<PurchasableItem> onPurchaseCancelled;

        public static bool Initialised { get; private set; }
        public static UnibillError[] Errors { get; private set; }

        public static PurchasableItem[] AllPurchasableItems
        {
            get { return s_Items.ToArray(); }
        }

        public static void Initialise(IEnumerable<string> productIds)
        {
            List<PurchasableItem> items = new List<PurchasableItem>();
            foreach (string id in productIds)
                items.Add(new PurchasableItem(id));
            Initialise(items);
        }

        public static void Initialise(IEnumerable<PurchasableItem> storeItems)
        {
            Initialised = false;
            s_ApprovedReceipt = null;
            Errors = new UnibillError[0];
            s_Items.Clear();
            s_Items.AddRange(storeItems);
            TweenRunner.Later(() =>
            {
                Initialised = true;
                Debug.Log("Unibiller ready: " + s_Items.Count + " items");
                if (onBillerReady != null)
                    onBillerReady(UnibillState.SUCCESS);
            });
        }

        public static PurchasableItem GetPurchasableItemById(string id)
        {
            return s_Items.Find(i => i.Id == id);
        }

        public static void initiatePurchase(PurchasableItem item)
        {
            TweenRunner.Later(() => Answer(item));
        }

        // Test control: the next purchase succeeds with this receipt.
        public static void TestApproveNextPurchase(string receipt)
        {
            s_ApprovedReceipt = receipt;
        }

        static void Answer(PurchasableItem item)
        {
            string receipt = s_ApprovedReceipt;
            s_ApprovedReceipt = null;
            if (Initialised && receipt != null)
            {
                Debug.Log("Unibiller purchase complete: " + item.Id);
                if (onPurchaseCompleteEvent != null)
                    onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item, Receipt = receipt });
            }
            else
            {
                Errors = new[] { Initialised ? UnibillError.BILLING_UNAVAILABLE : UnibillError.BILLER_NOT_READY };
                Debug.Log("Unibiller purchase failed: " + item.Id + " " + Errors[0]);
                if (onPurchaseFailed != null)
                    onPurchaseFailed(item);
            }
        }
    }
}
