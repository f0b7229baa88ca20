using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Screens built as the object trees their prefabs would hold, driven through the frame loop.
public class ScreenTests
{
    // ---- Ticker

    // The line sliding in (the lower one: the new line rises from -42 to -2, the old one from -2 to 38).
    static string Visible(BroadcastMessage b)
    {
        // Only lines active in the hierarchy count, and the one with the lower y wins. With lines
        // at -2 and 38, the one at -2 is returned; with no active line the result is null.
        TextMesh shown = null;
        foreach (TextMesh t in new[] { b.m_MessageText1, b.m_MessageText2 })
            if (t.gameObject.activeInHierarchy && (shown == null || t.transform.localPosition.y < shown.transform.localPosition.y))
                shown = t;
        return shown == null ? null : shown.text;
    }

    // What shows in each of n turns (one a second), starting with the one just added.
    static List<string> Turns(BroadcastMessage b, int n)
    {
        List<string> seen = new List<string>();
        // Twenty frames first, so the message just added has started sliding; after that the
        // ticker is sampled every 30 frames.
        Engine.Run(20);
        for (int i = 0; i < n; i++)
        {
            // A hidden ticker counts as null for that turn.
            seen.Add(b.gameObject.activeSelf ? Visible(b) : null);
            Engine.Run(30);
        }
        return seen;
    }

    [Fact]
    public void Ticker_RotatesRoundRobinOnTwoSlidingLines()
    {
        Project2App app = UiTree.App();
        BroadcastMessage b = UiTree.Ticker(app);
        b.AddMessage("A", ENUM_FixSystemMsgType.ENUM_FixSysMsg_CitizenEvolution);
        b.AddMessage("B", ENUM_FixSystemMsgType.ENUM_FixSysMsg_PVEPass);
        // Two messages alternate in the order they were added.
        Assert.Equal(new[] { "A", "B", "A", "B" }, Turns(b, 4));
        // The two lines sit 40 units apart (for example -2 and 38), compared to one decimal place.
        Assert.Equal(40, Math.Abs(b.m_MessageText1.transform.localPosition.y - b.m_MessageText2.transform.localPosition.y), 1);
        // The outline copies carry the line's text; the fourth copy is checked.
        Assert.Equal(b.m_MessageText1.text, b.m_MessageText1.GetComponent<DalvitixOutlineText>().m_Copies[3].text);
        // The ticker sits at x 960, and its top mask is 1920 wide.
        Assert.Equal(960, b.transform.localPosition.x);
        Assert.Equal(1920, b.m_TopMask.size.x);
    }

    [Fact]
    public void Ticker_DuringBattleShowsOnlySystemMessages()
    {
        Project2App app = UiTree.App();
        // While the combat state is Battling, only the server shutdown message turns. Once the
        // state is End, the chat message is shown as well.
        app.combatManager.LoadOpenningBattleData();
        app.combatManager.GetCombatData().state = ENUM_CombatState.ENUM_CombatState_Battling;
        BroadcastMessage b = UiTree.Ticker(app);
        b.AddMessage("chat", ENUM_FixSystemMsgType.ENUM_FixSysMsg_CitizenEvolution);
        b.AddMessage("shutdown", ENUM_FixSystemMsgType.ENUM_FixSysMsg_ServerShutdown10);
        Assert.Equal(new[] { "shutdown", "shutdown", "shutdown" }, Turns(b, 3));
        app.combatManager.GetCombatData().state = ENUM_CombatState.ENUM_CombatState_End;
        Assert.Contains("chat", Turns(b, 3));
    }

