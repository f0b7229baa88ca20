/*
 * Holds a fixed table of per-build packing settings keyed by operator type name (DEV, LOCAL, TEST,
 * TEST_SHH, AWS1, TT, TEMP2) and answers questions about the entry matching
 * C_ResourceControl.NowOperatorType. Init fills the shared static dictionary once through the
 * Init* builders, and the lookup methods only read it, so Init has to run first or every lookup
 * finds nothing. The two consumers turn the current entry into per-ENUM_GameResourceType answers:
 * whether that resource type is packed with the program and which ResourcePackTime applies, and
 * which warning to log when loading its update list fails.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PackingInfoMgr
{
    /// <summary>
    /// Shared by every member; each key is added exactly once, because Dictionary.Add throws on a
    /// duplicate key.
    /// </summary>
    static Dictionary<string, S_PackingInfo> m_PackingInfos = new Dictionary<string, S_PackingInfo>();

    public static void Init()
    {
        // Makes Init safe to call again: without this check a second call would rerun the
        // builders, and Add would throw on the first repeated key, DEV.
        if (m_PackingInfos.Count > 0)
            return;
        InitDEV();
        InitLOCAL();
        InitTEST();
        InitTEST_SHH();
        InitAWS1();
        InitTT();
        InitTEMP2();
        Init();
    }

    static void InitDEV()
    {
        // Each builder creates a fresh S_PackingInfo, sets its fields and registers it under one
        // key. DEV marks none of the six resource types as packed, so GetNowPackingInfo reports
        // bInResource false for all of them.
        S_PackingInfo NewData = new S_PackingInfo();

        NewData.ResourcePackTime = 2015051818;
        NewData.bDBF = false;
        NewData.bLanguage = false;
        NewData.bSound = false;
        NewData.bScene = false;
        NewData.bTexture = false;
        NewData.bCharacter = false;

        NewData.CurrencyType = "TWD";
        NewData.bGooglePlay = true;
        NewData.biTuneStore = true;
        NewData.emPaymentType = ENUM_PaymentType.Null;
        NewData.DistributionChannel = "GooglePlay";
        NewData.TalkingDataID = "YOUR_TALKINGDATA_APP_ID_DEV";

        NewData.OpeningLogo = string.Empty;

        NewData.UseNameRule = false;

        m_PackingInfos.Add( "DEV", NewData );
    }

    static void InitLOCAL()
    {
        // LOCAL sets only four of the six resource flags; bTexture and bCharacter keep whatever
        // value a new S_PackingInfo starts with.
        S_PackingInfo NewData = new S_PackingInfo();

        NewData.ResourcePackTime = 2015051818;
        NewData.bDBF = false;
        NewData.bLanguage = false;
        NewData.bSound = false;
        NewData.bScene = false;

        NewData.CurrencyType = "TWD";
        NewData.bGooglePlay = true;
        NewData.biTuneStore = true;
        NewData.emPaymentType = ENUM_PaymentType.Null;
        NewData.DistributionChannel = "GooglePlay";
        NewData.TalkingDataID = string.Empty;

        NewData.OpeningLogo = string.Empty;

        NewData.UseNameRule = false;

        m_PackingInfos.Add( "LOCAL", NewData );
    }

    static void InitTEST()
    {
        S_PackingInfo NewData = new S_PackingInfo();

        // TEST, TEST_SHH, AWS1, TT and TEMP2 all use the same resource flags (DBF, Language and
        // Scene packed; Sound, Texture and Character not) and turn the iTunes store off. They
        // differ only in ResourcePackTime, DistributionChannel and TalkingDataID.
        NewData.ResourcePackTime = 2016120711;
        NewData.bDBF = true;
        NewData.bLanguage = true;
        NewData.bSound = false;
        NewData.bScene = true;
        NewData.bTexture = false;
        NewData.bCharacter = false;

        NewData.CurrencyType = "TWD";
        NewData.bGooglePlay = true;
        NewData.biTuneStore = false;
        // Normal payment here, while DEV and LOCAL use ENUM_PaymentType.Null.
        NewData.emPaymentType = ENUM_PaymentType.Normal;
        NewData.DistributionChannel = "GooglePlay";
        NewData.TalkingDataID = string.Empty;

        NewData.OpeningLogo = string.Empty;

        NewData.UseNameRule = false;

        m_PackingInfos.Add( "TEST", NewData );
    }

    static void InitTEST_SHH()
    {
        S_PackingInfo NewData = new S_PackingInfo();

        NewData.ResourcePackTime = 2016042118;
        NewData.bDBF = true;
        NewData.bLanguage = true;
        NewData.bSound = false;
        NewData.bScene = true;
        NewData.bTexture = false;
        NewData.bCharacter = false;

        NewData.CurrencyType = "TWD";
        NewData.bGooglePlay = true;
        NewData.biTuneStore = false;
        NewData.emPaymentType = ENUM_PaymentType.Normal;
        NewData.DistributionChannel = "GooglePlay";
        NewData.TalkingDataID = string.Empty;

        NewData.OpeningLogo = string.Empty;

        NewData.UseNameRule = false;

        m_PackingInfos.Add( "TEST_SHH", NewData );
    }

    static void InitAWS1()
    {
        S_PackingInfo NewData = new S_PackingInfo();

        NewData.ResourcePackTime = 2016081801;
        NewData.bDBF = true;
        NewData.bLanguage = true;
        NewData.bSound = false;
        NewData.bScene = true;
        NewData.bTexture = false;
        NewData.bCharacter = false;

        NewData.CurrencyType = "TWD";
        NewData.bGooglePlay = true;
        NewData.biTuneStore = false;
        NewData.emPaymentType = ENUM_PaymentType.Normal;

        // The channel is chosen at runtime from Application.platform instead of being fixed, so
        // one entry yields different channels: IOS on iPhone, and OtherPlatform on any other
        // platform, including the editor.
        if( Application.platform == RuntimePlatform.Android )
        {
            // On Android the channel is "GooglePlay_" followed by the value DalvitixApkConfig returns.
            NewData.DistributionChannel = "GooglePlay_" + DalvitixApkConfig.GetHolder().GetOwnDistributionChannelVerson();
        }
        else if( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            NewData.DistributionChannel = "IOS";
        }
        else
        {
            NewData.DistributionChannel = "OtherPlatform";
        }

        NewData.TalkingDataID = "YOUR_TALKINGDATA_APP_ID";

        NewData.OpeningLogo = string.Empty;

        NewData.UseNameRule = false;

        m_PackingInfos.Add( "AWS1", NewData );
    }

    static void InitTT()
    {
        S_PackingInfo NewData = new S_PackingInfo();

        // Same ResourcePackTime as TEST.
        NewData.ResourcePackTime = 2016120711;
        NewData.bDBF = true;
        NewData.bLanguage = true;
        NewData.bSound = false;
        NewData.bScene = true;
        NewData.bTexture = false;
        NewData.bCharacter = false;

        NewData.CurrencyType = "TWD";
        NewData.bGooglePlay = true;
        NewData.biTuneStore = false;
        NewData.emPaymentType = ENUM_PaymentType.Normal;

        // Same platform-dependent channel rule as AWS1.
        if( Application.platform == RuntimePlatform.Android )
        {
            NewData.DistributionChannel = "GooglePlay_" + DalvitixApkConfig.GetHolder().GetOwnDistributionChannelVerson();
        }
        else if( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            NewData.DistributionChannel = "IOS";
        }
        else
        {
            NewData.DistributionChannel = "OtherPlatform";
        }

        NewData.TalkingDataID = "YOUR_TALKINGDATA_APP_ID";

        NewData.OpeningLogo = string.Empty;

        NewData.UseNameRule = false;

        m_PackingInfos.Add( "TT", NewData );
    }

    static void InitTEMP2()
    {
        S_PackingInfo NewData = new S_PackingInfo();

        NewData.ResourcePackTime = 2016010618;
        NewData.bDBF = true;
        NewData.bLanguage = true;
        NewData.bSound = false;
        NewData.bScene = true;
        NewData.bTexture = false;
        NewData.bCharacter = false;

        NewData.CurrencyType = "TWD";
        NewData.bGooglePlay = true;
        NewData.biTuneStore = false;
        NewData.emPaymentType = ENUM_PaymentType.Normal;
        // Unlike AWS1 and TT, TEMP2 uses a fixed GooglePlay channel whatever the platform.
        NewData.DistributionChannel = "GooglePlay";
        NewData.TalkingDataID = string.Empty;

        NewData.OpeningLogo = string.Empty;

        NewData.UseNameRule = false;

        m_PackingInfos.Add( "TEMP2", NewData );
    }

    #region 取得相關資料
    /// <summary>
    /// Looks up the entry registered under C_ResourceControl.NowOperatorType. When that key is
    /// absent it logs a warning and returns null, which happens for every type if Init has not run
    /// yet, so callers must check for null.
    /// </summary>
    public static S_PackingInfo GetNowPackingInfo()
    {
        string NowType = C_ResourceControl.NowOperatorType;

        if( !m_PackingInfos.ContainsKey( NowType ) )
        {
            Debug.LogWarning( "GetPackingInfo:無法取得版本[" + NowType + "]的打包資訊" );
            return null;
        }

        return m_PackingInfos[ NowType ];
    }

    /// <summary>
    /// Fills the ref arguments from the current entry. If there is no entry, both keep the values
    /// the caller passed in.
    /// </summary>
    public static void GetNowPackingInfo( ENUM_GameResourceType emType, ref bool bInResource, ref int ResourcePackTime )
    {
        S_PackingInfo Info = GetNowPackingInfo();
        if( Info == null )
        {
            Debug.LogWarning( "無法取得目前的打包資訊" );
            return;
        }

        // ResourcePackTime is written before the switch, so for a type with no case below it is
        // still updated, while bInResource keeps its input value and a warning is logged. For
        // example, with NowOperatorType TEST and emType Scene, ResourcePackTime becomes 2016120711
        // and bInResource becomes true; with Sound, bInResource becomes false.
        ResourcePackTime = Info.ResourcePackTime;
        switch( emType )
        {
        case ENUM_GameResourceType.DBF:
            bInResource = Info.bDBF;
            break;
        case ENUM_GameResourceType.Language:
            bInResource = Info.bLanguage;
            break;
        case ENUM_GameResourceType.Sound:
            bInResource = Info.bSound;
            break;
        case ENUM_GameResourceType.Scene:
            bInResource = Info.bScene;
            break;
        case ENUM_GameResourceType.Texture:
            bInResource = Info.bTexture;
            break;
        case ENUM_GameResourceType.Character:
            bInResource = Info.bCharacter;
            break;
        default:
            Debug.LogWarning( "GetNowPackingInfo:沒有針對類型[" + emType + "]設計取得方式" );
            break;
        }
    }

    /// <summary>
    /// Only logs: it changes no state and returns nothing. It picks its message by whether the
    /// failing resource type is packed with the program in the current entry.
    /// </summary>
    public static void CheckLoadUpdateListFail( ENUM_GameResourceType emType, string URL, string ErrorMsg )
    {
        S_PackingInfo Info = GetNowPackingInfo();
        if( Info == null )
        {
            Debug.LogWarning( "無法取得目前的打包資訊:" + ErrorMsg );
            return;
        }

        bool bResultType = false;
        switch( emType )
        {
        case ENUM_GameResourceType.DBF:
            bResultType = Info.bDBF;
            break;
        case ENUM_GameResourceType.Language:
            bResultType = Info.bLanguage;
            break;
        case ENUM_GameResourceType.Sound:
            bResultType = Info.bSound;
            break;
        case ENUM_GameResourceType.Scene:
            bResultType = Info.bScene;
            break;
        // Texture and Character have no case here, unlike in the overload above, so they reach
        // this default. It logs two warnings, the second carrying ErrorMsg, and returns early
        // without the packed or not-packed message.
        default:
            Debug.LogWarning( "CheckLoadUpdateListFail:沒有辦法找到[" + emType + "]對應的資料" );
            Debug.LogWarning( "載入資源[" + emType + "]失敗:" + ErrorMsg );
            return;
        }

        // When the type is not packed, the resource is neither shipped with the program nor
        // loadable from URL, so it is missing entirely. When it is packed, the bundled copy exists
        // but its update from URL failed, so it will not be updated correctly.
        if( !bResultType )
        {
            Debug.LogWarning( "資源[" + emType + "]沒有和主程式一起打包,而且也無法由URL[" + URL + "]中載入,錯誤訊息:" + ErrorMsg );
        }
        else
        {
            Debug.LogWarning( "資源[" + emType + "]有和主程式一起打包,但是無法由URL[" + URL + "]中載入更新資料,會無法正確更新,錯誤訊息:" + ErrorMsg );
        }
    }
    #endregion
}
