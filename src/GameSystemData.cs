using System;
using System.Collections.Generic;

/// <summary>
/// What the device keeps between runs (saved by GameDataManager).
/// </summary>
public class GameSystemData
{
    public string AccountName = string.Empty;
    public string Password = string.Empty;
    public bool bAutoLogin;
    public bool IsOpenningBattlePlayed;
    public ENUM_OpenIDType BindedOpenID;
    public string BindGoogleOpenID = string.Empty;
    public string ChooseGoogleEmail = string.Empty;
    public bool m_PassChooseNow;
    public bool OpenMoodMenu;
    public ENUM_LanguageType languageType = ENUM_LanguageType.ENUM_LanguageType_Null;
    public ServerCheckDataGoogle IAP_CheckDataGoogle = new ServerCheckDataGoogle();
    public ServerCheckDataApple IAP_CheckDataApple = new ServerCheckDataApple();
    public List<EventNewData> m_SeenEvents = new List<EventNewData>();

    /// <summary>
    /// True unless the event was seen and has not ended yet.
    /// </summary>
    public bool CheckIfNewEvent(int tmpID)
    {
        return !m_SeenEvents.Exists(e => e.m_TmpID == tmpID && Dalvitix2DUtility.RemainTime(e.m_EndTime).Ticks > 0);
    }

    public void AddNewEvent(int tmpID, DateTime endTime)
    {
        m_SeenEvents.RemoveAll(e => e.m_TmpID == tmpID);
        EventNewData data = new EventNewData();
        data.m_TmpID = tmpID;
        data.m_EndTime = endTime;
        m_SeenEvents.Add(data);
    }
}

/// <summary>
/// A Google Play purchase waiting for the web server's check (accountId empty: none).
/// </summary>
public class ServerCheckDataGoogle
{
    public string accountId = string.Empty;
    public string orderId;
    public string packageName;
    public string productID;
    public string token;
    public long purchaseTime;
    public int roleDBID;
    public int tmpID;
    public string receipt;
}

/// <summary>
/// An App Store purchase waiting for the web server's check.
/// </summary>
public class ServerCheckDataApple
{
    public string accountId = string.Empty;
    public string productID;
    public string receipt;
    public int roleDBID;
    public int tmpID;
}
