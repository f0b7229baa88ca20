/*
 * Runs the client's login scene. On entry it checks network reachability and the Policy Server
 * setting. It then either plays the opening battle, restores an account bound to a platform
 * OpenID, or logs in, auto-creating an account with a random password when none is saved. Policy
 * Server login stores the login type, name and password in static fields, and
 * OnJson_CheckVersionAndLogin reads them back when the server replies, so that login must run
 * first. After the reply passes a version check, the client connects to the game server the reply
 * names, and every failure ends in a message box whose button logs out or quits.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using GameFramework;


/// <summary>
/// Scene state driven through the base SceneState hooks; most login steps are static so that server
/// callbacks can reach them without holding an instance.
/// </summary>
public class LoginState : SceneState
{
    /// <summary>
    /// Plain holder for the chosen game server; LoginGameServer reads IP, Port and WorldID from it,
    /// and ServerName is only logged.
    /// </summary>
    public class GameServer
    {
        public string ServerName;
        public string IP;
        public int Port;
        public int WorldID;
    }
    /// <summary>
    /// These three are written by LoginToPolicyServer and read by OnJson_CheckVersionAndLogin when
    /// the Policy Server answers; being static, they keep their last values across state entries.
    /// </summary>
    private static ENUM_LoginType m_LoginType;
    private static string m_Name;
    private static string m_Password;
    // The password of the account being created automatically, made anew for each account.
    private static string m_AutoCreatePassword;

    /// <summary>
    /// Set to true by LoginSucessResultHandler and reset by begin; while true it stops InitIAP from
    /// being called again.
    /// </summary>
    public bool m_IsLoginSucess = false;

    public LoginState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    { }


    // 進入狀態時被呼叫
    public override void begin()
    {
        base.begin();
        // Reset on every entry so that the first successful login after entering the state may
        // start IAP setup.
        m_IsLoginSucess = false;

        // 檢查是否有連線 //
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // With no network at all, the reason is recorded and the scene moves to
            // DisconnectState before any server is touched.
            Project2App.instance.m_DisconnectType = ENUM_DisconnectType.ENUM_DisconnectType_NoInternet;
            Project2App.instance.ChangeStateByLoading("DisconnectState");
            return;
        }

        //檢查登入連線的Policy Server設定是否存在,不存在的話視為尚未被解鎖 
        PolicyServerSetting theSetting = Project2App.instance.GetPolicyServerSetting();
        // A null IP or a State of 0 counts as a setting that is not unlocked; it also routes to
        // DisconnectState, with a different reason.
        if (theSetting.ServerIP == null || theSetting.State == 0)
        {
            Project2App.instance.m_DisconnectType = ENUM_DisconnectType.ENUM_DisconnectType_NoConnectSetting;
            Project2App.instance.ChangeStateByLoading("DisconnectState");
            return;
        }

        // Reached only when both the network check and the setting check pass.
        TryToRetrieveAccount();

    }

    /// <summary>
    /// Chooses how login starts: wait for the email menu, log in with a saved account name, or on
    /// Android and iOS try to retrieve the account bound to an OpenID; other platforms go straight
    /// to LoginProcess.
    /// </summary>
    public void TryToRetrieveAccount()
    {
        //檢查是否需要顯示遊戲遺失帳號讓玩家選擇Email 的畫面
        if (Singleton<EmailChooseMenu>.instance.CheckNeedShowMenu() == true)
        {//等待選擇Email時中斷流程直接return
            // Nothing else runs in this call while the email choice is pending.
            return;
        }

        //檢查是否有帳號，有著的話就可以省下OpenID確認，直接進行登入
        if (!string.IsNullOrEmpty(Project2App.instance.m_GameDataManager.m_GameSystemData.AccountName))
        {
            LoginProcess();

            DalvitixDebug.Log(MsgLv.ENUM_AreaSys, "----------直接走登入流程，已有帳號 " + Project2App.instance.m_GameDataManager.m_GameSystemData.AccountName);
        }
        else
        {
            //只有iOS與Android才會需要直接自動取回Open ID綁定的遊戲帳號
            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android, the Google email saved in system data serves as the OpenID.
                CheckOpenIDExistAndRetrieveAccount(ENUM_OpenIDType.ENUM_OpenID_Google,
                                                   Project2App.instance.m_GameDataManager.m_GameSystemData.ChooseGoogleEmail);
            }
            else if (Application.platform == RuntimePlatform.iOS)
            {//暫時先完全與Android 取Id方式相同
                // On iOS, the Apple ID held by the app instance is passed instead.
                CheckOpenIDExistAndRetrieveAccount(ENUM_OpenIDType.ENUM_OpenID_Apple,
                                                   Project2App.instance.m_NowLocalAppleID);
            }
            else
            {
                DalvitixDebug.Log(MsgLv.ENUM_AreaSys, "----------非安卓以及IOS平台，直接走登入流程");
                LoginProcess();
            }
        }
    }

    //-----取回帳號與密碼(給iOS與安卓)後繼續處裡-----
    void CheckOpenIDExistAndRetrieveAccount(ENUM_OpenIDType opneIDType, string openID)
    {
        // An empty ID gives nothing to retrieve with, so the normal login flow runs instead.
        if (string.IsNullOrEmpty(openID))
        {//未允許獲取google帳號的權限(玩家於系統選單點除帳號)
            DalvitixDebug.Log(MsgLv.ENUM_AreaSys, "----------沒有允許權限，故不自動取回，走正常登入流程");
            LoginProcess();
        }
        else
        {//允許獲取google帳號的權限
            // The retrieval request goes to Project2App, and this method does not continue the
            // login after it.
            Project2App.instance.TryToRetrieveAccount(opneIDType, openID);
        }
    }

    //真正進行登入的函式
    public void LoginProcess()
    {
        //開場戰鬥判定
        if (Project2App.instance.m_GameDataManager.m_GameSystemData.IsOpenningBattlePlayed == false)
        {
            // If the opening battle has never been played, its data is loaded and replayed instead
            // of logging in, and this method returns early.
            Project2App.instance.combatManager.LoadOpenningBattleData();
            Project2App.instance.combatManager.Replay(true);

            // Any open Policy Server link is dropped before the battle starts.
            if (Project2App.instance.serverSevice.IsConnectToPolicyServer() == true)
            {
                DalvitixDebug.Log(MsgLv.ENUM_AreaSys, "---------進行開場戰鬥，先與PolicyServer斷線");
                Project2App.instance.serverSevice.DisconnectPolicyServer();
            }

            //因為開場可能會進行FB社群專員問題交流畫面，因此不再進行
            //后续行进
            return;
        }
        else
        {
            //避免在Logoff時又重新Login到Facebook，透過各個平台在Logoff前做判定
            if (Project2App.instance.GameVersion != ENUM_GameVersion.ENUM_GameVersion_Develop)
            {
                // Outside Develop builds, an account bound to Facebook also logs in to Facebook;
                // on success, LoginFacebook_Success requests the profile.
                if (Project2App.instance.m_GameDataManager.m_GameSystemData.BindedOpenID == ENUM_OpenIDType.ENUM_OpenID_Facebook)
                {
                    Project2App.instance.FacebookSys.FBLoginFacebook(LoginFacebook_Success, null);
                }
            }

            //判定每個平台的行進方向
            switch (Project2App.instance.GameVersion)
            {
                // In Develop, the manual account login window is opened if it exists, and in
                // Australia the login starts automatically; any other version does neither.
                case ENUM_GameVersion.ENUM_GameVersion_Develop:
                    if (GUIAccountLogin.instance != null)
                    {
                        GUIAccountLogin.instance.OpenEX();
                    }
                    break;
                case ENUM_GameVersion.ENUM_GameVersion_Australia:
                    StartLogin();
                    break;
            }
        }

        //klocwork - klocwork检查状态无UI声音时会闪退，冒然检查GUIAccountLogin.instance.Opening不够准确，因此暂时先从这边做初始化
        Project2App.Inittk2dUIAudioManager();
    }

    // 遊戲邏輯程式更新 
    public override void update()
    {
        // The Facebook system is ticked every frame while this state is active.
        base.update();
        Project2App.instance.FacebookSys.Update();
    }

    // 結束狀態時被呼叫
    public override void end()
    {
        base.end();
    }

    // 暫停時被呼叫 
    //当前State转入另一个State的时候调用
    public override void suspend()
    {
        Debug.Log("LoginState.suspend");
        base.suspend();
    }

    // 恢復時被呼叫  
    public override void resume()
    {
        Debug.Log("LoginState.resume");
        base.resume();
    }

    /// <summary>
    /// An empty saved account name leads to auto-creation; otherwise the saved name and password
    /// log in over a new Policy Server connection, because needConnect is true.
    /// </summary>
    public static void StartLogin()
    {
        DalvitixDebug.Log(MsgLv.ENUM_Login, "開始登入.");

        if (Project2App.instance.m_GameDataManager.m_GameSystemData.AccountName == string.Empty)
        {
            //自動創造新帳號
            RequestPolicyServerAutoCreateAccount();
        }
        else
        {
            LoginToPolicyServer(
                ENUM_LoginType.ENUM_LoginType_Normal,
                Project2App.instance.m_GameDataManager.m_GameSystemData.AccountName,
                Project2App.instance.m_GameDataManager.m_GameSystemData.Password,
                true);
        }
    }

    //自動創造帳號，用於初次登入遊戲時，玩家尚未設定自己帳號，不需要手動輸入其他資訊
    public static void RequestPolicyServerAutoCreateAccount()
    {

        //先檢查是否有能讀取到Policy 相關的設定
        PolicyServerSetting theSetting = Project2App.instance.GetPolicyServerSetting();
        // An empty server IP means there is no Policy Server to create the account on, so nothing
        // is sent.
        if (theSetting.ServerIP.Length == 0)
        {
            Debug.LogWarning("無法取得PolicyServer的連線設定, 無法連線PolicyServer建立帳號.");
            return;
        }
        // Sixteen bytes from the cryptographic generator become a 32-character uppercase hex
        // password, made anew on each call; the static field keeps it for
        // OnRequestCreateAccountReturn to save.
        m_AutoCreatePassword = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));

        //如果現在Client有連線政策機就需要先進行斷線再重新連線, 而不直接先跳網路錯誤視窗
        //避免因為斷線令封包出錯
        if (Project2App.instance.serverSevice.IsConnectToPolicyServer() == true)
        {
            DalvitixDebug.Log(MsgLv.ENUM_AreaSys, "---------自動創建新帳號修正: 若已經連結Policy先進行斷線再連線 !");
            // When a connection is already open, the password is handed to the service and the
            // create request is sent over that link at once.
            Project2App.instance.serverSevice.SetPolicyServerAutoCreateAccount(m_AutoCreatePassword);

            JsonSlot_ClientLogin.CreateAccount("AUTO_CREATE", m_AutoCreatePassword);
        }
        else
        {
            DalvitixDebug.Log(MsgLv.ENUM_AreaSys, "向Policy Server請求自動創建新帳號.");
            // When not connected, the address and the password are both set on the service before
            // ConnectToPolicyServer is called.
            Project2App.instance.serverSevice.SetPolicyServerConnectServerInfo(theSetting.ServerIP, theSetting.ServerPort);
            Project2App.instance.serverSevice.SetPolicyServerAutoCreateAccount(m_AutoCreatePassword);
            Project2App.instance.serverSevice.ConnectToPolicyServer();
        }
    }

    //創造帳號API回傳後的後續處理
    public static void OnRequestCreateAccountReturn(ENUM_CreateAccount_Result result, string accountName)
    {
        // The wait window is closed whatever the result is.
        Singleton<GUIWaitServerResponse>.instance.CloseEX();
        if (result == ENUM_CreateAccount_Result.ENUM_CreateAccount_Success)
        {
            //儲存帳號密碼，進入登入帳號的流程
            Project2App.GetGameSystemData().AccountName = accountName;
            // The password saved here is the one generated by
            // RequestPolicyServerAutoCreateAccount, so that call must come before this reply.
            Project2App.GetGameSystemData().Password = m_AutoCreatePassword;
            // The new account is saved before login starts.
            Project2App.instance.m_GameDataManager.SaveData();

            //創建帳號成功事件Record(排除Develop固定配置)
            if (Project2App.instance.GameVersion != ENUM_GameVersion.ENUM_GameVersion_Develop)
            {
                // Outside Develop builds an event is logged; the login that follows reuses the
                // connection already open, which is why needConnect is false.
                FB.AppEvents.LogEvent("AccountCreateCompleted");
            }

            //創建角色記錄
            GameAppsFlyerManager.Instance.TrackCreateRole();

            //創建帳號後進行登入
            LoginToPolicyServer(ENUM_LoginType.ENUM_LoginType_Normal,
                                                    Project2App.GetGameSystemData().AccountName, 
                                                    Project2App.GetGameSystemData().Password,
                                                    false);

        }
        else
        {
            // On failure, the Policy Server link is dropped before the message is shown.
            Project2App.instance.serverSevice.DisconnectPolicyServer();
            string strError = string.Empty;
            switch (result)
            {
                case ENUM_CreateAccount_Result.ENUM_CreateAccount_GetClientFail:
                case ENUM_CreateAccount_Result.ENUM_CreateAccount_CheckFrequentlyFail:
                case ENUM_CreateAccount_Result.ENUM_CreateAccount_CheckStateFail:
                case ENUM_CreateAccount_Result.ENUM_CreateAccount_AccountNameError:
                case ENUM_CreateAccount_Result.ENUM_CreateAccount_AutoCreateError:
                case ENUM_CreateAccount_Result.ENUM_CreateAccount_PasswordError:
                case ENUM_CreateAccount_Result.ENUM_CreateAccount_QueryError:
                case ENUM_CreateAccount_Result.ENUM_CreateAccount_AccountExist:
                case ENUM_CreateAccount_Result.ENUM_CreateAccount_DBCreateError:
                    // Every listed error shares one text, followed by a second text formatted with
                    // the numeric result code; a result that is not listed leaves strError empty.
                    strError = GameDataDB.StrID(7102) + string.Format(GameDataDB.StrID(7106), ((int)result));
                    break;
                case ENUM_CreateAccount_Result.ENUM_CreateAccount_ServerShutdown:
                    strError = GameDataDB.StrID(7103);
                    break;
            }

            // The OK button calls OnCreateAccountFailed, which logs the game out.
            Singleton<GUIMessageBox>.instance.Show(strError,
                            GameDataDB.StrID(7101),
                            ENUM_MessageBoxType.OK,
                            OnCreateAccountFailed);
        }
    }


    /// <summary>
    /// The credentials go into the static fields first, because the server's reply is handled later
    /// by OnJson_CheckVersionAndLogin. With needConnect true, a new connection is opened to the
    /// setting's address; with false, login runs over the connection already open, as after account
    /// creation.
    /// </summary>
    public static void LoginToPolicyServer(ENUM_LoginType loginType, string name, string password, bool needConnect)
    {
        m_LoginType = loginType;
        m_Name = name;
        m_Password = password;

        if (needConnect == true)
        {
            //如果是離線測試模式，則離開此函式進入離線執行流程
            //先檢查是否有能讀取到Policy 相關的設定
            PolicyServerSetting theSetting = Project2App.instance.GetPolicyServerSetting();
            // With no Policy Server IP, that server is skipped and the client connects straight to
            // a game server taken from the default server setting.
            if (theSetting.ServerIP.Length == 0)
            {
                LoginGameServer_DebugMode(name, password);
                return;
            }

            if (Debug.isDebugBuild == true)
            {
                // The address is logged in debug builds only.
                DalvitixDebug.Log(MsgLv.ENUM_Login, "登入Policy Server IP[" + theSetting.ServerIP + "] Port[" + theSetting.ServerPort + "]");
            }
            Project2App.instance.serverSevice.SetPolicyServerConnectServerInfo(theSetting.ServerIP, theSetting.ServerPort);
            Project2App.instance.serverSevice.SetPolicyServerNameAndPassword(loginType, name, password);
            Project2App.instance.serverSevice.ConnectToPolicyServer();
        }
        else
        {
            Project2App.instance.serverSevice.SetPolicyServerNameAndPassword(loginType, name, password);
            Project2App.instance.serverSevice.LoginToPolicyServer();
        }
    }

    //建立帳號失敗時執行，登出並顯示登入畫面
    public static void OnCreateAccountFailed(tk2dUIItem uiItem)
    {
        Project2App.instance.GameLogOut(true);
    }

    /// <summary>
    /// Builds a fixed game server entry from ServerSetting with WorldID 1 and an empty SID, then
    /// logs in through LoginGameServer.
    /// </summary>
    private static void LoginGameServer_DebugMode(string Name, string Password)
    {
        ServerSetting serverSetting = Project2App.instance.GetServerSetting();
        Debug.LogWarning("無法取得PolicyServer的設定資訊,使用預設連線資訊 ServerURL["
                              + serverSetting.ServerURL + "] Port[" + serverSetting.ServerPort + "]");
        LoginGameServer(
                new GameServer()
                {
                    ServerName = "DevelopGameServer",
                    IP = serverSetting.ServerURL,
                    Port = serverSetting.ServerPort,
                    WorldID = 1
                },
                 Name, Password, string.Empty);
    }

    /// <summary>
    /// The role system and the server service both receive the name and password; the address and
    /// credentials are set before ConnectGameServer, and the third connect argument is always 0
    /// here.
    /// </summary>
    private static void LoginGameServer(GameServer TheGameServer, string name, string password, string SID)
    {
        Project2App.instance.roleSystem.SetRoleNameAndPassword(name, password);
        Project2App.instance.serverSevice.SetGameServerConnectServerInfo(TheGameServer.IP, TheGameServer.Port, 0);
        Project2App.instance.serverSevice.SetGameServerNameAndPassword(name, password, SID, TheGameServer.WorldID);
        Project2App.instance.serverSevice.ConnectGameServer();
    }

    /// <summary>
    /// Handles the Policy Server's reply: it drops the Policy link, runs the version check, then
    /// logs in to the named game server with the credentials that LoginToPolicyServer stored.
    /// </summary>
    public static void OnJson_CheckVersionAndLogin(string ServerVersion_Android, string ServerVersion_IOS, int WorldID, string ServerName, string IP, int Port, string AccountName_ForOpenID, string SID)
    {
        //<--其實登入步驟在處理登入前已經斷線
        Project2App.instance.serverSevice.DisconnectPolicyServer();

            //如果版本檢查失敗就不能登入遊戲
            if (CheckVersion(ServerVersion_Android) == false)
            {
                // CheckVersion has already shown its message, so the login stops here.
                return;
            }
        
        GameServer TheGameServer = new GameServer();
        TheGameServer.WorldID = WorldID;
        TheGameServer.ServerName = ServerName;
        TheGameServer.IP = IP;
        TheGameServer.Port = Port;
        DalvitixDebug.Log(MsgLv.ENUM_NetWork, "WorldID[" + WorldID + "] GameServer[" + TheGameServer.ServerName + "] IP[" + TheGameServer.IP +
                                                       "] Port[" + TheGameServer.Port + "]");

        // Only the normal login type connects; any other stored type is logged and nothing else
        // happens.
        switch (m_LoginType)
        {
            case ENUM_LoginType.ENUM_LoginType_Normal:
                LoginGameServer(TheGameServer, m_Name, m_Password, string.Empty);
                break;
            default:
                Debug.LogWarning("OnJson_CheckVersionAndLogin:未知的登入方式[" + m_LoginType + "]");
                break;
        }
    }

    // 登入成功
    public void LoginSucessResultHandler()
    {
        DalvitixDebug.Log(MsgLv.ENUM_Login, "登入成功");
        // The manual login window is closed if one exists.
        if (GUIAccountLogin.instance != null)
        {
            GUIAccountLogin.instance.CloseEX();
        }

        //檢查Iteamall狀態，決定是否要進行初始化
        if (Project2App.instance.itemmallSystem.IsIAPInit() == false)
        {
            // IAP is initialised only when it is not ready yet and no earlier login has succeeded
            // since begin.
            if (m_IsLoginSucess == false)
            {
                Project2App.instance.itemmallSystem.InitIAP();
            }
        }

        //紀錄是否曾經登入成功
        m_IsLoginSucess = true;
    }

    // 登入失敗
    public static void LoginResultFaultHandler(ENUM_PlayerLogin_Result emResult)
    {
        // Starts as a prefix plus the numeric code; most cases below replace it with a fixed
        // message, and a result that is not listed keeps this prefix.
        string strResult = GameDataDB.StrID(10) + string.Format(" {0}:", ((int)emResult));
        switch (emResult)
        {
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_QueryError:
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_CreateAccountFail:
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_SIDPasswordNotExist:
                //這兩種狀態是為了避免訊息被竊取，而回傳密碼查詢失敗
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_SIDPasswordError:

            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_LoginTypeError:
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_OpenIDNotExist:
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_WorldIDError:
                strResult = GameDataDB.StrID(7105);
                break;
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_LoginDuplicate_AccountLock:
                strResult = GameDataDB.StrID(25);
                break;
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_ServerShutdown:
                strResult = GameDataDB.StrID(56);
                break;
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_LoginDuplicate_CliLock:
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_LoginDuplicate_DBLock:
                strResult = GameDataDB.StrID(25);
                break;
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_ConnectionsFull:
                strResult = GameDataDB.StrID(32);
                break;
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_AccountNotExist:
                strResult = GameDataDB.StrID(22);
                break;
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_PasswordError:
                strResult = GameDataDB.StrID(24);
                break;
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_Banned:
                strResult = GameDataDB.StrID(26);
                break;
            case ENUM_PlayerLogin_Result.ENUM_PlayerLogin_LoginLockEnable:
                strResult = GameDataDB.StrID(50);
                break;
        }
        // Results that fall in the enum range from GetClientFail to ComputerNameFail also get the
        // numeric code appended through the format text, after the switch has set the message.
        if (emResult >= ENUM_PlayerLogin_Result.ENUM_PlayerLogin_GetClientFail &&
            emResult <= ENUM_PlayerLogin_Result.ENUM_PlayerLogin_ComputerNameFail)
        {
            strResult += string.Format(GameDataDB.StrID(7106), (int)emResult);
        }

        Debug.LogWarning(strResult);

        //清除AutoLogin讓遊戲登入後能正常回去GUIAccountLogin的UI，不然就會自動登入了
        Project2App.instance.m_GameDataManager.m_GameSystemData.bAutoLogin = false;
        // The button calls OnLoginFaultBtn, which logs the game out; the extra true argument is
        // passed through to Show.
        Singleton<GUIMessageBox>.instance.Show(strResult,
                    GameDataDB.StrID(7101),
                    ENUM_MessageBoxType.OK,
                    OnLoginFaultBtn,true);
    }

    public static void OnLoginFaultBtn(tk2dUIItem uiItem)
    {
        Project2App.instance.GameLogOut(true);
    }

    /// <summary>
    /// Runs two checks, and each one shows a message whose button is OnVersionFaultButtonClick. On
    /// Android, the area version text looked up by the APK's area ID must equal the APK's own area
    /// version. Then, on every platform, the server version must equal the configured client
    /// version. Returns true only when both checks pass.
    /// </summary>
    static private bool CheckVersion(string serverVersion)
    {
        DalvitixDebug.Log(MsgLv.ENUM_Login, "Server Version: " + serverVersion);

        //客戶端版本檢測
        var apkConfig = DalvitixApkConfig.GetHolder();
        string nowAreaVerson = GameDataDB.StrID(apkConfig.GetOwnAreaID());//檢查版本
        // The update address text is stored at the string ID right after the area version's ID.
        string nowGooglePlayURL = GameDataDB.StrID(apkConfig.GetOwnAreaID() + 1); //檢查更新網址

        //检查是不是安卓
        RuntimePlatform runtimePlatform = Application.platform;

        string message = string.Format("--------------- nowAreaVerson = {0} , OldAreaVerson = {1} , nowGooglePlayURL = {2} ",
                                        nowAreaVerson,
                                        apkConfig.GetOwnAreaVerson(),
                                        nowGooglePlayURL);
        DalvitixDebug.Log(MsgLv.ENUM_AreaSys, message);

        if (runtimePlatform == RuntimePlatform.Android && nowAreaVerson != apkConfig.GetOwnAreaVerson())
        {
            Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(399),
                                                   GameDataDB.StrID(10),
                                                   ENUM_MessageBoxType.OK,
                                                   OnVersionFaultButtonClick);
            return false;
        }

        if (serverVersion != Project2ConfigReader.ClientVersion)
        {
            string strContext = string.Format(GameDataDB.StrID(1), Project2ConfigReader.ClientVersion, serverVersion);
            Singleton<GUIMessageBox>.instance.Show(strContext,
                                                            GameDataDB.StrID(10),
                                                            ENUM_MessageBoxType.OK,
                                                            OnVersionFaultButtonClick);
            return false;
        }
        return true;
    }

    /// <summary>
    /// In Develop, the app quits. In Australia, it quits when there is no packing info or no update
    /// address; otherwise it opens Google Play at that address. In any case that does not return
    /// early, another message box is shown with this same method as its button handler.
    /// </summary>
    static private void OnVersionFaultButtonClick(tk2dUIItem uiItem)
    {
        switch (Project2App.instance.GameVersion)
        {
            case ENUM_GameVersion.ENUM_GameVersion_Develop:
                Application.Quit();
                break;
            case ENUM_GameVersion.ENUM_GameVersion_Australia:
                S_PackingInfo packingInfo = PackingInfoMgr.GetNowPackingInfo();
                if (null == packingInfo)
                {
                    Application.Quit();
                    return;
                }

                //檢查更新版本
                var apkConfig = DalvitixApkConfig.GetHolder();
                string nowGooglePlayURL = GameDataDB.StrID(apkConfig.GetOwnAreaID() + 1);
                if (nowGooglePlayURL.Length == 0)
                {
                    Debug.LogWarning("打包資訊中沒有設定GooglePlay的更新位置!");
                    Application.Quit();
                    return;
                }

                PluginSystem.OpenGooglePlay(nowGooglePlayURL);

                break;
        }

        Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(93),
                                                               GameDataDB.StrID(10),
                                                               ENUM_MessageBoxType.OK,
                                                               OnVersionFaultButtonClick);
    }

    //FB登入
    private void LoginFacebook_Success(string facebookID, string facebookName)
    {
        // After a Facebook login succeeds, only the player profile is requested.
        Project2App.instance.FacebookSys.GetPlayerProfile();
    }

    // 取得場景使用的音樂列表
    protected override List<string> getRequireMusics()
    {
        // Returning null means this scene asks for no music list.
        return null;
    }

}
