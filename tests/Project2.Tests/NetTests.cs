/*
 * Runs the client against a ServerHost in the same process and checks login, the Google email
 * chooser, server pushes, server time, the slot bonus, combat replay, country sync and purchases.
 * Each test starts a server with TestServer.Start and creates a client with TestApp.Create,
 * optionally from saved GameSystemData. It then polls conditions with TestApp.Until and asserts
 * the result. The helpers each read state from one place: Login gives the LoginState, Saved the
 * data as stored, Box and WaitPanelShown the UI singletons, and Count the lines in the server's
 * log. Server-side checks compare log counts before and after an action, because the log keeps
 * lines from earlier work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ServerStandIn;
using Unibill;
using UnityEngine;
using Xunit;
using AndroidAccountReader = PastelStudios.Unity.Plugin.AndroidAccountReader;
using DeviceAccount = PastelStudios.Unity.Plugin.Account;

// The client as the program joins it, against the server stand-in in process.
public class NetTests
{
    static LoginState Login()
    {
        return Project2App.instance.GetGameStateByName("LoginState") as LoginState;
    }

    static GameSystemData Saved()
    {
        // A new manager loads the stored data, so asserts see what the client saved rather than
        // the live GameSystemData held by Project2App.
        GameDataManager manager = new GameDataManager();
        manager.LoadData();
        return manager.m_GameSystemData;
    }

    static GUIMessageBox Box()
    {
        return Singleton<GUIMessageBox>.instance;
    }

    static bool WaitPanelShown()
    {
        return Singleton<GUIWaitServerResponse>.instance.gameObject.activeSelf;
    }

    // A fresh client that made its account and logged in to the game server.
    static ServerHost LoggedIn(out Project2App app)
    {
        ServerHost host = TestServer.Start();
        app = TestApp.Create();
        // Also waits for IAPSystem to finish initialising, so purchase tests built on this helper
        // start with billing ready.
        Assert.True(TestApp.Until(() => Login().m_IsLoginSucess && IAPSystem.IsInitSuccess()));
        return host;
    }

    static int Count(ServerHost host, string text)
    {
        // Counts every line of the server's log that contains the text.
        return host.LogLines.Count(l => l.Contains(text));
    }

    static bool ShowsBox(string message, string caption)
    {
        // Polls until the shared message box is visible with exactly this message and this
        // caption.
        return TestApp.Until(() => Box().gameObject.activeSelf && Box().m_Message == message && Box().m_Caption == caption);
    }

    // ---- Login

    [Fact]
    public void Login_NoAccount_CreatesSavesAndLogsInThenNextStartUsesIt()
    {
        Project2App app;
        ServerHost host = LoggedIn(out app);
        // A client with no saved account gets a guest account and saves it, and the saved password
        // matches the server's record for that name.
        string account = Saved().AccountName, password = Saved().Password;
        Assert.StartsWith("guest", account);
        Assert.Equal(password, host.FindAccount(account).Password);
        Assert.True(app.serverSevice.IsConnectToGameServer());
        Assert.False(app.serverSevice.IsConnectToPolicyServer());

        // The count of logged id-101 packets stays the same across the second login, which is the
        // test's proof that the saved account was reused.
        int created = Count(host, "\"PKID\":101");
        TestApp.Create(new GameSystemData { AccountName = account, Password = password, IsOpenningBattlePlayed = true });
        Assert.True(TestApp.Until(() => Login().m_IsLoginSucess));
        Assert.Equal(created, Count(host, "\"PKID\":101"));
        Assert.Equal(account, Project2App.instance.roleSystem.GetAccountName());

        // Another new account gets a password of its own.
        TestApp.Create();
        Assert.True(TestApp.Until(() => Login().m_IsLoginSucess));
        Assert.NotEqual(account, Saved().AccountName);
        Assert.NotEqual(password, Saved().Password);
    }

    [Fact]
    public void Login_CreateAccountFailure_ShowsNumberedMessageAndOkLogsOut()
    {
        Project2App app;
        LoggedIn(out app);
        // Reconnects to the policy server and asks for the auto-created name with an empty
        // password. PolicyServer.CreateAccount passes the name check, since the name is not blank
        // and has no space, then answers PasswordError for the empty password.
        app.serverSevice.ConnectToPolicyServer();
        JsonSlot_ClientLogin.CreateAccount("AUTO_CREATE", string.Empty);

        int passwordError = (int)ENUM_CreateAccount_Result.ENUM_CreateAccount_PasswordError;
        // The box joins string 7102 with string 7106 formatted with the numeric result; the policy
        // connection is closed once the answer is handled.
        Assert.True(ShowsBox(GameDataDB.StrID(7102) + string.Format(GameDataDB.StrID(7106), passwordError), GameDataDB.StrID(7101)));
        Assert.False(app.serverSevice.IsConnectToPolicyServer());

        // OK hides the box, drops the game server connection and goes back through LoadingState.
        Box().OnClickOK(null);
        Assert.False(Box().gameObject.activeSelf);
        Assert.False(app.serverSevice.IsConnectToGameServer());
        Assert.True(TestApp.RunToState("LoadingState"));
    }

    [Fact]
    public void Login_UnknownAccount_ShowsItsMessageClearsAutoLoginAndOkLogsOut()
    {
        // A random name the server has never seen, with auto-login on: the failure shows string 22
        // and turns auto-login off.
        Project2App app = TestApp.Create(new GameSystemData { AccountName = "nobody" + Guid.NewGuid().ToString("N"), Password = "1234", bAutoLogin = true, IsOpenningBattlePlayed = true });
        Assert.True(ShowsBox(GameDataDB.StrID(22), GameDataDB.StrID(7101)));
        Assert.False(app.m_GameDataManager.m_GameSystemData.bAutoLogin);
        Assert.False(Login().m_IsLoginSucess);

        Box().OnClickOK(null);
        Assert.True(TestApp.RunToState("LoadingState"));
    }

    [Fact]
    public void Login_ResultInClientFailRange_AddsTheErrorNumber()
    {
        Project2App app;
        LoggedIn(out app);
        // A second game login with these arguments gets WorldIDError, and the box appends that
        // number through string 7106, as for create-account failures.
        JsonSlot_ClientLogin.LoginGameServer(app.roleSystem.GetAccountName(), "1234", string.Empty, 2);

        int worldIDError = (int)ENUM_PlayerLogin_Result.ENUM_PlayerLogin_WorldIDError;
        Assert.True(ShowsBox(GameDataDB.StrID(7105) + string.Format(GameDataDB.StrID(7106), worldIDError), GameDataDB.StrID(7101)));
    }

    [Fact]
    public void Login_VersionMismatch_OkOpensTheStoreAndAsksAgainOrQuits()
    {
        Project2App app = TestApp.Create();
        // The client starts before the server, which reports 9.9.9 against the client's 1.0.0; the
        // box formats string 1 with both, and no game-server traffic is logged.
        ServerHost host = TestServer.Start("9.9.9");
        Assert.True(TestApp.Until(() => Box().gameObject.activeSelf && Box().m_Message == string.Format(GameDataDB.StrID(1), "1.0.0", "9.9.9")));
        Assert.False(app.serverSevice.IsConnectToGameServer());
        Assert.DoesNotContain(host.LogLines, l => l.StartsWith("game <-"));

        AndroidJavaObject.Calls.Clear();
        // OK on the mismatch box opens the store with string 9001 and replaces the message with
        // string 93 instead of quitting.
        Box().OnClickOK(null);
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("OpenGooglePlay(" + GameDataDB.StrID(9001) + ")"));
        Assert.True(Box().gameObject.activeSelf);
        Assert.Equal(GameDataDB.StrID(93), Box().m_Message);
        Assert.False(Engine.IsQuitRequested);

        // Under the Develop game version the same OK requests the quit.
        app.GameVersion = ENUM_GameVersion.ENUM_GameVersion_Develop;
        Box().OnClickOK(null);
        Assert.True(Engine.IsQuitRequested);
    }

    // ---- Email chooser (Android, the device's Google accounts)

    static EmailChooseMenu EmailMenu(params string[] emails)
    {
        // On the Android platform, the device accounts are one of a non-Google type, which never
        // shows in the list, then one com.google account for each email, in order.
        Application.platform = RuntimePlatform.Android;
        AndroidAccountReader.Accounts.Add(new DeviceAccount("someone@work.example", "com.work"));
        foreach (string email in emails)
        {
            AndroidAccountReader.Accounts.Add(new DeviceAccount(email, "com.google"));
        }
        // The chooser's UI parts are built by hand: a title shadow, the scrollable list with its
        // content node, a row used as the item prefab, and the two arrows.
        EmailChooseMenu menu = UiTree.Screen<EmailChooseMenu>("EmailChooseMenu");
        UiTree.Fill(UiTree.Add<SmartTextMesh>(menu.m_TitleText.gameObject, "shadow"));
        PlayerEmailListController list = new PlayerEmailListController();
        list.m_ScrollableArea = UiTree.Add<tk2dUIScrollableArea>(menu.m_EmailListObj, "Area");
        list.m_ScrollableArea.contentContainer = UiTree.Node(menu.m_EmailListObj, "Area/Content");
        list.m_ScrollableArea.VisibleAreaLength = 300;
        EmailInfoSlot row = UiTree.Add<EmailInfoSlot>(menu.m_EmailListObj, "Row");
        UiTree.Fill(row);
        list.m_ItemPrefab = row.gameObject;
        list.m_ArrowTop = UiTree.Add<tk2dSprite>(menu.m_EmailListObj, "ArrowTop");
        list.m_ArrowBottom = UiTree.Add<tk2dSprite>(menu.m_EmailListObj, "ArrowBottom");
        menu.m_PlayerEmailListController = list;
        // Shown and hidden once so the menu starts inactive; the tests then wait for the client to
        // show it.
        menu.gameObject.SetActive(true);
        menu.gameObject.SetActive(false);
        return menu;
    }

    static string NewEmail()
    {
        // A fresh address on each call, so no binding from an earlier test matches it.
        return Guid.NewGuid().ToString("N") + "@mail.example";
    }

    [Fact]
    public void EmailChooser_TwoAccountsFound_ListsThemFirstLitAndOkLogsInWithTheChoice()
    {
        ServerHost host = TestServer.Start();
        string first = NewEmail(), second = NewEmail();
        // The two emails are bound to different accounts, so the client finds two, shows the menu
        // with title string 92 and presets the first email.
        string account = host.CreateAccount(null, "pw1").Name;
        host.BindOpenID(ENUM_OpenIDType.ENUM_OpenID_Google, first, account);
        host.BindOpenID(ENUM_OpenIDType.ENUM_OpenID_Google, second, host.CreateAccount(null, "pw2").Name);
        TestApp.Create();
        EmailChooseMenu menu = EmailMenu(first, second);
        Assert.True(TestApp.Until(() => menu.gameObject.activeSelf && menu.m_MenuObj.activeSelf));
        Assert.Equal(first, menu.m_CurrentEmailText.text);
        Assert.Equal(GameDataDB.StrID(92), menu.m_TitleText.UnwrappedText);

        // Opening the list shows both Google emails in device order with only the first row lit;
        // the work account is not listed.
        menu.m_OpenEmailListButton.SimulateClick();
        List<EmailInfoSlot> rows = UiTree.Rows<EmailInfoSlot>(menu.m_PlayerEmailListController.m_ScrollableArea);
        Assert.Equal(new[] { true, false }, rows.Select(r => r.m_Light.activeSelf));
        Assert.Equal(new[] { first, second }, rows.Select(r => r.m_EmailText.text));

        // OK logs in as the account bound to the first email and saves that email as both the
        // chosen and the bound Google email.
        menu.m_OkButton.SimulateClick();
        Assert.True(TestApp.Until(() => Login().m_IsLoginSucess));
        GameSystemData saved = Saved();
        Assert.Equal(account, saved.AccountName);
        Assert.Equal(first, saved.ChooseGoogleEmail);
        Assert.Equal(first, saved.BindGoogleOpenID);
        Assert.False(menu.gameObject.activeSelf);
    }

    [Fact]
    public void EmailChooser_OneAccountFound_ChoosesItselfWithoutTheMenu()
    {
        ServerHost host = TestServer.Start();
        // Only the second email is bound, so one account is found and the client picks it without
        // opening the menu.
        string unbound = NewEmail(), bound = NewEmail();
        string account = host.CreateAccount(null, "pw").Name;
        host.BindOpenID(ENUM_OpenIDType.ENUM_OpenID_Google, bound, account);
        TestApp.Create();
        EmailChooseMenu menu = EmailMenu(unbound, bound);
        Assert.True(TestApp.Until(() => Login().m_IsLoginSucess));
        Assert.False(menu.m_MenuObj.activeSelf);
        Assert.Equal(account, Saved().AccountName);
        Assert.Equal(bound, Saved().ChooseGoogleEmail);
    }

    [Fact]
    public void EmailChooser_CloseSavesPassForGoodAndMakesANewAccount()
    {
        TestApp.Create();
        // Neither email is bound, so the menu shows title string 91, and closing it leads to a new
        // guest account.
        EmailChooseMenu menu = EmailMenu(NewEmail(), NewEmail());
        Assert.True(TestApp.Until(() => menu.gameObject.activeSelf && menu.m_MenuObj.activeSelf));
        Assert.Equal(GameDataDB.StrID(91), menu.m_TitleText.UnwrappedText);
        menu.m_CloseButton.SimulateClick();
        Assert.True(TestApp.Until(() => Login().m_IsLoginSucess));
        // m_PassChooseNow is saved, so CheckNeedShowMenu answers false from then on.
        Assert.True(Saved().m_PassChooseNow);
        Assert.StartsWith("guest", Saved().AccountName);
        Assert.False(menu.CheckNeedShowMenu());
    }

    // ---- Server messages, pushed to the client as the server's console pushes them

    static bool Shows(BroadcastMessage ticker, string text)
    {
        // The ticker has two text fields, and the message may land in either one.
        return TestApp.Until(() => ticker.gameObject.activeSelf && (ticker.m_MessageText1.text == text || ticker.m_MessageText2.text == text));
    }

    [Fact]
    public void ServerMessages_ConsolePacketsReachTheClient()
    {
        Project2App app;
        ServerHost host = LoggedIn(out app);
        BroadcastMessage ticker = UiTree.Ticker(app);
        // Shown before the pushes; it must be hidden once they are handled.
        Singleton<GUIWaitServerResponse>.instance.Show();

        // Raw packets with their ids, in the form the server console sends: a bulletin, two
        // fixed-system messages, a zone message and a message box.
        host.Push(new { PKID = 24, emType = (int)ENUM_SystemMsgType.ENUM_SystemMsg_Bulletin, SystemMsg = "Maintenance at noon" });
        host.Push(new { PKID = 25, emType = (int)ENUM_FixSystemMsgType.ENUM_FixSysMsg_DisconnectBySelf });
        host.Push(new { PKID = 25, emType = (int)ENUM_FixSystemMsgType.ENUM_FixSysMsg_EvilKC });
        host.Push(new { PKID = 26, iRoleDBID = 7, strRoleName = "Ann", SendTime = "2020/01/02", strContent = "Hello zone" });
        host.Push(new { PKID = 30, iMsgID = 7102, iCaption = 7101 });

        Assert.True(Shows(ticker, "Maintenance at noon"));
        Assert.True(ShowsBox(GameDataDB.StrID(7102), GameDataDB.StrID(7101)));
        // The two fixed-system types set DuplicateLoginFlag and m_IsEvilKC.
        Assert.True(app.DuplicateLoginFlag);
        Assert.True(app.m_IsEvilKC);
        Assert.Equal("Hello zone", app.m_ChannelSystem.m_ZoneMessages.Last().content);
        Assert.True(TestApp.Until(() => !WaitPanelShown()));

        // A GM command from the client shows up in the server log with its text.
        JsonSlot_SystemCmd.SendGMCommand("additem 2001");
        Assert.True(TestApp.Until(() => host.LogLines.Any(l => l.Contains("GM command") && l.Contains("additem 2001"))));
    }

    [Fact]
    public void ServerMessages_BulletinIsSimplifiedForZHCN()
    {
        Project2App app;
        ServerHost host = LoggedIn(out app);
        BroadcastMessage ticker = UiTree.Ticker(app);
        // With the role's language set to ZHCN, a bulletin sent in traditional characters must
        // show in its simplified form.
        app.roleSystem.GetRoleData().baseRoleData.languageType = ENUM_LanguageType.ENUM_LanguageType_ZHCN;
        host.Push(new { PKID = 24, emType = (int)ENUM_SystemMsgType.ENUM_SystemMsg_Bulletin, SystemMsg = "維護時間" });
        Assert.True(Shows(ticker, "维护时间"));
    }

    [Fact]
    public void ServerTime_CorrectedAndAskedAgainAfterARoundTripOverFiveSeconds()
    {
        Project2App app;
        ServerHost host = LoggedIn(out app);
        // Counts the logged id-22 packets first.
        int asked = Count(host, "{\"PKID\":22}");
        // Backdating the request by 10 s makes the round trip longer than five seconds, and the
        // pushed time is 3600 s ahead of UTC, so the correction becomes about 3600.
        app.RequestNowTime = DateTime.UtcNow.AddSeconds(-10);
        host.Push(new { PKID = 23, iNowTime = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds + 3600 });

        Assert.True(TestApp.Until(() => Math.Abs(app.CorrectionTime.TotalSeconds - 3600) < 5));
        // That long round trip makes the client ask once more, and the server's own answer brings
        // the correction back within 5 s of zero.
        Assert.True(TestApp.Until(() => Count(host, "{\"PKID\":22}") == asked + 1));
        Assert.True(TestApp.Until(() => Math.Abs(app.CorrectionTime.TotalSeconds) < 5));
        // Running the engine on adds no further request, so there is only one retry.
        Engine.Run(30);
        Assert.Equal(asked + 1, Count(host, "{\"PKID\":22}"));
    }

    // ---- Slot bonus

    [Fact]
    public void SlotBonus_SpinMarksTheRewardAndAFullBoardShowsItsMessage()
    {
        Project2App app;
        ServerHost host = LoggedIn(out app);
        GUISlotReward reward = UiTree.Screen<GUISlotReward>("GUISlotReward");
        // One mark per slot, so the mark at the index in m_RewardItemGot can be checked.
        reward.m_RewardGotMarks = Enumerable.Range(0, GameServer.SlotCount).Select(i => new GameObject("Got" + i)).ToArray();
        reward.gameObject.SetActive(true);

        // The spin's answer sets the reward index equal to the role's slotBonusData.state, lights
        // only its mark and hides the wait panel.
        Singleton<GUIWaitServerResponse>.instance.Show();
        JsonSlot_SlotBonus.GetSlotBonus();
        Assert.True(TestApp.Until(() => reward.m_RewardItemGot >= 0 && !WaitPanelShown()));
        Assert.Equal(reward.m_RewardItemGot, app.roleSystem.GetRoleData().slotBonusData.state);
        Assert.Equal(1, reward.m_RewardGotMarks.Count(m => m.activeSelf));
        Assert.True(reward.m_RewardGotMarks[reward.m_RewardItemGot].activeSelf);

        HashSet<int> got = new HashSet<int> { reward.m_RewardItemGot };
        // Each further spin must give an index not yet received, and a repeated slot makes the
        // wait time out. With n slots, n spins fill the board, and spin n+1 shows string 7202 and
        // leaves the state at the last index.
        while (got.Count < GameServer.SlotCount)
        {
            JsonSlot_SlotBonus.GetSlotBonus();
            Assert.True(TestApp.Until(() => !got.Contains(reward.m_RewardItemGot)));
            got.Add(reward.m_RewardItemGot);
        }
        int last = reward.m_RewardItemGot;
        JsonSlot_SlotBonus.GetSlotBonus();
        Assert.True(ShowsBox(GameDataDB.StrID(7202), GameDataDB.StrID(7101)));
        Assert.Equal(last, app.roleSystem.GetRoleData().slotBonusData.state);

        Box().OnClickOK(null);
        // -1 marks no reward; after the refresh, the next spin gives one again and shows no box.
        reward.m_RewardItemGot = -1;
        JsonSlot_SlotBonus.RefreshSlotBonus();
        JsonSlot_SlotBonus.GetSlotBonus();
        Assert.True(TestApp.Until(() => reward.m_RewardItemGot >= 0));
        Assert.False(Box().gameObject.activeSelf);
    }

    // ---- Combat replay (the record window asks for it)

    [Fact]
    public void Combat_ReplayOfARecordedCombatPlaysIt()
    {
        Project2App app;
        ServerHost host = LoggedIn(out app);
        // Only combat 5005 is recorded, with defender role id 77.
        host.Game.AddCombat(5005, 77);
        Singleton<GUIWaitServerResponse>.instance.Show();
        // Asking for an unrecorded combat still returns true; its answer closes the wait panel and
        // the client stays in LoginState.
        Assert.True(JsonSlot_Combat.GetReplay(4004));
        Assert.True(TestApp.Until(() => !WaitPanelShown()));
        Assert.Equal("LoginState", app.GetCurrentState().name);

        Assert.True(JsonSlot_Combat.GetReplay(5005));
        Assert.True(TestApp.RunToState("FightState"));
        Assert.True(app.combatManager.IsReplayMode);
        Assert.Equal(77, app.combatManager.GetCombatData().defRoleDBID);
    }

    // ---- Country from the device location

    static bool Located(ServerHost host, float latitude, float longitude)
    {
        // Counts geocode requests, sets the device location and adds AutoChooseCountry; returns
        // true once a new request is logged.
        int asked = Count(host, "/maps/api/geocode/xml");
        Input.location.SetDevice(true, latitude, longitude);
        new GameObject("Country").AddComponent<AutoChooseCountry>();
        return TestApp.Until(() => Count(host, "/maps/api/geocode/xml") > asked);
    }

    [Fact]
    public void Country_ListedCountryIsSentThroughRoleSync()
    {
        Project2App app;
        ServerHost host = LoggedIn(out app);
        // The test expects these coordinates to end as TW in the role's country string on the
        // server.
        Assert.True(Located(host, 25.03f, 121.56f));
        Assert.True(TestApp.Until(() => host.Game.RoleString(app.roleSystem.GetAccountName(), (int)ENUM_RoleSyncType.ENUM_RoleSyncType_Country) == "TW"));
    }

    [Fact]
    public void Country_OutsideTheTableSendsNothing()
    {
        Project2App app;
        ServerHost host = LoggedIn(out app);
        int sent = Count(host, "\"PKID\":400");
        Assert.True(Located(host, 1.3f, 103.8f));
        // The unasserted Until only lets time pass, so a late id-400 packet would be logged before
        // the count is compared.
        TestApp.Until(() => false, 1);
        Assert.Equal(sent, Count(host, "\"PKID\":400"));
        Assert.Null(host.Game.RoleString(app.roleSystem.GetAccountName(), (int)ENUM_RoleSyncType.ENUM_RoleSyncType_Country));
    }

    // ---- Purchase

    // Logged in, with the billing initialised again from the item mall table (other tests set the store's items).
    static ServerHost Store(out Project2App app)
    {
        ServerHost host = LoggedIn(out app);
        // Billing is set up again, and the test waits until Unibiller reports it initialised.
        IAPSystem.Init(null);
        Assert.True(TestApp.Until(() => Unibiller.Initialised));
        return host;
    }

    [Fact]
    public void Purchase_EndsUnpaidClosingTheWaitPanelWithNoOrderLeft()
    {
        Project2App app;
        Store(out app);
        // Paying for item 2001 shows the wait panel and opens an order. Without an approved
        // purchase, the order ends gone, the panel hidden and no box shown.
        app.itemmallSystem.DoPayment(ENUM_PaymentType.Normal, 2001);
        Assert.True(WaitPanelShown());
        Assert.True(app.itemmallSystem.CheckIfMakingOrder());
        Assert.True(TestApp.Until(() => !app.itemmallSystem.CheckIfMakingOrder() && !WaitPanelShown()));
        Assert.False(Box().gameObject.activeSelf);
    }

    [Fact]
    public void Purchase_RejectionsShowTheirMessageBoxAndOpenNoOrder()
    {
        Project2App app;
        Store(out app);
        string message = GameDataDB.StrID(1454), caption = GameDataDB.StrID(1453);
        // An unknown item (99999) and the Null payment type are each refused with box 1454/1453
        // and no order; OK hides the box, so the next wait sees it shown again.
        foreach (var request in new[] { (ENUM_PaymentType.Normal, 99999), (ENUM_PaymentType.Null, 2001) })
        {
            app.itemmallSystem.DoPayment(request.Item1, request.Item2);
            Assert.True(ShowsBox(message, caption));
            Assert.False(app.itemmallSystem.CheckIfMakingOrder());
            Box().OnClickOK(null);
        }
        // An item with no store id is refused by the store step.
        app.itemmallSystem.DoPayment(ENUM_PaymentType.Normal, 1001);
        Assert.True(ShowsBox(message, caption));
        Assert.False(app.itemmallSystem.CheckIfMakingOrder());
        // This refusal also leaves the wait panel hidden.
        Assert.False(WaitPanelShown());
    }

    [Fact]
    public void Purchase_TestApprovedReceiptIsCheckedAndTheUnpaidAnswerClearsTheSavedCheck()
    {
        Project2App app;
        ServerHost host = Store(out app);
        string page = "web POST /checkpurchase/checkpurchase_googleplayNew.php?accountId=" + app.roleSystem.GetAccountName();
        PurchaseReceipt_GooglePlay receipt = new PurchaseReceipt_GooglePlay { orderId = "GPA.1", packageName = "com.example.project2", productId = "diamond_100", purchaseTime = 1500000000000, purchaseToken = "token" };
        // The store approves the next purchase with this receipt, so the client posts it to the
        // check page once, and the answer shows strings 1447/1446.
        Unibiller.TestApproveNextPurchase(JsonConvert.SerializeObject(receipt));
        app.itemmallSystem.DoPayment(ENUM_PaymentType.Normal, 2001);

        Assert.True(ShowsBox(GameDataDB.StrID(1447), GameDataDB.StrID(1446)));
        Assert.Equal(1, Count(host, page));
        // The stored check keeps order GPA.1 and item 2001, but its accountId is empty after the
        // answer.
        ServerCheckDataGoogle saved = Saved().IAP_CheckDataGoogle;
        Assert.Equal(string.Empty, saved.accountId);
        Assert.Equal("GPA.1", saved.orderId);
        Assert.Equal(2001, saved.tmpID);
        Assert.False(app.itemmallSystem.CheckIfMakingOrder());
        Assert.True(TestApp.Until(() => !WaitPanelShown()));
    }

    [Fact]
    public void Purchase_ServerCheckRedoResendsOnlyAPendingCheck()
    {
        Project2App app;
        ServerHost host = Store(out app);
        string page = "web POST /checkpurchase/checkpurchase_googleplayNew.php?accountId=pending";
        // With no pending check saved, a redo shows no wait panel.
        app.itemmallSystem.ServerCheckRedo();
        Assert.False(WaitPanelShown());

        ServerCheckDataGoogle check = app.m_GameDataManager.m_GameSystemData.IAP_CheckDataGoogle;
        // Filling accountId, tmpID and receipt in the live saved data makes the redo show the
        // panel and post to the check page with accountId=pending.
        check.accountId = "pending";
        check.tmpID = 2001;
        check.receipt = "receipt";
        app.itemmallSystem.ServerCheckRedo();
        Assert.True(WaitPanelShown());
        Assert.True(TestApp.Until(() => Count(host, page) == 1));
    }
}