    [Fact]
    public void Ticker_HoldsGachaBackThenShowsIt()
    {
        Project2App app = UiTree.App();
        BroadcastMessage b = UiTree.Ticker(app);
        // A one-second delay and a pool of two messages.
        b.m_DelayTime = 1;
        b.m_MaxMessage = 2;
        b.AddMessage("first gacha", ENUM_FixSystemMsgType.ENUM_FixSysMsg_Gacha);
        b.AddMessage("gacha", ENUM_FixSystemMsgType.ENUM_FixSysMsg_Gacha);
        // Both gacha messages are held back, so nothing is shown and the ticker stays hidden.
        Assert.False(b.gameObject.activeSelf);
        // The pool is full of held-back messages: the oldest gives way.
        b.AddMessage("A", ENUM_FixSystemMsgType.ENUM_FixSysMsg_CitizenEvolution);
        Assert.Equal(new[] { "A", "A" }, Turns(b, 2));
        // Sleeping past the one-second delay lets the remaining gacha show. "first gacha" is gone
        // because it gave way when A came in.
        System.Threading.Thread.Sleep(1100);
        List<string> later = Turns(b, 3);
        Assert.Contains("gacha", later);
        Assert.DoesNotContain("first gacha", later);
    }

    [Fact]
    public void Ticker_HidesItselfWhenEverythingExpired()
    {
        Project2App app = UiTree.App();
        BroadcastMessage b = UiTree.Ticker(app);
        // With stay time 0 the message shows for one turn, after which the ticker hides itself.
        b.m_StayTime = 0;
        b.AddMessage("once", ENUM_FixSystemMsgType.ENUM_FixSysMsg_CitizenEvolution);
        Assert.Equal(new[] { "once", null }, Turns(b, 2));
        Assert.False(b.gameObject.activeSelf);
    }

    // ---- Combat record window

    static ChannelCombatRecordWindow RecordWindow()
    {
        // The HUD is activated first; the window ends up under its middle-right anchor. Sprites, a
        // 60-unit collider and text components are added to the window's objects. The citizen
        // table gets one row, 1001 as Citizen_Knight with three stars, before OpenEX.
        GUIHUD hud = UiTree.Screen<GUIHUD>("HUD");
        hud.gameObject.SetActive(true);
        ChannelCombatRecordWindow w = UiTree.Screen<ChannelCombatRecordWindow>("RecordWindow");
        foreach (cUI_PvpExpIcon icon in new[] { w.m_AttackerPvpIcon, w.m_DefenderPvpIcon, w.m_ScoreValueIcon })
            icon.gameObject.AddComponent<tk2dSprite>();
        w.m_CitizenSlotRefObj.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
        UiTree.Add<tk2dSprite>(w.m_CitizenSlotRefObj, "IconSprite");
        UiTree.Add<tk2dSprite>(w.m_CitizenSlotRefObj, "StarIcon");
        w.m_ReplayButtonText.gameObject.AddComponent<DalvitixShadowText>();
        w.m_DateText.gameObject.AddComponent<DalvitixShadowText>();
        GameDataDB.CitizenDB.Load("GUID\tResID\tStarLV\n1001\tCitizen_Knight\t3");
        w.OpenEX();
        Engine.Run(10);
        return w;
    }

    static S_ShareCombatHistory Record(int type, int damage, int score, double ageDays)
    {
        // Type 1 shows as an attack by Me and type 2 as a defence. createTime lies ageDays before
        // server time. Of the troop ids, 1001 is the citizen in the table, and the zeros fill
        // empty slots.
        S_CombatHistory c = new S_CombatHistory { combatDBID = 77, score = score, damagePercent = damage, iGameLv = 12, iPvpExp = 1200,
            rivalRoleName = "Rival", rivalOpenID = "2_998877", rivalGameLv = 15, rivalPvpExp = 2600, rivalGuildName = "Wolves",
            rivalGuildIcon1 = 1, rivalGuildIcon2 = 2, rivalGuildIcon3 = 3, gotGold = 1200, gotSP = 30, gotPvpExp = 25,
            atkTroopTmpID = new[] { 1001, 305, 0, 0, 0, 9999 }, createTime = Project2App.instance.ServerTimeNow.AddDays(-ageDays) };
        c.flag.Replay = true;
        return new S_ShareCombatHistory { ComBatData = c, iType = type, strRoleName = "Me" };
    }

    /// <summary>
    /// A colour channel from 0-1 as 0-255, rounded: 0.847 becomes 216.
    /// </summary>
    static int Byte(float v) => (int)Math.Round(v * 255);

