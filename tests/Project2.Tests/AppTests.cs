/*
 * Checks the client's start-up, state changes, background sound, local reminders and the
 * create-role event by driving Project2App through TestApp, TestServer and the Engine step calls.
 * Most tests create a client, run it to a named state, then act and assert on the app's fields,
 * the loaded scene name or the text captured by UiTree.Log. AssertInOrder turns a captured log
 * into an ordered check. AssertSent reads one recorded reminder call from AndroidJavaObject.Calls.
 * ResetAppsFlyer drops the GameAppsFlyerManager singleton between tests. Recorded-call and event
 * lists are cleared right before the action under test, so only that action's calls are judged.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AppTests
{
    /// <summary>
    /// Passes when each step is found after the end of the previous match, using ordinal
    /// comparison; text between steps is ignored, and a step listed twice must occur twice.
    /// Example: for the log "a b a" and the steps "a", "a", the first is found at 0, the search
    /// restarts at 1, and the second is found at 4.
    /// </summary>
    static void AssertInOrder(string log, params string[] steps)
    {
        int at = 0;
        foreach (string step in steps)
        {
            int found = log.IndexOf(step, at, StringComparison.Ordinal);
            Assert.True(found >= 0, "log lacks, after position " + at + ": " + step);
            // Moving past the whole match stops one stretch of log from satisfying two steps, such
            // as a step that is a prefix of the next one.
            at = found + step.Length;
        }
    }

    // Settings from the web server, resource databases, tables and strings, Loading then Login.
    [Fact]
    public void Start_ReadsSettingsAndDataThenLoadsLogin()
    {
        // Declared outside the lambda so the asserts after the capture can read this host's policy
        // and game ports.
        ServerStandIn.ServerHost host = null;
        Project2App app = null;
        string log = UiTree.Log(() =>
        {
            app = TestApp.Create();
            host = TestServer.Start();
            Assert.True(TestApp.RunToState("LoginState"));
        });

        // Only the order is checked, so log lines between these steps are allowed; the policy
        // server line must carry the port this host listens on.
        AssertInOrder(log, "Start: read ConnectSetting", "Read ConnectSetting From URL:http://127.0.0.1:7080/ServerSetting.xml",
            "PolicyServer IP:127.0.0.1 Port:" + host.PolicyPort, "Start: ResourceMgr.Init, resource type RunTime",
            "Start: preload DBF and Language", "Start: InitResourceDB", "Start: load GameDataDB", "Table [Citizen] loaded",
            "Start: to LoginState", "ChangeState: - -> LoadingState", "LoadLevel Login", "ChangeState: LoadingState -> LoginState");
        // After start, the values from the settings and tables are in place: operator TEST, client
        // version 1.0.0, the game port from the server setting, six resource databases, and string
        // 9000 equal to the client version.
        Assert.Equal("TEST", C_ResourceControl.NowOperatorType);
        Assert.Equal("1.0.0", Project2ConfigReader.ClientVersion);
        Assert.Equal(host.GamePort, app.GetServerSetting().ServerPort);
        Assert.False(app.iOSReviewFlag);
        Assert.Equal(6, ResourceMgr.GetResourceDB().Count);
        Assert.Equal("1.0.0", GameDataDB.StrID(9000));
        Assert.True(GameDataDB.CitizenDB.GetDataSize() > 0);
        Assert.Equal(1, app.GetPolicyServerSetting().State);
    }

    // The loading scene, then the next scene, then the state change a message later.
    [Fact]
    public void ChangeStateByLoading_LoadsTheSceneThenChangesStateByMessage()
    {
        Project2App app = TestApp.Create();
        Assert.True(TestApp.RunToState("LoginState"));

        // ChangeStateByLoading switches to LoadingState and loads both the Loading and the Main
        // scene within the call itself, as the captured log shows.
        string log = UiTree.Log(() => app.ChangeStateByLoading("LobbyState"));
        AssertInOrder(log, "ChangeState: LoginState -> LoadingState", "LoadLevel Loading", "LoadLevel Main");
        Assert.IsType<LoadingState>(app.GetCurrentState());

        // The scene name turns Main after one step while the state is still LoadingState; only the
        // second step makes LobbyState current.
        Engine.Step();
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.IsType<LoadingState>(app.GetCurrentState());
        Engine.Step();
        Assert.IsType<LobbyState>(app.GetCurrentState());
    }

    [Fact]
    public void Loading_WithAnEmptyNextState_RestartsTheGame()
    {
        Project2App app = TestApp.Create();
        Assert.True(TestApp.RunToState("LoginState"));

        LoadingState loading = (LoadingState)app.GetGameStateByName("LoadingState");
        // Set before ChangeState so the LoadingState finds an empty next state when it runs at the
        // next step.
        loading.SetNextSceneState(string.Empty, "Start", null);
        app.ChangeState("LoadingState");
        string log = UiTree.Log(() =>
        {
            // One step restarts the game, leaving no current state; running on repeats the full
            // start, settings and tables included, up to LoginState, which the log order after
            // GameReStart confirms.
            Engine.Step();
            Assert.Null(app.GetCurrentState());
            Assert.True(TestApp.RunToState("LoginState"));
        });
        AssertInOrder(log, "GameReStart", "Start: read ConnectSetting", "Start: load GameDataDB", "ChangeState: LoadingState -> LoginState");
    }

    // No internet, or no policy-server setting: DisconnectState with the reason kept.
    [Fact]
    public void Login_WithoutInternet_GoesToDisconnect()
    {
        Project2App app = TestApp.Create();
        // Set before the first run so the login check sees no network; the client keeps the
        // NoInternet reason and loads the Disconnect scene.
        Application.internetReachability = NetworkReachability.NotReachable;

        Assert.True(TestApp.RunToState("DisconnectState"));
        Assert.Equal(ENUM_DisconnectType.ENUM_DisconnectType_NoInternet, app.m_DisconnectType);
        Assert.Equal("Disconnect", Application.loadedLevelName);
    }

    [Fact]
    public void Login_WithoutReachableSettings_GoesToDisconnect()
    {
        // With server: false nothing answers the settings request, so reading the config fails,
        // the policy server IP stays null, and the reason kept is NoConnectSetting.
        Project2App app = TestApp.Create(server: false);

        string log = UiTree.Log(() => Assert.True(TestApp.RunToState("DisconnectState")));
        Assert.Contains("ReadConfig error =>", log);
        Assert.Null(app.GetPolicyServerSetting().ServerIP);
        Assert.Equal(ENUM_DisconnectType.ENUM_DisconnectType_NoConnectSetting, app.m_DisconnectType);
    }

    // Both lobby clips loop once loaded, and are cleared when the lobby ends.
    [Fact]
    public void Lobby_PlaysItsMusicAndSound_ClearedWhenItEnds()
    {
        Project2App app = TestApp.Create();
        Assert.True(TestApp.RunToState("LoginState"));

        // LobbyState sets the sound only while the music is still missing: both clips load first.
        Assert.True(TestApp.Until(() => SoundClipGenerator.GetClip("BGMusic_Lobby01") != null && SoundClipGenerator.GetClip("BGSound_01") != null));
        app.ChangeStateByLoading("LobbyState");
        Assert.True(TestApp.RunToState("LobbyState"));
        // One step after LobbyState becomes current lets the state set its clips; the music volume
        // of 0.3 is compared to three decimals.
        Engine.Step();
        Assert.Equal("BGMusic_Lobby01", app.m_BGMusicSource.clip.name, ignoreCase: true);
        Assert.Equal(0.3f, app.m_BGMusicSource.volume, 3);
        Assert.True(app.m_BGMusicSource.loop);
        Assert.Equal("BGSound_01", app.m_BGSoundSource.clip.name, ignoreCase: true);
        Assert.True(app.m_BGSoundSource.loop);

        // Leaving the lobby clears both clips within the call, with no step in between.
        app.ChangeStateByLoading("LoginState");
        Assert.Null(app.m_BGMusicSource.clip);
        Assert.Null(app.m_BGSoundSource.clip);
    }

    // Each reminder's time and id from the role data and tables, sent on quit.
    [Fact]
    public void Notifications_OnQuit_SendEachReminder()
    {
        Project2App app = TestApp.Create();
        Assert.True(TestApp.RunToState("LoginState"));
        // All due times are offsets from app.ServerTimeNow, so the expected delays below are fixed
        // up to the test's own run time.
        DateTime now = app.ServerTimeNow;
        RoleData role = app.roleSystem.GetRoleData();
        // Two upgrades of the same building template started 1000 s apart; their expected delays,
        // 3501 and 2501 s, differ by the same 1000 s and take ids 100 and 101.
        role.buildingData[1] = new S_BuildingData { tmpID = 103, state = ENUM_BuildingState.ENUM_BuildingState_Upgrade, createTime = now.AddSeconds(-99.5) };
        role.buildingData[2] = new S_BuildingData { tmpID = 103, state = ENUM_BuildingState.ENUM_BuildingState_Upgrade, createTime = now.AddSeconds(-1099.5) };
        role.godPower[0] = new S_GodPower { lv = 1, upgradeTime = now.AddSeconds(-99.5) };
        // The .5 offsets put each due moment halfway between whole seconds. For example, the rival
        // refresh expects its 60.5 s left to count as 61, added to 3*600, for 1861.
        role.gpCreateEndTime.Add(now.AddSeconds(300.5));
        role.baseRoleData.refreshRivalListCount = 1;
        role.baseRoleData.nextFreeRefreshTime = now.AddSeconds(60.5);
        role.slotBonusData.nextFreeSpinTime = now.AddSeconds(30.5);
        // Cleared so only the calls made during the quit are judged.
        AndroidJavaObject.Calls.Clear();

        Engine.SendApplicationQuit();

        AssertSent("Castle Lv3 is built.", 3501, 100);
        AssertSent("Castle Lv3 is built.", 2501, 101);
        AssertSent("Lightning has been upgraded.", 501, 200);
        AssertSent("The god power prayer is done.", 301, 300);
        // The event reminder is matched by its text and id 400 only; its delay is not checked.
        Assert.Single(AndroidJavaObject.Calls, c => c.Contains("The event Gold rush has begun!") && c.EndsWith(", 400)"));
        AssertSent("A free rival list refresh is ready.", 3 * 600 + 60 + 1, 500);
        AssertSent("A free slot spin is ready.", 18000 + 30 + 1, 700);
    }

    [Fact]
    public void Notifications_OnPause_SetOnlyWhileConnected()
    {
        // A client with no server stays disconnected, and pausing it records no reminder call.
        Project2App app = TestApp.Create(server: false);
        Assert.True(TestApp.RunToState("DisconnectState"));
        AndroidJavaObject.Calls.Clear();
        Engine.SendApplicationPause(true);
        Assert.Empty(AndroidJavaObject.Calls);

        // A second client on a live server: once it is connected, pausing sends the slot spin
        // reminder, expected at 18001 s, so any delay from 17999 to 18001 passes.
        app = TestApp.Create();
        Assert.True(TestApp.Until(() => app.serverSevice.IsConnectToGameServer()));
        AndroidJavaObject.Calls.Clear();
        Engine.SendApplicationPause(true);
        AssertSent("A free slot spin is ready.", 18001, 700);
    }

    [Fact]
    public void Notifications_OnResume_CancelledExceptNewbieOnes()
    {
        UiTree.App().enabled = true;
        AndroidJavaObject.Calls.Clear();

        // Resuming cancels reminder 100, while no recorded call mentions id 10000 at all.
        Engine.SendApplicationPause(false);

        Assert.Contains("com.nortano.localnotify.LocalNotification.cancelNotification(100)", AndroidJavaObject.Calls);
        Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.Contains("(10000)"));
    }

    // AppsFlyer starts only with an ID; the create-role event is sent once a device.
    [Fact]
    public void AppsFlyer_CreateRoleSentOnceADevice()
    {
        Project2App app = TestApp.Create();
        // The manager from an earlier test is dropped and its events cleared, so the Init line and
        // the single create-role event come from this client's start.
        ResetAppsFlyer();
        AppsFlyerManager.Instance.Events.Clear();
        Assert.True(TestApp.Until(() => app.m_GameDataManager.m_GameSystemData.AccountName.Length > 0));
        Assert.Contains("Init YOUR_APPSFLYER_DEV_KEY YOUR_APPLE_APP_ID com.example.project2", AppsFlyerManager.Instance.Events);
        Assert.Single(AppsFlyerManager.Instance.Events, "TrackRevenueUseRichEvent CreateRole 0");

        // The same device makes a second account: no second event.
        app.m_GameDataManager.m_GameSystemData.AccountName = string.Empty;
        // GameLogOut(true) starts login again, and the test waits for a name to be saved before
        // counting the create-role event a second time.
        app.GameLogOut(true);
        Assert.True(TestApp.Until(() => app.m_GameDataManager.m_GameSystemData.AccountName.Length > 0));
        Assert.Single(AppsFlyerManager.Instance.Events, "TrackRevenueUseRichEvent CreateRole 0");
    }

    [Fact]
    public void AppsFlyer_WithoutAnId_SendsNothing()
    {
        UiTree.App();
        ResetAppsFlyer();
        PackingInfoMgr.Init();
        S_PackingInfo info = PackingInfoMgr.GetNowPackingInfo();
        // The packing info's id is kept here and restored in finally, so later tests get it back
        // even when Init or TrackCreateRole throws.
        string id = info.AppsFlyerID;
        AppsFlyerManager.Instance.Events.Clear();
        info.AppsFlyerID = string.Empty;
        try
        {
            GameAppsFlyerManager.Instance.Init();
            GameAppsFlyerManager.Instance.TrackCreateRole();
        }
        finally
        {
            info.AppsFlyerID = id;
            // Resetting again drops the manager built without an id, so the next test does not
            // reuse it.
            ResetAppsFlyer();
        }
        Assert.Empty(AppsFlyerManager.Instance.Events);
        // Besides sending no event, the create-role mark in PlayerPrefs stays 0.
        Assert.Equal(0, PlayerPrefs.GetInt("GameAppsFlyerManager_CreateRole"));
    }

    // One reminder sent with this text and id, due in the given seconds (less the test's own run time).
    static void AssertSent(string text, int seconds, int id)
    {
        // Each reminder is recorded as one call string, and the number between this prefix and
        // suffix is its delay in seconds.
        string prefix = "com.nortano.localnotify.LocalNotification.sendNotification(Reminder, Reminder, " + text + ", ";
        string suffix = ", " + id + ")";
        // SingleOrDefault throws when two calls match, so a duplicated reminder also fails the
        // test.
        string call = AndroidJavaObject.Calls.SingleOrDefault(c => c.StartsWith(prefix) && c.EndsWith(suffix));
        Assert.True(call != null, text + " " + id + " not in " + string.Join("\n", AndroidJavaObject.Calls));
        // The window runs from seconds-2 to seconds; for 1861, any delay from 1859 to 1861 passes.
        Assert.InRange(int.Parse(call.Substring(prefix.Length, call.Length - prefix.Length - suffix.Length)), seconds - 2, seconds);
    }

    static void ResetAppsFlyer()
    {
        // Clears the private static _instance by reflection; if that field is renamed, GetField
        // returns null and this line throws.
        typeof(GameAppsFlyerManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }
}
