/*
 * Tests for text labels, shop slots, scrolling lists and other UI slots. Each helper builds a
 * GameObject tree whose child paths match what the component looks up, sets fields, activates the
 * tree, and then drives it with Engine steps, scroll values and simulated clicks. Assertions read
 * back the displayed text, sprite names, local positions and active flags. Every test first calls
 * UiTree.App or UiTree.AppWithResources, and many then load GameDataDB tables or set role data,
 * before any slot is built, because the slots read that state when they are set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Labels, slots and lists built as the trees their prefabs would hold.
public class SlotTests
{
    // ---- Smart text

    static SmartTextMesh Smart(string text, float maxWidth, float maxHeight = 0, bool wrap = true)
    {
        // The TextMesh is added before SmartTextMesh, and every property is set before
        // SetActive(true), so the first layout already uses the given width, height limit and wrap
        // flag. The two engine steps let that layout run before the caller reads TheMesh.
        GameObject go = UiTree.Root("Label");
        go.AddComponent<TextMesh>();
        SmartTextMesh s = go.AddComponent<SmartTextMesh>();
        s.UnwrappedText = text;
        s.MaxWidth = maxWidth;
        s.MaxHight = maxHeight;
        s.WrapString = wrap;
        go.SetActive(true);
        Engine.Run(2);
        return s;
    }

    static string[] Lines(SmartTextMesh s)
    {
        // Carriage returns are removed before splitting, so CRLF and LF each count as one break. A
        // trailing break leaves an empty last element, which is why the height test counts only
        // non-blank lines.
        return s.TheMesh.text.Replace("\r", "").Split('\n');
    }

    static float Width(string line)
    {
        // Width measures each line with a fresh TextMesh, so the result does not depend on the
        // label's own state.
        GameObject go = new GameObject("Measure");
        TextMesh t = go.AddComponent<TextMesh>();
        // Anything between angle brackets is removed first, so rich-text tags such as color or b
        // add no width to the measured line.
        t.text = System.Text.RegularExpressions.Regex.Replace(line, "<[^>]*>", "");
        return t.renderer.bounds.size.x;
    }

    [Fact]
    public void SmartText_WrapsMixedTextWithinWidthKeepingTags()
    {
        UiTree.App();
        // The sample mixes spaced words with CJK runs that have no spaces, plus one color tag
        // pair. This exercises breaks both at spaces and inside the unspaced runs.
        string text = "Defend the castle 守護城堡直到黎明 and <color=#ff0000>collect</color> every soul 收集靈魂";
        SmartTextMesh s = Smart(text, 12);
        string[] lines = Lines(s);
        Assert.True(lines.Length >= 4);
        // The 0.01 tolerance absorbs float rounding in the renderer bounds, so a line exactly at
        // the 12-unit limit still passes.
        Assert.All(lines, l => Assert.True(Width(l) <= 12.01f, l));
        Assert.Contains("<color=#ff0000>", s.TheMesh.text);
        Assert.Contains("</color>", s.TheMesh.text);
        // With spaces removed on both sides, the joined lines must equal the input. Wrapping may
        // only insert breaks or drop spaces, never lose or reorder characters.
        Assert.Equal(text.Replace(" ", ""), string.Concat(lines).Replace(" ", ""));
        Assert.False(s.NeedsLayout);

        // A text that begins with a line break (run aside, so a hang fails the test).
        s = Smart(string.Empty, 50);
        s.UnwrappedText = "\n<b>bold</b> text";
        // TestShowResult runs on a background thread so that a layout loop that never ends cannot
        // keep the process alive after the test fails.
        System.Threading.Thread layout = new System.Threading.Thread(s.TestShowResult) { IsBackground = true };
        layout.Start();
        // Join returns false after 5000 ms if the layout has not returned, which turns a hang into
        // a failed assertion.
        Assert.True(layout.Join(5000), "layout never ends");
        // The leading break must end up after the opening b tag, so the tag starts the text and
        // the bold run begins on the second line.
        Assert.Equal("<b>\nbold</b> text", s.TheMesh.text);
    }

    [Fact]
    public void SmartText_HeightLimitDropsTheRest()
    {
        UiTree.App();
        // Width 6 with a height limit of 2.7 must keep exactly two lines. The words start from the
        // front, so the first word stays and the last is cut.
        SmartTextMesh s = Smart("one two three four five six seven eight nine ten eleven twelve", 6, 2.7f);
        // Lines that are empty or only spaces are skipped, so a trailing break does not count as a
        // kept line.
        Assert.Equal(2, Lines(s).Count(l => l.Trim().Length > 0));
        Assert.StartsWith("one", s.TheMesh.text);
        Assert.DoesNotContain("twelve", s.TheMesh.text);

        // Tags in the dropped text close at the end of what is kept.
        s = Smart("one two three four five six seven eight nine ten eleven <b>twelve</b>", 6, 2.7f);
        Assert.StartsWith("one", s.TheMesh.text);
        // Here the cut text held a b tag pair. The kept text must end with that pair opened and
        // closed empty, so tags stay balanced.
        Assert.EndsWith("<b></b>", s.TheMesh.text);
    }

    [Fact]
    public void SmartText_NoWrapTrimsFromTheFrontAndMarkersBreak()
    {
        UiTree.App();
        // With wrapping off, 26 letters at width 6 keep only the last nine. The text is cut from
        // the front so its end stays visible.
        SmartTextMesh s = Smart("abcdefghijklmnopqrstuvwxyz", 6, 0, false);
        Assert.Equal("rstuvwxyz", s.TheMesh.text);
        // The [L] marker forces a break even though width 50 would fit both words on one line.
        Assert.Equal(2, Lines(Smart("first[L]second", 50)).Length);
    }

    // ---- Localised label

    [Fact]
    public void TextDBStr_FillsTextAndRefreshesOutlineAndShadow()
    {
        // The string table must be loaded before the labels activate, since DBStrID 2104 is looked
        // up when they start.
        UiTree.AppWithResources();
        GameDataDB.Load();
        GameObject go = UiTree.Root("Label");
        TextMesh text = go.AddComponent<TextMesh>();
        DalvitixOutlineText outline = go.AddComponent<DalvitixOutlineText>();
        DalvitixShadowText shadow = go.AddComponent<DalvitixShadowText>();
        // The root label carries outline and shadow components, so the filled string must also
        // reach their copies, not only the main TextMesh.
        go.AddComponent<DalvitixTextDBStr>().DBStrID = 2104;
        GameObject keep = UiTree.Node(go, "Keep");
        keep.AddComponent<TextMesh>().text = "as is";
        // This child's DBStrID is never set, so it keeps the text it was given.
        keep.AddComponent<DalvitixTextDBStr>();
        // A TextMeshPro child with the same ID checks that the lookup also fills TextMeshPro
        // labels, not only TextMesh.
        TMPro.TextMeshPro pro = UiTree.Add<TMPro.TextMeshPro>(go, "Pro");
        pro.gameObject.AddComponent<DalvitixTextDBStr>().DBStrID = 2104;
        go.SetActive(true);
        // One step is enough: all three filled labels and the outline and shadow copies must read
        // the string after a single Engine.Step.
        Engine.Step();
        Assert.Equal("Replay", text.text);
        Assert.All(outline.m_Copies, c => Assert.Equal("Replay", c.text));
        Assert.Equal("Replay", shadow.m_Copies[0].text);
        Assert.Equal("as is", keep.GetComponent<TextMesh>().text);
        Assert.Equal("Replay", pro.text);
    }

    // ---- Head picture

    [Fact]
    public void HeadPicture_EmptyIdShowsDefaultLoggedOutKeepsIt()
    {
        UiTree.App();
        UserHeadPicture p = UiTree.Screen<UserHeadPicture>("Head");
        p.gameObject.SetActive(true);
        // A null id must show the default picture and hide the user picture at once, without
        // waiting any frames.
        p.SetFacebookID(Dalvitix2DUtility.GetRealOpenID(null));
        Assert.True(p.m_DefaultPicture.gameObject.activeSelf);
        Assert.False(p.m_UserPicture.gameObject.activeSelf);
        // No login call is made in this test. So after 60 steps with a real id, the default
        // picture must still be shown.
        p.SetFacebookID(Dalvitix2DUtility.GetRealOpenID("2_100200"));
        Engine.Run(60);
        Assert.True(p.m_DefaultPicture.gameObject.activeSelf);
        Assert.False(p.m_UserPicture.gameObject.activeSelf);
    }

    [Fact]
    public void HeadPicture_LoggedInRequestsThePictureOfTheIdThenShowsIt()
    {
        UiTree.App();
        // The login happens before the slot is built, so SetFacebookID sees a logged-in state.
        FB.TestLogIn("100100");
        UserHeadPicture p = UiTree.Screen<UserHeadPicture>("Head");
        p.gameObject.SetActive(true);
        p.SetFacebookID(Dalvitix2DUtility.GetRealOpenID("2_100200"));
        Assert.True(p.m_DefaultPicture.gameObject.activeSelf);
        // Right after SetFacebookID the default picture still shows and CheckIfCanSetPicture is
        // scheduled. The picture is only swapped in by that repeated check.
        Assert.True(p.IsInvoking("CheckIfCanSetPicture"));

        Engine.Run(60);
        // The loaded texture is named after the id without its leading "2_" part. Once it is
        // shown, the repeated check must have stopped.
        Assert.Equal("100200", p.m_UserPicture.texture.name);
        Assert.True(p.m_UserPicture.gameObject.activeSelf);
        Assert.False(p.m_DefaultPicture.gameObject.activeSelf);
        Assert.False(p.IsInvoking("CheckIfCanSetPicture"));
    }

    // ---- Item mall slots and lists

    static S_ItemMall_Tmp Mall(int guid, int price = 100, int count = 10)
    {
        // Only GUID, name, price and count are set. Each test sets the other template fields it
        // needs before SetData.
        S_ItemMall_Tmp m = new S_ItemMall_Tmp();
        m.GUID = guid;
        m.Name_CH = "Item" + guid;
        m.Price = price;
        m.Count = count;
        return m;
    }

    static GameObject SlotTree(params string[] texts)
    {
        GameObject root = UiTree.Root("Slot");
        // All mall slots share the name, money and percent texts. Each slot type passes its own
        // extra text paths, and every path is placed under ButtonGraphic.
        foreach (string p in new[] { "NameText", "MoneyBGSprite/MoneyIcon/MoneyText", "PercentContent/PercentText" }.Concat(texts))
            UiTree.Add<TextMesh>(root, "ButtonGraphic/" + p);
        // The disable sprite and the flare node are read by Init, so they must exist even when a
        // test never asserts on them.
        UiTree.Add<tk2dSlicedSprite>(root, "ButtonGraphic/BaseSprite_Disable");
        UiTree.Node(root, "ButtonGraphic/FlareEffect");
        return root;
    }

    static T Slot<T>(GameObject tree) where T : cUI_ItemMallBaseSlot
    {
        // Init runs on the still-inactive tree so the slot can find its children by path before
        // activation.
        T slot = tree.AddComponent<T>();
        slot.Init(tree);
        tree.SetActive(true);
        return slot;
    }

    static cUI_ItemMallGoodsSlot GoodsSlot()
    {
        GameObject tree = SlotTree("NeedText", "LimitContent/LimitTimeContent/LimitTimeText", "LimitContent/LimitTimeContent/RemainTimeText",
            "LimitContent/LimitBuyText", "LimitContent/LimitBuyCount", "HaveContent/HaveCountText", "HaveContent/MaxContent/MaxText");
        // SellCountText is a TextMeshPro under IconSprite, unlike the TextMesh children that
        // SlotTree adds.
        UiTree.Add<TMPro.TextMeshPro>(tree, "ButtonGraphic/IconSprite/SellCountText");
        UiTree.Add<tk2dSlicedSprite>(tree, "ButtonGraphic/HaveContent/MaxContent");
        return Slot<cUI_ItemMallGoodsSlot>(tree);
    }

    [Fact]
    public void ItemMall_GoodsSlotShowsLimitsAndLevel()
    {
        Project2App app = UiTree.App();
        // The role already owns 5 of item 14001. With MaxHeap 5 this makes the item full, which
        // drives the disable sprite and the max marker below.
        app.roleSystem.GetRoleData().itemData[14001] = new S_ItemData { count = 5 };
        cUI_ItemMallGoodsSlot slot = GoodsSlot();
        S_ItemMall_Tmp item = Mall(14001, 250, 3);
        item.MaxBuyCount = 5;
        item.MaxHeap = 5;
        item.RequireLV = 4;
        item.BeginTime = "2030/1/5";
        item.EndTime = "2030/2/5";
        slot.SetData(item, 2);
        Assert.Equal("Item14001", slot.m_NameText.text);
        Assert.Equal("250", slot.m_NormalMoneyText.text);
        Assert.False(slot.m_SellCountText.gameObject.activeSelf);
        // The base disable sprite shows because the owned count has reached MaxHeap.
        Assert.True(slot.m_BaseSprite_Disable.gameObject.activeSelf);
        Assert.False(slot.m_NeedText.gameObject.activeSelf);
        // The limit text is the begin time, a tilde, a line break, and the end time, each string
        // exactly as given.
        Assert.Equal("2030/1/5~\n2030/2/5", slot.m_LimitTimeText.text);
        Assert.True(slot.m_LimitBuyCount.gameObject.activeSelf);
        // When the buy counter is shown (MaxBuyCount 5), the limit text is raised to y 25 to make
        // room for it.
        Assert.Equal(25, slot.m_LimitBuyText.transform.localPosition.y);
        Assert.True(slot.m_MaxContent.gameObject.activeSelf);
        // The have text is string 1423 followed by the owned count, 5.
        Assert.Equal(GameDataDB.StrID(1423) + "5", slot.m_HaveCountText.text);

        // The slot reused for an item bought once at most: no counter.
        item.MaxBuyCount = 1;
        // SetData on the same slot must reset what the previous call changed, not only set what is
        // new.
        slot.SetData(item, 0);
        Assert.False(slot.m_LimitBuyCount.gameObject.activeSelf);
        // With MaxBuyCount 1 the counter hides and the limit text drops back to y 0.
        Assert.Equal(0, slot.m_LimitBuyText.transform.localPosition.y);
    }

    [Fact]
    public void ItemMall_GoodsSlotCapacityUpgradeReadsPlusAndMaximum()
    {
        Project2App app = UiTree.App();
        // The worker maximum is set to 3 before SetData, since a capacity item shows the current
        // maximum instead of an owned count.
        app.roleSystem.GetRoleData().resourceMax[ENUM_ResourceMaxType.ENUM_ResourceMax_Worker] = 3;
        cUI_ItemMallGoodsSlot slot = GoodsSlot();
        S_ItemMall_Tmp item = Mall(13001, 50, 1);
        item.ServiceType = ENUM_ItemMallServiceType.ENUM_IMService_AddMax_Worker;
        slot.SetData(item, 0);
        // The template count of 1 reads as "+1" on the sell count text.
        Assert.Equal("+1", slot.m_SellCountText.text);
        Assert.True(slot.m_SellCountText.gameObject.activeSelf && slot.m_HaveCountText.gameObject.activeSelf);
        Assert.False(slot.m_BaseSprite_Disable.gameObject.activeSelf || slot.m_LimitTimeContent.activeSelf);
        // The have text shows the current worker maximum, 3, after string 1423.
        Assert.Equal(GameDataDB.StrID(1423) + "3", slot.m_HaveCountText.text);
        // SetEmpty deactivates the whole slot object, not just its contents.
        slot.SetEmpty();
        Assert.False(slot.gameObject.activeSelf);
    }

    static cUI_ItemMallIAPSlot IAPSlot()
    {
        GameObject tree = SlotTree("LimitContent/LimitTimeContent/LimitTimeText", "LimitContent/LimitTimeContent/RemainTimeText",
            "LimitContent/LimitBuyText", "LimitContent/LimitBuyCount", "MoneyBGSprite/MoneyIcon/PriceTextMesh", "MoneyBGSprite/MoneyIcon/PrediscountedPriceTextMesh");
        // The IAP slot also looks up a TimeLimited label and two price texts that carry outline
        // components, so all of these are added here.
        UiTree.Add<TMPro.TextMeshPro>(tree, "ButtonGraphic/TimeLimited/BG/Limited");
        UiTree.Add<DalvitixOutlineText>(tree, "ButtonGraphic/MoneyBGSprite/MoneyIcon/PriceTextMesh");
        UiTree.Add<DalvitixOutlineText>(tree, "ButtonGraphic/MoneyBGSprite/MoneyIcon/PrediscountedPriceTextMesh");
        return Slot<cUI_ItemMallIAPSlot>(tree);
    }

    static void Store(params Unibill.PurchasableItem[] items)
    {
        // The store is initialised with the given products before the mall opens; each call
        // replaces the products that earlier calls set.
        GUIItemMall mall = UiTree.Screen<GUIItemMall>("ItemMall");
        Unibill.Unibiller.Initialise(items);
        mall.Open();
    }

    [Fact]
    public void ItemMall_IAPSlotShowsStorePriceAndDiscount()
    {
        UiTree.App();
        // The store product costs 4.00 with the currency "$". No localized price string is given
        // here.
        Store(new Unibill.PurchasableItem("gems_100", "gems_100", 4.00m, "$"));
        cUI_ItemMallIAPSlot slot = IAPSlot();
        S_ItemMall_Tmp item = Mall(12100);
        item.GooglePlayID = "gems_100";
        item.Discount = 80;
        slot.SetData(item, 0);
        // The shown price is the currency, a space, and the amount with no decimals.
        Assert.Equal("$ 4", slot.PriceTextMesh.text);
        Assert.False(slot.m_NormalMoneyText.gameObject.activeSelf);
        Assert.True(slot.m_PercentContent.activeSelf && slot.m_FlareEffect.activeSelf);
        // With Discount 80, the percent text is 100 - 80 = 20, and the struck price is 4 / 0.8 =
        // 5. The text "$ 5" is built the same way as the shown price.
        Assert.Equal("20%", slot.m_PercentText.text);
        Assert.Equal("$ 5", slot.PrediscountedPriceTextMesh.text);
        Assert.False(slot.m_TimeLimitedContent.activeSelf);

        // A store price with more than digits after the point shows as the store gives it.
        Store(new Unibill.PurchasableItem("gems_100", "gems_100", 4.00m, "EUR") { localizedPriceString = "4.00 €" });
        item.Discount = 100;
        slot.SetData(item, 0);
        // Discount 100 means no discount. The test checks only the shown price.
        Assert.Equal("4.00 €", slot.PriceTextMesh.text);
    }

    [Fact]
    public void ItemMall_IAPSlotStarterPackCountsDownAndUnknownPriceHides()
    {
        Project2App app = UiTree.AppWithResources();
        GameDataDB.Load();
        Store();
        // Created one hour ago, so the starter pack countdown is running.
        app.roleSystem.GetRoleData().baseRoleData.createTime = app.ServerTimeNow.AddHours(-1);
        cUI_ItemMallIAPSlot slot = IAPSlot();
        // The limit text is moved away from y 0 before SetData. This lets the later check see
        // which position SetData leaves on the remain text.
        slot.m_LimitTimeText.transform.localPosition = new Vector3(0, 20, 0);
        S_ItemMall_Tmp item = Mall(Dalvitix2DUtility.NewbiePackGUID);
        item.MaxBuyCount = 1;
        slot.SetData(item, 0);
        Assert.True(slot.m_TimeLimitedContent.activeSelf && slot.m_LimitBuyCount.gameObject.activeSelf);
        // One hour after creation, the remaining time starts at 22:59, so the window is 24 hours
        // from creation. It is inserted into format string 1406.
        Assert.StartsWith(string.Format(GameDataDB.StrID(1406), "22:59:"), slot.m_RemainTimeText.text);
        Assert.True(slot.m_DoUpdate);
        Assert.False(slot.UpdateRemainTime());
        // Store() was given no products, so the price is unknown and its text is hidden.
        Assert.False(slot.PriceTextMesh.gameObject.activeSelf);
        // Created two days ago, past the 24-hour window, so the time-limited content hides after
        // SetData.
        app.roleSystem.GetRoleData().baseRoleData.createTime = app.ServerTimeNow.AddDays(-2);
        slot.SetData(item, 0);
        Assert.False(slot.m_TimeLimitedContent.activeSelf);

        // Reused for an item with a date window: the dates show, the countdown back in its place.
        item.BeginTime = "2030-01-05 00:00:00";
        item.EndTime = "2030-02-05 00:00:00";
        slot.SetData(item, 0);
        // With a date window set, the limit text must be visible through all its parents, not just
        // active itself.
        Assert.True(slot.m_LimitTimeText.gameObject.activeInHierarchy);
        Assert.Equal(0, slot.m_RemainTimeText.transform.localPosition.y);
    }

    [Fact]
    public void ItemMall_ProtectSlotGreysOutDuringCooldown()
    {
        Project2App app = UiTree.App();
        GameObject tree = SlotTree("CoolDownContent/CoolDownTitleText", "CoolDownContent/CoolDownTimeText");
        cUI_ItemMallProtectSlot slot = Slot<cUI_ItemMallProtectSlot>(tree);
        // The protect cooldown ends 2 hours and 30 seconds from now. This makes the slot disabled
        // and the countdown start with "02:00:".
        app.roleSystem.m_PlayerRoleData.baseRoleData.protectCD = app.ServerTimeNow.AddHours(2).AddSeconds(30);
        slot.SetData(Mall(11001, 100, 1));
        Assert.True(slot.m_BaseSprite_Disable.gameObject.activeSelf);
        Assert.StartsWith("02:00:", slot.m_CoolDownTimeText.text);
        // With the cooldown ended an hour ago, the slot is enabled again. The time text shows
        // "10:00:00" for the second item instead of a countdown.
        app.roleSystem.m_PlayerRoleData.baseRoleData.protectCD = app.ServerTimeNow.AddHours(-1);
        slot.SetData(Mall(11002, 100, 2));
        Assert.False(slot.m_BaseSprite_Disable.gameObject.activeSelf);
        Assert.Equal("10:00:00", slot.m_CoolDownTimeText.text);
    }

    // A scroll area with its content container and one row template, as the list prefabs hold.
    static (tk2dUIScrollableArea area, GameObject template) ListTree(tk2dUIScrollableArea.Axes axis, float visible)
    {
        // The area's content container and its single row template are child nodes. The list
        // clones the template into rows under the content.
        GameObject root = UiTree.Root("List");
        tk2dUIScrollableArea area = root.AddComponent<tk2dUIScrollableArea>();
        area.scrollAxes = axis;
        area.VisibleAreaLength = visible;
        area.contentContainer = UiTree.Node(root, "Content");
        BoxCollider box = root.AddComponent<BoxCollider>();
        // For visible 250, the collider is 260 high and centred at y -120, so it spans y -250 to
        // +10. This covers rows laid out downward from 0 across the visible length.
        box.size = new Vector3(1000, visible + 10, 10);
        box.center = new Vector3(0, 5 - visible / 2, 0);
        return (area, UiTree.Node(area.contentContainer, "Row"));
    }

    static SpecialItemDynamicListController SpecialList(Project2App app)
    {
        // The table is tab-separated with a header row. Two points have Show 1, one has Show 0,
        // and five chips follow with price 10 and MaxHeap 99.
        string rows = "GUID\tName_CH\tPrice\tMaxHeap\tShow\n13990\tRed point\t1\t-1\t1\n13991\tBlue point\t1\t-1\t1\n13992\tHidden\t1\t-1\t0\n";
        for (int i = 0; i < 5; i++)
            rows += (14000 + i) + "\tChip" + i + "\t10\t99\t1\n";
        GameDataDB.ItemMallDB.Load(rows);
        // The role owns 25 of chips 0 to 3 but none of chip 4. Together with the two shown points
        // this gives the six display entries the test expects.
        for (int i = 0; i < 4; i++)
            app.roleSystem.GetRoleData().itemData[14000 + i] = new S_ItemData { count = 25 };
        var (area, row) = ListTree(tk2dUIScrollableArea.Axes.XAxis, 250);
        cUI_ItemMallSpecialItemSlot slot = row.AddComponent<cUI_ItemMallSpecialItemSlot>();
        UiTree.Fill(slot);
        UiTree.Everywhere(slot.m_ItemButton);
        GUIItemMall mall = UiTree.Screen<GUIItemMall>("ItemMall");
        mall.Open();
        SpecialItemDynamicListController list = new SpecialItemDynamicListController();
        list.m_ScrollableArea = area;
        list.m_ItemPrefab = row;
        list.m_Arrow_L = UiTree.Add<tk2dSprite>(area.gameObject, "ArrowL");
        list.m_Arrow_R = UiTree.Add<tk2dSprite>(area.gameObject, "ArrowR");
        // OnScroll is hooked before activation so that later changes to the area's Value redraw
        // the rows without a direct call.
        area.OnScroll += list.OnScroll;
        area.gameObject.SetActive(true);
        // The calls must run in this order: display data first, then the row objects built from
        // it, then their contents filled.
        list.InitDisplayData();
        list.CreateListGraphics();
        list.UpdateListGraphics();
        return list;
    }

    [Fact]
    public void ItemMall_SpecialListSelectionSurvivesScroll()
    {
        Project2App app = UiTree.App();
        SpecialItemDynamicListController list = SpecialList(app);
        Assert.Equal(6, list.GetDisplayDataCount());
        // Six entries at 100 each make a content length of 600 along the X axis.
        Assert.Equal(600, list.m_ScrollableArea.ContentLength);
        var rows = UiTree.Rows<cUI_ItemMallSpecialItemSlot>(list.m_ScrollableArea);
        // Only four row objects exist for the six entries. Scrolling reuses them rather than
        // creating more.
        Assert.Equal(4, rows.Count);
        Assert.Equal("Blue point", rows[1].m_NameText.text);
        // Row 2 is the first chip. Its change amount reads "2" with 25 owned.
        Assert.Equal("2", rows[2].m_CitizenchipChangeAmountText.text);
        Assert.False(list.m_Arrow_L.gameObject.activeSelf);
        Assert.True(list.m_Arrow_R.gameObject.activeSelf);
        // Clicking selects by GUID. The selected GUID, not a row index, is what survives later
        // scrolling.
        rows[1].m_ItemButton.SimulateClick();
        Assert.Equal(13991, list.m_NowClickGUID);
        Assert.True(rows[1].m_SelectContent.activeSelf);
        list.m_ScrollableArea.Value = 1;
        list.UpdateListGraphics();
        rows = UiTree.Rows<cUI_ItemMallSpecialItemSlot>(list.m_ScrollableArea);
        // At the far end no reused row holds GUID 13991, so no row shows as selected.
        Assert.All(rows, r => Assert.False(r.m_SelectContent.activeSelf));
        Assert.Equal("Chip3", rows.Last().m_NameText.text);
        Assert.False(list.m_Arrow_R.gameObject.activeSelf);
        // Setting Value alone redraws through the OnScroll hook; no UpdateListGraphics call is
        // needed.
        list.m_ScrollableArea.Value = 0;
        cUI_ItemMallSpecialItemSlot again = UiTree.Rows<cUI_ItemMallSpecialItemSlot>(list.m_ScrollableArea)[1];
        Assert.Equal(13991, again.m_GUID);
        // The row that again shows GUID 13991 must show as selected, because selection follows the
        // stored GUID.
        Assert.True(again.m_SelectContent.activeSelf);
        // A point is selected, so the chip change count is 0. Selecting index 2, the first chip,
        // gives 2.
        Assert.Equal(0, list.GetCitizenChipChangeCount());
        list.SetClickIndex(2);
        Assert.Equal(2, list.GetCitizenChipChangeCount());
    }

    // ---- Event list

    static EventDynamicListController EventList(out List<int> clicks)
    {
        // A vertical area of 250 with 100-unit rows shows rows at y 0, -100 and -200 fully or in
        // part.
        var (area, row) = ListTree(tk2dUIScrollableArea.Axes.YAxis, 250);
        cUI_EventListSlot slot = row.AddComponent<cUI_EventListSlot>();
        UiTree.Fill(slot);
        UiTree.Node(row, "Background");
        UiTree.Everywhere(slot.m_ItemButton);
        EventDynamicListController list = new EventDynamicListController();
        list.m_ScrollableArea = area;
        list.m_ItemPrefab = row;
        list.m_ArrowTop = UiTree.Add<tk2dSprite>(area.gameObject, "ArrowTop");
        list.m_ArrowBottom = UiTree.Add<tk2dSprite>(area.gameObject, "ArrowBottom");
        List<int> got = new List<int>();
        // The callback records each value it receives, so the test can check what a click passes
        // back.
        list.m_CallBackFunc = id => got.Add(id);
        clicks = got;
        area.OnScroll += list.OnScroll;
        area.gameObject.SetActive(true);
        List<EventSlotData> data = new List<EventSlotData>();
        for (int i = 0; i < 5; i++)
            data.Add(new EventSlotData { m_TmpID = 500 + i, m_Name = "Event" + i, m_IsNew = i == 0, m_EndTime = DateTime.Now.AddDays(1) });
        list.SetListToShow(data);
        list.CreateListGraphics();
        list.UpdateListGraphics();
        return list;
    }

    [Fact]
    public void EventList_ClickCallsBackAndSeenEventsAreSaved()
    {
        Project2App app = UiTree.App();
        EventDynamicListController list = EventList(out List<int> clicks);
        var rows = UiTree.Rows<cUI_EventListSlot>(list.m_ScrollableArea);
        Assert.Equal(new[] { "Event0", "Event1", "Event2", "Event3" }, rows.Select(r => r.m_NameText.text));
        // Before any click, the first row is both selected and marked new.
        Assert.True(rows[0].m_SelectContent.activeSelf && rows[0].m_NewIcon.activeSelf);
        rows[1].m_ItemButton.SimulateClick();
        // The callback receives the row's list index, 1, not its template id 501.
        Assert.Equal(new[] { 1 }, clicks);
        Assert.Equal(1, list.m_NowClickID);
        Assert.All(rows, r => Assert.False(r.m_SelectContent.activeSelf));
        // CheckIfShowNew marks the events in view as seen and saves them. A fresh GameDataManager
        // reads the saved state back.
        list.CheckIfShowNew(list.m_ScrollableArea);
        GameDataManager saved = new GameDataManager();
        saved.LoadData();
        // Events 500 and 502, at y 0 and -200, lie within the 250 visible length, so they are
        // saved as seen. 503 and 504, at -300 and -400, are still new.
        Assert.False(saved.m_GameSystemData.CheckIfNewEvent(500));
        Assert.False(saved.m_GameSystemData.CheckIfNewEvent(502));
        Assert.True(saved.m_GameSystemData.CheckIfNewEvent(503));
        Assert.True(saved.m_GameSystemData.CheckIfNewEvent(504));
    }

    [Fact]
    public void EventList_ScrollRecyclesRowsAndArrowsFollow()
    {
        UiTree.App();
        EventDynamicListController list = EventList(out List<int> clicks);
        // Five rows at 100 each make a content length of 500.
        Assert.Equal(500, list.m_ScrollableArea.ContentLength);
        Assert.False(list.m_ArrowTop.gameObject.activeSelf);
        Assert.True(list.m_ArrowBottom.gameObject.activeSelf);
        list.m_ScrollableArea.Value = 1;
        list.UpdateListGraphics();
        Assert.True(list.m_ArrowTop.gameObject.activeSelf);
        Assert.False(list.m_ArrowBottom.gameObject.activeSelf);
        cUI_EventListSlot last = UiTree.Rows<cUI_EventListSlot>(list.m_ScrollableArea).Last();
        Assert.Equal("Event4", last.m_NameText.text);
        // Event4 is the fifth row at 4 × -100 = -400.
        Assert.Equal(-400, last.transform.localPosition.y);
        last.m_ItemButton.SimulateClick();
        Assert.Equal(new[] { 4 }, clicks);
        // Showing an empty list clears the click state to -1.
        list.SetListToShow(new List<EventSlotData>());
        Assert.Equal(-1, list.m_NowClickID);
    }

    // ---- Achievement slot

    static cUI_AchievementListMenuSlot Achievement()
    {
        cUI_AchievementListMenuSlot slot = UiTree.Screen<cUI_AchievementListMenuSlot>("Achievement");
        slot.m_DetailText.MaxWidth = 0;
        UiTree.Add<tk2dSprite>(slot.m_Button.gameObject, "ButtonGraphic");
        slot.gameObject.SetActive(true);
        return slot;
    }

    static AchievementShowData Data(int guid, ENUM_Achievement_State state, int progress, int finish)
    {
        // The note's {0} is filled with FinishCond, so a condition of 100 reads "Reach level 100".
        AchievementShowData d = new AchievementShowData { GUID = guid, Name = "Hero", Note = "Reach level {0}", IconName = "Icon_Ach", State = state, Progress = progress, FinishCond = finish, ShowProgressBar = true };
        // One gift of 1500 diamonds, shown with a thousands separator.
        d.GiftData.Gifts.Add(new S_GiftData { Type = ENUM_GiftType.ENUM_GiftType_Diamond, ID = 0, Count = 1500 });
        return d;
    }

    [Fact]
    public void Achievement_ShowsProgressStateAndGift()
    {
        UiTree.App();
        cUI_AchievementListMenuSlot slot = Achievement();
        // Progress 120 exceeds the goal of 100. The bar clamps to 1, and the text shows 100/100,
        // not 120/100.
        slot.SetData(Data((int)ENUM_Achievement_ID.PlayerLv, ENUM_Achievement_State.Achieved, 120, 100));
        // One step lets the detail SmartTextMesh lay out before its mesh text is read.
        Engine.Step();
        Assert.Equal("Reach level 100", slot.m_DetailText.TheMesh.text);
        Assert.Equal(1f, slot.m_ProgressBar.Value);
        Assert.Equal("100/100", slot.m_ProgressText.text);
        Assert.True(slot.m_Button.enabled && slot.m_StatusIcon.gameObject.activeSelf);
        Assert.Equal("Button_03_3y", slot.m_Button.transform.Find("ButtonGraphic").GetComponent<tk2dSprite>().spriteName);
        Assert.Equal("Icon_CanGet", slot.m_Icon.spriteName);
        Assert.Equal("1,500", slot.m_GiftValue.text);
        Assert.Equal("Icon_Gift_Diamond", slot.m_GiftIcon.spriteName);
        Assert.False(slot.m_StarIcon.gameObject.activeSelf);
    }

    [Fact]
    public void Achievement_InProgressIsLockedOrGoToAndCitizenGiftHasStar()
    {
        UiTree.App();
        GameDataDB.CitizenDB.Load("GUID\tResID\tStarLV\n1002\tCitizen_Archer\t4");
        cUI_AchievementListMenuSlot slot = Achievement();
        AchievementShowData d = Data(7, ENUM_Achievement_State.InProgress, 3, 10);
        d.GiftData.Gifts[0] = new S_GiftData { Type = ENUM_GiftType.ENUM_GiftType_Citizen, Count = 1 };
        d.GiftData.CitizenGUID = 1002;
        slot.SetData(d);
        // For GUID 7 in progress, the button is disabled and shows the lock icon. The bar reads 3
        // / 10 = 0.3.
        Assert.False(slot.m_Button.enabled);
        Assert.Equal("Icon_Lock", slot.m_Icon.spriteName);
        Assert.Equal(0.3f, slot.m_ProgressBar.Value, 3);
        // A citizen gift takes its icon from the citizen's ResID and its star sprite from StarLV
        // 4, both loaded into CitizenDB above.
        Assert.Equal("Citizen_Archer", slot.m_GiftIcon.spriteName);
        Assert.Equal("Icon_Star4", slot.m_StarIcon.spriteName);
        // For GUID 14 with the same in-progress state, the button is enabled with its text and the
        // icon is hidden.
        slot.SetData(Data(14, ENUM_Achievement_State.InProgress, 3, 10));
        Assert.True(slot.m_Button.enabled && slot.m_ButtonText.gameObject.activeSelf);
        Assert.False(slot.m_Icon.gameObject.activeSelf);
    }

    // ---- Ball slot arrows

    [Fact]
    public void BallSlot_ArrowsBounceAndStop()
    {
        UiTree.App();
        GameObject root = UiTree.Root("Ball");
        tk2dUIItem item = root.AddComponent<tk2dUIItem>();
        // The main sprite's collider size, 80 by 80 by 1, is read by Init into m_MainSprtieSize.
        UiTree.Add<tk2dSprite>(root, "ButtonGraphic/AnimContent/MainSprite").gameObject.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
        string[] arrows = { "UpArrowSprite", "DownArrowSprite", "LeftArrowSprite", "RightArrowSprite" };
        foreach (string a in arrows)
            UiTree.Add<tk2dSprite>(root, "ArrowContent/" + a);
        // Only the up arrow starts away from zero, at y 60. The other arrows start at the origin.
        root.transform.Find("ArrowContent/UpArrowSprite").localPosition = new Vector3(0, 60, 0);
        root.SetActive(true);
        cUI_BallBaseSlot ball = new cUI_BallBaseSlot();
        ball.Init(item);
        Assert.Equal(new Vector3(80, 80, 1), ball.m_MainSprtieSize);
        ball.SetArrowContentVisible(true);
        // The up arrow moves 60 → 50 after 9 steps and 50 → 40 after 18. It is back at 60 after 36
        // steps, while the right arrow reaches x -20 at step 18.
        Engine.Run(9);
        Assert.Equal(50, ball.m_UpArrowSprite.transform.localPosition.y, 0);
        Engine.Run(9);
        Assert.Equal(40, ball.m_UpArrowSprite.transform.localPosition.y, 0);
        Assert.Equal(-20, ball.m_RightArrowSprite.transform.localPosition.x, 0);
        Engine.Run(18);
        Assert.Equal(60, ball.m_UpArrowSprite.transform.localPosition.y, 0);
        // Hiding the arrows must turn off their content within 10 steps and return the up arrow
        // exactly to where it started.
        ball.SetArrowContentVisible(false);
        Engine.Run(10);
        Assert.False(ball.m_ArrowContent.activeSelf);
        Assert.Equal(new Vector3(0, 60, 0), ball.m_UpArrowSprite.transform.localPosition);
    }

    // ---- Barrack mercenary slot

    static cUI_BarrackMercenarySlot Barrack()
    {
        cUI_BarrackMercenarySlot slot = UiTree.Screen<cUI_BarrackMercenarySlot>("Mercenary");
        foreach (string a in new[] { "Hp", "Atk", "Def" })
        {
            UiTree.Add<TextMesh>(slot.gameObject, "CitizenSimpleMsg/AttributeIconContent/" + a + "/ValueText");
            UiTree.Add<tk2dSprite>(slot.gameObject, "CitizenSimpleMsg/AttributeIconContent/" + a + "/QuilitySprite");
        }
        // The popup object is cleared first so that SetData, not the screen setup, must supply it.
        slot.m_CitizenSimpleMsgObj = null;
        UiTree.Everywhere(slot.m_ItemButton);
        slot.gameObject.SetActive(true);
        // Citizen 1003 has StarLV 2. This produces the Frame1_Star2 frame checked below.
        GameDataDB.CitizenDB.Load("GUID\tResID\tStarLV\n1003\tCitizen_Mage\t2");
        return slot;
    }

    [Fact]
    public void Barrack_SlotTypesAndStatsPopup()
    {
        UiTree.App();
        GUIBarrack barrack = UiTree.Screen<GUIBarrack>("Barrack");
        barrack.Open();
        cUI_BarrackMercenarySlot slot = Barrack();
        // A locked slot shows its lock text, disables the button, halves the frame alpha and
        // resets the role id to -1.
        slot.SetSlotType(ENUM_BARRACK_MERCENARY_SLOT_TYPE.LOCK);
        Assert.True(slot.m_LockText.gameObject.activeSelf);
        Assert.False(slot.m_ItemButton.enabled);
        Assert.Equal(0.5f, slot.m_Frame.color.a);
        Assert.Equal(-1, slot.m_RoleDBID);
        slot.SetSlotType(ENUM_BARRACK_MERCENARY_SLOT_TYPE.ADD);
        Assert.True(slot.m_AddIcon.gameObject.activeSelf && slot.m_ItemButton.enabled);
        Assert.Equal(1f, slot.m_Frame.color.a);
        slot.SetSlotType(ENUM_BARRACK_MERCENARY_SLOT_TYPE.HIRED);
        // The stats in this record reach the popup: max HP fills the Hp text, and attack quality 1
        // picks the Icon_Quility1 sprite.
        slot.SetData(new S_MercenaryIn { tmpID = 1003, fromRoleDBID = 88, normalLV = 7, maxHP = 900, attack = 120, defense = 60, quility_MaxHP = 3, quility_Attack = 1, quility_Defense = 2 }, false);
        Assert.True(slot.m_MainContent.activeSelf);
        Assert.Equal("Citizen_Mage", slot.m_IconSprite.spriteName);
        Assert.Equal("Frame1_Star2", slot.m_Frame.spriteName);
        // The role id is copied from fromRoleDBID.
        Assert.Equal(88, slot.m_RoleDBID);
        Assert.False(slot.m_CitizenSimpleMsgObj.activeSelf);
        UiTree.Click(2);
        Assert.True(slot.m_CitizenSimpleMsgObj.activeSelf);
        // While the popup is open, the barrack screen holds it as its one open popup.
        Assert.Same(slot.m_CitizenSimpleMsgObj, barrack.m_NowEnableCitizenSimpleMsgObj);
        Assert.Equal("900", slot.transform.Find("CitizenSimpleMsg/AttributeIconContent/Hp/ValueText").GetComponent<TextMesh>().text);
        Assert.Equal("Icon_Quility1", slot.transform.Find("CitizenSimpleMsg/AttributeIconContent/Atk/QuilitySprite").GetComponent<tk2dSprite>().spriteName);
        // With the button disabled, the next click closes the popup and the barrack drops its
        // reference.
        slot.m_ItemButton.enabled = false;
        UiTree.Click(2);
        Assert.False(slot.m_CitizenSimpleMsgObj.activeSelf);
        Assert.Null(barrack.m_NowEnableCitizenSimpleMsgObj);
    }

    [Fact]
    public void Barrack_OwnBarrackOrUnknownCitizenShowsNoStats()
    {
        UiTree.App();
        cUI_BarrackMercenarySlot slot = Barrack();
        slot.SetData(new S_MercenaryIn { tmpID = 4242, fromRoleDBID = 5 }, false);
        // For an unknown template id, the role id becomes 0, not the given 5.
        Assert.Equal(0, slot.m_RoleDBID);
        // With the second argument true, even an enabled button opens no stats popup on click.
        slot.SetData(new S_MercenaryIn { tmpID = 1003, fromRoleDBID = 5 }, true);
        slot.m_ItemButton.enabled = true;
        slot.m_ItemButton.SimulateClick();
        Assert.False(slot.m_CitizenSimpleMsgObj.activeSelf);
    }

    // ---- Restart prompt

    [Fact]
    public void RestartPrompt_ClickLogsRestartMessage()
    {
        UiTree.App();
        new GameObject("Restart").AddComponent<M_Restart>();
        // This exact message must appear in the log only after the button is clicked and one more
        // step has run.
        const string done = "專案資源的ConnectSetting.xml設定檔已刷新,請重新啟動";
        Assert.DoesNotContain(done, UiTree.Log(Engine.Step));
        // The button is found by its exact label, so this string must match the one M_Restart
        // draws.
        Engine.ClickGUIButton("ConnectSetting.xml設定檔已重新建立,請點擊此按鈕來刷新專案資源後,重新啟動");
        Assert.Contains(done, UiTree.Log(Engine.Step));
    }
}