    /// <summary>
    /// Counts the sprites whose own object is active.
    /// </summary>
    static int Active(IEnumerable<tk2dSprite> sprites) => sprites.Count(s => s.gameObject.activeSelf);

    [Fact]
    public void RecordWindow_ShowsAWonAttack()
    {
        UiTree.App();
        ChannelCombatRecordWindow w = RecordWindow();
        w.SetUI(Record(1, 80, 2, 1));
        // Score 2 of 3 gives two filled stars and one empty star.
        Assert.Equal(2, Active(w.m_StarIcon));
        Assert.Equal(1, Active(w.m_StarIcon_Empty));
        Assert.True(w.m_ResultWinText.gameObject.activeSelf && w.m_WinLight.gameObject.activeSelf);
        Assert.Equal("80%", w.m_PercentValue.text);
        Assert.Equal("Rival", w.m_DefenderName.text);
        Assert.False(w.m_AttackerGuildFlag.gameObject.activeSelf);
        Assert.True(w.m_DefenderGuildFlag.gameObject.activeSelf);
        // rivalGuildIcon3 is 3, matching the emblem sprite GuildFlag_Emblem3. The attacker has no
        // guild name here and its flag is hidden.
        Assert.Equal("GuildFlag_Emblem3", w.m_DefenderGuildFlag.m_Emblem.spriteName);
        // Gold 1200 is shown with a thousands separator.
        Assert.Equal("1,200", w.m_GoldValueText.text);
        Assert.Equal("25", w.m_ScoreValueText.text);
        // A gain of 25 gives a top-left green channel of 216.
        Assert.Equal(216, Byte(w.m_ScoreValueText.colorGradient.topLeft.g));
        Assert.Equal("SortListBG", w.m_FrameBG.spriteName);
        Assert.Equal("Icon_PvpRank2", w.m_ScoreValueIcon.GetComponent<tk2dSprite>().spriteName);
        // Six troop slots from the template, 64 apart: a citizen, a god power, then empty ones.
        Assert.Equal(6, w.m_AllCitizenContent.transform.childCount);
        Assert.Equal(64, w.m_AllCitizenContent.transform.GetChild(1).localPosition.x);
        Assert.Equal("Citizen_Knight", w.m_CitizenSlot[0].m_IconSprite.spriteName);
        Assert.Equal("Icon_Star3", w.m_CitizenSlot[0].m_StarIcon.spriteName);
        Assert.Equal("Icon_GodPower3_5", w.m_CitizenSlot[1].m_IconSprite.spriteName);
        Assert.False(w.m_CitizenSlot[1].m_StarIcon.gameObject.activeSelf);
        Assert.False(w.m_CitizenSlot[2].m_IconSprite.gameObject.activeSelf);
        // The replay is offered: two days left.
        Assert.True(w.m_ReplayButton.enabled);
        Assert.False(w.m_ReplayButtonDisableSprite.gameObject.activeSelf);
        Assert.Equal(1f, w.m_ReplayButtonText.color.a);
        Assert.Same(w.transform.parent, GUIHUD.instance.m_MiddleRightAnchor);
    }

    [Fact]
    public void RecordWindow_LostDefenceAsPracticeThenWonDefenceWithLostScore()
    {
        UiTree.App();
        ChannelCombatRecordWindow w = RecordWindow();
        S_ShareCombatHistory r = Record(2, 70, 1, 1);
        // Type 2 makes the rival the attacker and Me the defender, with the other frame sprite.
        // The practice flag shows string 184 in place of gold.
        r.ComBatData.flag.Practice = true;
        w.SetUI(r);
        Assert.True(w.m_ResultLoseText.gameObject.activeSelf);
        Assert.False(w.m_WinLight.gameObject.activeSelf);
        Assert.Equal("Rival", w.m_AttackerName.text);
        Assert.Equal("Me", w.m_DefenderName.text);
        Assert.Equal("SortListBG_2", w.m_FrameBG.spriteName);
        Assert.Equal(GameDataDB.StrID(184), w.m_GoldValueText.text);
        Assert.Equal(157, Byte(w.m_ScoreValueText.colorGradient.bottomLeft.r));
        // Score 0 with a pvp exp change of -10 still reads as a won defence, with three empty
        // stars and a top-left green of 29.
        r = Record(2, 30, 0, 1);
        r.ComBatData.gotPvpExp = -10;
        w.SetUI(r);
        Assert.True(w.m_ResultWinText.gameObject.activeSelf);
        Assert.Equal(3, Active(w.m_StarIcon_Empty));
        Assert.Equal(29, Byte(w.m_ScoreValueText.colorGradient.topLeft.g));
    }

