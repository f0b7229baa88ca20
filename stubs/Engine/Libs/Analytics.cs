// Stand-in for the AppsFlyer and TalkingData analytics plug-ins: each call is printed (AppsFlyer's also kept in Events).
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerManager
{
    static AppsFlyerManager s_Instance;

    // Each call, as "Name arg1 arg2 ...".
    public readonly List<string> Events = new List<string>();

    public static AppsFlyerManager Instance
    {
        get { return s_Instance ?? (s_Instance = new AppsFlyerManager()); }
    }

    void Record(string text)
    {
        Events.Add(text);
        Debug.Log("AppsFlyer: " + text);
    }

    public void Init(string devKey, string appleAppId, string bundleId)
    {
        Record("Init " + devKey + " " + appleAppId + " " + bundleId);
    }

    public void SetCurrencyCode(string currencyCode)
    {
        Record("SetCurrencyCode " + currencyCode);
    }

    public void TrackRevenueUseRichEvent(string eventName, double revenue)
    {
        Record("TrackRevenueUseRichEvent " + eventName + " " + revenue);
    }
}

public static class TDGAVirtualCurrency
{
    static void Record(string text)
    {
        // This only writes to the log, where the TalkingData SDK reports the event to its service,
        // and nothing is kept in a list like AppsFlyerManager.Events.
        Debug.Log("TalkingData: " + text);
    }

    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        Record("OnChargeRequest " + orderId + " " + iapId + " " + currencyAmount + " " + currencyType + " " + virtualCurrencyAmount + " " + paymentType);
    }

    public static void OnChargeSuccess(string orderId)
    {
        Record("OnChargeSuccess " + orderId);
    }
}