    [Fact]
    public void RecordWindow_ExpiredOrSharedReplayIsNotOffered()
    {
        UiTree.App();
        ChannelCombatRecordWindow w = RecordWindow();
        // Four days old: the replay button is disabled, the disable sprite shows and the button
        // text drops to half alpha.
        w.SetUI(Record(1, 80, 3, 4));
        Assert.False(w.m_ReplayButton.enabled);
        Assert.True(w.m_ReplayButtonDisableSprite.gameObject.activeSelf);
        Assert.Equal(0.5f, w.m_ReplayButtonText.color.a);
        S_ShareCombatHistory shared = Record(1, 80, 3, 1);
        // A shared replay isn't offered even when it is only a day old.
        shared.ComBatData.flag.SharedReplay = true;
        w.SetUI(shared);
        Assert.False(w.m_ReplayButton.enabled);
    }

    [Fact]
    public void RecordWindow_ReplayAsksServerOnlyWhenConnectedAndExitCloses()
    {
        Project2App app = UiTree.App();
        ChannelCombatRecordWindow w = RecordWindow();
        w.SetUI(Record(1, 80, 3, 1));
        // Without a connection the click shows no wait screen; once connected, the same click
        // does.
        w.m_ReplayButton.SimulateClick();
        Assert.False(Singleton<GUIWaitServerResponse>.m_IsAwake);
        Connect(app);
        w.m_ReplayButton.SimulateClick();
        Assert.True(Singleton<GUIWaitServerResponse>.instance.gameObject.activeSelf);
        // Exit closes the window after its frames have run and clears m_CombatHistory.
        w.m_ExitButton.SimulateClick();
        Engine.Run(10);
        Assert.False(w.gameObject.activeSelf);
        Assert.Null(w.m_CombatHistory);
    }

    // ---- Close stack

    static GUIRoot RootMenu()
    {
        GUIRoot root = UiTree.Screen<GUIRoot>("RootMenu");
        root.Open();
        return root;
    }

    static T OpenScreen<T>(GUIRoot root, UICloseCondition condition) where T : Singleton<T>
    {
        // Each screen object is named after its type. The screen is opened and then pushed onto
        // the root's close stack with the given condition, so later pushes sit on top.
        T s = UiTree.Screen<T>(typeof(T).Name);
        s.Open();
        root.AddOpenUI(s, condition);
        return s;
    }

    static void EmptyClick()
    {
        // Clicks at (5,5) through UiTree.Click(10).
        Input.mousePosition = new Vector3(5, 5, 0);
        UiTree.Click(10);
    }

    [Fact]
    public void CloseStack_EmptyClickClosesTopScreen()
    {
        UiTree.App();
        GUIRoot root = RootMenu();
        GUIPVP below = OpenScreen<GUIPVP>(root, UICloseCondition.Both);
        GUISlotReward top = OpenScreen<GUISlotReward>(root, UICloseCondition.MouseUp);
        // An empty click closes only the top of the stack; a second one closes the next screen
        // down.
        EmptyClick();
        Assert.False(top.gameObject.activeSelf);
        Assert.True(below.gameObject.activeSelf);
        EmptyClick();
        Assert.False(below.gameObject.activeSelf);

        // Three panels, the middle one closed, a fourth opened: the fourth is the top.
        List<string> closed = new List<string>();
        GameObject[] panels = { new GameObject("A"), new GameObject("B"), new GameObject("C"), new GameObject("D") };
        foreach (GameObject panel in panels.Take(3))
            root.AddOpenUI(panel, () => closed.Add(panel.name), UICloseCondition.Both);
        // Removing B leaves A and C, and D is pushed after them, so only D's close action runs.
        root.RemoveOpenUI(panels[1]);
        root.AddOpenUI(panels[3], () => closed.Add("D"), UICloseCondition.Both);
        EmptyClick();
        Assert.Equal(new[] { "D" }, closed);
    }

    [Fact]
    public void CloseStack_ClosesOnlyUnderItsCondition()
    {
        UiTree.App();
        GUIRoot root = RootMenu();
        GUIPVP below = OpenScreen<GUIPVP>(root, UICloseCondition.Both);
        GUISlotReward top = OpenScreen<GUISlotReward>(root, UICloseCondition.BackKey);
        // A BackKey-only top screen ignores the empty click and keeps the one below it open too;
        // CloseUpperUI with BackKey closes only the top screen.
        EmptyClick();
        Assert.True(top.gameObject.activeSelf && below.gameObject.activeSelf);
        root.CloseUpperUI(UICloseCondition.BackKey);
        Engine.Run(10);
        Assert.False(top.gameObject.activeSelf);
        Assert.True(below.gameObject.activeSelf);
    }

    [Fact]
    public void CloseStack_ClickOnItemWaitPanelOrExchangeClosesNothing()
    {
        UiTree.App();
        GUIRoot root = RootMenu();
        GUIPVP pvp = OpenScreen<GUIPVP>(root, UICloseCondition.Both);
        tk2dUIItem button = UiTree.Add<tk2dUIItem>(pvp.gameObject, "Button");
        // The button made to cover everything takes the click, so pvp stays open.
        UiTree.Everywhere(button);
        UiTree.Click(10);
        Assert.True(pvp.gameObject.activeSelf);
        button.gameObject.SetActive(false);
        // The wait-for-server screen also blocks the empty click.
        Singleton<GUIWaitServerResponse>.instance.Show();
        EmptyClick();
        Assert.True(pvp.gameObject.activeSelf);
        Singleton<GUIWaitServerResponse>.instance.Close();
        GUIExchangeInfo exchange = UiTree.Screen<GUIExchangeInfo>("Exchange");
        exchange.Open();
        // An exchange info opened from a building blocks the click; only with From_type NULL does
        // the click close pvp.
        exchange.m_Info.m_From_type = GUIExchangeInfo.From_type.Building;
        EmptyClick();
        Assert.True(pvp.gameObject.activeSelf);
        exchange.m_Info.m_From_type = GUIExchangeInfo.From_type.NULL;
        EmptyClick();
        Assert.False(pvp.gameObject.activeSelf);
    }

    [Fact]
    public void CloseStack_CitizenHomeBeforeItsGuideShowsMessage()
    {
        UiTree.App();
        GUIRoot root = RootMenu();
        GUICitizenListNew_Mini home = OpenScreen<GUICitizenListNew_Mini>(root, UICloseCondition.Both);
        GUIBuilding building = UiTree.Screen<GUIBuilding>("GUIBuilding");
        // A bunker building is open and guide 16 has not been played, so the empty click shows
        // message 1719 and keeps the citizen screen open. Once 16 is recorded as played, the click
        // closes the screen.
        building.m_UnitTemplete = new S_Unit_Tmp();
        building.m_UnitTemplete.Type = ENUM_UnitType.ENUM_UnitType_Bunker;
        building.Open();
        EmptyClick();
        Assert.True(home.gameObject.activeSelf);
        Assert.True(Singleton<GUIMessageBox>.instance.gameObject.activeSelf);
        Assert.Equal(GameDataDB.StrID(1719), Singleton<GUIMessageBox>.instance.m_Message);
        Singleton<GUIUserGuide>.instance.m_PlayedGuideGUIDs.Add(16);
        EmptyClick();
        Assert.False(home.gameObject.activeSelf);
    }

    // ---- Windows

    [Fact]
    public void Windows_OpenEXScalesInAndMovesOthersAway()
    {
        UiTree.App();
        GUIGuildChannel channel = UiTree.Screen<GUIGuildChannel>("GuildChannel");
        channel.Open();
        ChannelCombatRecordWindow record = RecordWindow();
        Assert.True(record.gameObject.activeSelf);
        GUIPVP pvp = UiTree.Screen<GUIPVP>("PVP");
        // OpenEX starts above scale 1.5 and settles to 1 within 10 frames. The guild channel moves
        // to x -600 and the record window closes.
        pvp.OpenEX();
        Engine.Step();
        Assert.True(pvp.transform.localScale.x > 1.5f);
        Engine.Run(10);
        Assert.Equal(1f, pvp.transform.localScale.x, 3);
        Assert.Equal(-600, channel.transform.localPosition.x, 1);
        Assert.False(record.gameObject.activeSelf);
        // CloseEX animates while the screen is still active, then hides it and restores scale 1.
        pvp.CloseEX();
        Engine.Step();
        Assert.True(pvp.gameObject.activeSelf && pvp.transform.localScale.x > 1f);
        Engine.Run(10);
        Assert.False(pvp.gameObject.activeSelf);
        Assert.Equal(1f, pvp.transform.localScale.x);
    }

    [Fact]
    public void Windows_OpenSoundPlaysOnceAnOpening()
    {
        UiTree.AppWithResources();
        GUIPVP pvp = UiTree.Screen<GUIPVP>("PVP");
        // The open sound logs as "Sound 20000". Three pieces after the split means two plays, from
        // OpenEX and Open, so CloseEX plays none.
        string log = UiTree.Log(() => { pvp.OpenEX(); Engine.Run(10); pvp.CloseEX(); Engine.Run(10); pvp.Open(); });
        TestApp.ReleaseDownloads();
        Assert.Equal(3, log.Split("Sound 20000").Length);
    }

    [Fact]
    public void GuildChannel_ZoneMessagesFillTheZoneTab()
    {
        Project2App app = UiTree.App();
        GUIGuildChannel channel = UiTree.Screen<GUIGuildChannel>("GuildChannel");
        channel.m_ZoneTagNewIcon.SetActive(false);
        // Packet 26 carries a zone chat line.
        string zone = "{\"PKID\":26,\"iRoleDBID\":5,\"strRoleName\":\"Ann\",\"SendTime\":\"\",\"strContent\":\"";
        app.DispatchPacket(zone + "hi\"}");
        // Before the channel opens nothing is written; opening fills the text from the messages
        // the channel system stored.
        Assert.Equal("", channel.m_ZoneMessageText.text);
        channel.Open();
        Assert.Equal("Ann: hi", channel.m_ZoneMessageText.text);
        channel.m_ZoneChannel.SetActive(false);
        app.DispatchPacket(zone + "again\"}");
        // With the zone channel hidden, a new line is still appended, and the new-message icon is
        // lit.
        Assert.Equal("Ann: hi\nAnn: again", channel.m_ZoneMessageText.text);
        Assert.True(channel.m_ZoneTagNewIcon.activeSelf);
        Assert.Equal(2, app.m_ChannelSystem.m_ZoneMessages.Count);
    }

    // ---- Mood menu

    static MoodMenu Mood(Project2App app, int combatDBID)
    {
        // The same combatDBID is set on the current combat and on an attack history entry. Three
        // mood buttons are built, each with a hidden Light.
        app.combatManager.LoadOpenningBattleData();
        app.combatManager.GetCombatData().combatDBID = combatDBID;
        S_CombatHistory record = new S_CombatHistory();
        record.combatDBID = combatDBID;
        app.m_CombatHistoryManager.m_AtkCombatHistory.Add(record);
        MoodMenu m = UiTree.Screen<MoodMenu>("MoodMenu");
        m.m_MoodList = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            m.m_MoodList[i] = UiTree.Node(m.gameObject, "Mood_" + (i + 1));
            UiTree.Add<tk2dUIItem>(m.m_MoodList[i], "Button");
            UiTree.Node(m.m_MoodList[i], "Button/Light").SetActive(false);
        }
        UiTree.Add<tk2dSprite>(m.m_ChooseMoodShow, "Icon");
        m.gameObject.SetActive(true);
        Engine.Run(20);
        return m;
    }

    // The app's game-server connection to the server stand-in (no login: the packets still arrive).
    static ServerStandIn.ServerHost Connect(Project2App app)
    {
        ServerStandIn.ServerHost host = TestServer.Start();
        Assert.True(app.serverSevice.GetGameClient().Connect("127.0.0.1", host.GamePort));
        return host;
    }

    static int Moods(ServerStandIn.ServerHost host, int combatDBID)
    {
        // Counts server log lines that record a mood for that combat.
        return Array.FindAll(host.LogLines, l => l.StartsWith("game mood") && l.EndsWith("on combat " + combatDBID)).Length;
    }

    static tk2dUIItem MoodButton(MoodMenu m, int i)
    {
        return m.m_MoodList[i].transform.Find("Button").GetComponent<tk2dUIItem>();
    }

    [Fact]
    public void MoodMenu_ChosenMoodIsSentOnce()
    {
        Project2App app = UiTree.App();
        ServerStandIn.ServerHost host = Connect(app);
        MoodMenu m = Mood(app, 41);
        // Opening the menu slides it to x -120 and sets OpenMoodMenu in the game system data.
        m.m_OpenMenuButton.SimulateClick();
        Engine.Run(20);
        Assert.Equal(-120, m.transform.localPosition.x, 1);
        Assert.True(app.m_GameDataManager.m_GameSystemData.OpenMoodMenu);
        // The second button sets mood id 2 and slides the menu back to 120. It also lights that
        // button and shows Icon_emotions_2.
        MoodButton(m, 1).SimulateClick();
        Engine.Run(20);
        Assert.Equal(2, m.m_ChooseMoodID);
        Assert.Equal(120, m.transform.localPosition.x, 1);
        Assert.True(m.m_MoodList[1].transform.Find("Button/Light").gameObject.activeSelf);
        Assert.True(m.m_ChooseMoodShow.activeSelf);
        Assert.Equal("Icon_emotions_2", m.m_ChooseMoodShow.transform.Find("Icon").GetComponent<tk2dSprite>().spriteName);
        // SendMood stores the id on the matching history entry, ShowPanel hides the menu, and
        // exactly one mood line for combat 41 reaches the server.
        m.SendMood();
        Assert.Equal(2, app.m_CombatHistoryManager.m_AtkCombatHistory[0].mood);
        m.ShowPanel();
        Assert.False(m.gameObject.activeSelf);
        Assert.True(TestApp.Until(() => Moods(host, 41) == 1));
        Assert.Contains(host.LogLines, l => l.StartsWith("game mood 2 ") && l.EndsWith("on combat 41"));
    }

    [Fact]
    public void MoodMenu_NothingChosenOrReplayIsNotSent()
    {
        Project2App app = UiTree.App();
        ServerStandIn.ServerHost host = Connect(app);
        MoodMenu m = Mood(app, 42);
        // With nothing chosen, the mood stays 0 and nothing is sent.
        m.SendMood();
        Assert.Equal(0, app.m_CombatHistoryManager.m_AtkCombatHistory[0].mood);
        m = Mood(app, 43);
        MoodButton(m, 2).SimulateClick();
        // Replay mode, set through the private field by reflection, also keeps a chosen mood from
        // being sent.
        typeof(CombatManager).GetField("m_IsReplayMode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(app.combatManager, true);
        m.SendMood();
        Assert.Equal(0, app.m_CombatHistoryManager.m_AtkCombatHistory[1].mood);
        // A direct send for combat 44 shows the connection works, so the zero counts for 42 and 43
        // mean nothing was sent.
        JsonSlot_Combat.SendMood(44, 0, 1);
        Assert.True(TestApp.Until(() => Moods(host, 44) == 1));
        Assert.Equal(0, Moods(host, 42) + Moods(host, 43));
    }

    // ---- Evil badge

    [Fact]
    public void EvilBadge_TurnsEvilWhenTimeRunsOut()
    {
        Project2App app = UiTree.App();
        EvilStateData data = app.roleSystem.GetRoleData().evilStateData;
        data.emEvilState = ENUM_EvilState.ENUM_EvilState_ReadyToEvil;
        // Ready-to-evil with the end time one second away; the badge shows the ready object on its
        // first frame.
        data.fTurnToEvilEndTime = Time.realtimeSinceStartup + 1;
        EvilState badge = UiTree.Screen<EvilState>("EvilBadge");
        badge.gameObject.SetActive(true);
        Engine.Step();
        Assert.True(badge.m_ReadyToEvilObj.activeSelf);
        Assert.False(badge.m_EvilObj.activeSelf || badge.m_PromptObj.activeSelf);
        // The prompt shows only while the button is held down.
        badge.m_OpenPromptButton.SimulateDown();
        Assert.True(badge.m_PromptObj.activeSelf);
        badge.m_OpenPromptButton.SimulateRelease();
        Assert.False(badge.m_PromptObj.activeSelf);
        // When the time runs out the state becomes Evil, and the next frame switches the badge
        // objects.
        Assert.True(TestApp.Until(() => data.emEvilState == ENUM_EvilState.ENUM_EvilState_Evil));
        Engine.Step();
        Assert.True(badge.m_EvilObj.activeSelf);
        Assert.False(badge.m_ReadyToEvilObj.activeSelf);
    }

    [Fact]
    public void EvilBadge_FollowsStateChangesAndHidesWhenNormal()
    {
        Project2App app = UiTree.App();
        EvilStateData data = app.roleSystem.GetRoleData().evilStateData;
        EvilState badge = UiTree.Screen<EvilState>("EvilBadge");
        badge.gameObject.SetActive(true);
        // In the normal state neither object shows.
        Assert.False(badge.m_ReadyToEvilObj.activeSelf || badge.m_EvilObj.activeSelf);
        data.emEvilState = ENUM_EvilState.ENUM_EvilState_Evil;
        // The badge sets m_ShowEvilStateAction while active, so invoking it updates the badge;
        // deactivating the badge clears the action.
        data.m_ShowEvilStateAction();
        Assert.True(badge.m_EvilObj.activeSelf);
        badge.gameObject.SetActive(false);
        Assert.Null(data.m_ShowEvilStateAction);
    }

    // ---- Icon flight

    [Fact]
    public void IconFlight_ReachesDestinationAndCallsBackOnce()
    {
        UiTree.App();
        GameObject target = new GameObject("GoldCounter");
        target.transform.position = new Vector3(400, 300, 0);
        GameObject icon = new GameObject("GoldIcon");
        icon.layer = LayerMask.NameToLayer("GUI");
        ResourceIconAnimator a = icon.AddComponent<ResourceIconAnimator>();
        // The callback receives IntAttrib, 250, not the 1000 passed to Init.
        a.IntAttrib = 250;
        a.BoolAttrib = true;
        int calls = 0;
        int got = 0;
        Vector3 end = Vector3.zero;
        a.Init(target.transform, 1000, true, ENUM_ResourceIconAnimateType.ENUM_ResourceIconAnimateType_3, (b, n) => { calls++; got = n; end = icon.transform.position; }, false);
        Engine.Run(10);
        // After ten frames the icon hasn't moved yet.
        Assert.Equal(Vector3.zero, icon.transform.position);
        // The icon object is gone after it arrives, and the callback ran once; its last position
        // was (400, 300, -951).
        Assert.True(TestApp.Until(() => icon == null));
        Assert.Equal(1, calls);
        Assert.Equal(250, got);
        Assert.Equal(new Vector3(400, 300, -951), end);
    }
}
