using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The title scene (MainScene) and its popups as the host joins them, against the server stand-in: buttons are
// clicked (OnClick, as the host's `click`), inputs typed, the back key pressed.
public class PopupTests
{
    /// <summary>
    /// Returns null once a scene without a "UI Root" is loaded; a test uses that to see the title
    /// scene leave.
    /// </summary>
    static SceneMain Main { get { GameObject r = GameObject.Find("UI Root"); return r == null ? null : r.GetComponent<SceneMain>(); } }

    static GameObject Find(string name, Transform t = null)
    {
        // With no starting transform, searches each root in turn and returns the first match.
        if (t == null) return Engine.Roots.Select(r => Find(name, r.transform)).FirstOrDefault(g => g != null);
        // Only active objects match, so a hidden popup counts as gone.
        if (t.gameObject.activeInHierarchy && t.name == name + "(Clone)") return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
        {
            // Depth-first, returning the first match found.
            GameObject g = Find(name, t.GetChild(i));
            if (g != null) return g;
        }
        return null;
    }

    static string State(GameObject go)
    {
        foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
        {
            // Reads the public instance field of the first component that declares it.
            FieldInfo f = m.GetType().GetField("m_UI_SATATE");
            if (f != null) return f.GetValue(m).ToString();
        }
        // An empty string never equals READY_TOUCH, so Open keeps waiting on a popup without that
        // field.
        return "";
    }

    // Waits for the popup named `name` to open (READY_TOUCH).
    static GameObject Open(string name, float seconds = 10)
    {
        GameObject go = null;
        // The assignment inside the condition keeps the popup found on the passing check, so it
        // can be returned.
        Assert.True(TestGame.WaitUntil(() => (go = Find(name)) != null && State(go) == "READY_TOUCH", seconds), name + " did not open");
        return go;
    }

    /// <summary>
    /// With DontRequireReceiver, clicking a child that has no OnClick handler does nothing and
    /// raises no error.
    /// </summary>
    static void Click(GameObject popup, string child) { popup.transform.Find(child).gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
    /// <summary>
    /// Sets the input's value directly, without any typing events.
    /// </summary>
    static void Type(GameObject popup, string child, string text) { popup.transform.Find(child).GetComponent<UIInput>().value = text; }
    static string Text(GameObject popup, string child) { return popup.transform.Find(child).GetComponent<UILabel>().text; }
    static void Gone(string name) { Assert.True(TestGame.WaitUntil(() => Find(name) == null), name + " did not close"); }

    // OK on the open PopupOk, after checking its text.
    static void Ok(string text = null, string button = "Btn_Ok")
    {
        GameObject ok = Open("PopupOk");
        // The expected text may be in either the title or the body; both are joined and searched
        // together.
        if (text != null) Assert.Contains(text, Text(ok, "Title") + "|" + Text(ok, "Text"));
        Click(ok, button);
        Gone("PopupOk");
    }

    // A new process: the game's statics (G, STD) start over.
    static void Fresh()
    {
        // IsInitialized has a non-public setter, so it is reached through reflection.
        typeof(G).GetProperty("IsInitialized").GetSetMethod(true).Invoke(null, new object[] { false });
        typeof(STD).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // A fresh start of the app on a new device (new save folder).
    static void Boot(string scene)
    {
        Fresh();
        TestGame.Start(scene);
    }

    // The app closed and started again on the same device: the save folder is kept.
    static void Restart()
    {
        // The folder is read before Engine.Reset, then set back so the relaunch finds the same
        // saves.
        string dir = Application.persistentDataPath;
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        PlayerPrefs.Reload();
        Fresh();
        Engine.LoadScene("MainScene");
        // One 0.02 s tick starts the loaded scene.
        Engine.Tick(0.02f);
    }

    static void Ready(bool server = true)
    {
        if (server) TestServer.Start();
        Boot("MainScene");
        ToReady();
    }

    static void ToReady()
    {
        // The banner is closed first; then the exit popup's Yes leads on to the menu.
        Click(Open("PopupBigBanner"), "Btn_Close");
        Click(Open("PopupExit"), "Btn_Yes");
        // Ready means SceneMain accepts touches and no popup is left open.
        Assert.True(TestGame.WaitUntil(() => Main.m_UI_SATATE == SceneMain.UI_STATE.READY_TOUCH && Main.m_PopupParent.transform.childCount == 0));
    }

    /// <summary>
    /// Each menu handler has a button of the same name under "UI Root/Buttons".
    /// </summary>
    static void Show(string handler) { TestGame.Click("UI Root/Buttons/" + handler); }

    static string Output(Action run)
    {
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        // Console output is restored even if the action fails an assertion.
        try { run(); }
        finally { Console.SetOut(old); }
        return w.ToString();
    }

    static bool InCiScene() { return GameObject.Find("UI Root/SceneCi") != null; }

    // ---- issue 4: the title flow and SceneMain's handlers ----

    [Fact]
    public void TitleFlow_FromCiScene_BannerHiddenForToday_ThenReady()
    {
        TestServer.Start();
        Boot("CiScene");
        // Starting from CiScene takes longer before the banner opens, so the wait is longer.
        GameObject banner = Open("PopupBigBanner", 20);
        Assert.Null(Find("PopupEyeCatch"));
        Assert.Equal("Welcome", Text(banner, "Title"));
        // Waits until both the big banner and the first small banner have their poster textures
        // loaded.
        Assert.True(TestGame.WaitUntil(() => banner.transform.Find("Poster").GetComponent<UITexture>().mainTexture != null
            && GameObject.Find("UI Root/SmallBanner/Table/Item_1/poster") != null));
        Assert.NotNull(GameObject.Find("UI Root/SmallBanner/Table/Item_1/poster").GetComponent<UITexture>().mainTexture);
        // Ticking this toggle hides the banner for the rest of the day, stored as the date in
        // yyyyMMdd.
        Click(banner, "Toggle_OffView");
        // On this path No on the exit popup goes on to the menu.
        Click(Open("PopupExit"), "Btn_No");
        Assert.True(TestGame.WaitUntil(() => Main.m_UI_SATATE == SceneMain.UI_STATE.READY_TOUCH && Singleton<DataManager>.Instance.dailyData != null));
        Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), Net_ST.I.LOADTEXT("BIG_BANNER_OFFTIME", ""));

        // Next start the same day: the banner hides itself at once.
        Restart();
        Open("PopupExit");
        // On a relaunch the same day, only the exit popup appears.
        Assert.Null(Find("PopupBigBanner"));
        Show("Show_BigBanner_reset");
        // The reset handler empties the stored date, so the read returns the empty value rather
        // than the default.
        Assert.Equal("", Net_ST.I.LOADTEXT("BIG_BANNER_OFFTIME", "x"));
    }

    [Fact]
    public void Terms_Korean_RefuseGoesToCiScene_AgreeGoesOn()
    {
        TestServer.Start();
        // Setting the system language to Korean brings up the terms popup; it is cleared again in
        // finally for later tests.
        Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "Korean");
        try
        {
            Boot("MainScene");
            GameObject policy = Open("PopupPolicy");
            // OK stays hidden until both terms toggles are ticked.
            Assert.False(policy.transform.Find("Btn_Ok").gameObject.activeSelf);
            // Backing out of the terms shows a message and then returns to CiScene.
            Click(policy, "Btn_Back");
            Ok("약관 동의가 필요합니다");
            Assert.True(TestGame.WaitUntil(InCiScene));

            Boot("MainScene");
            policy = Open("PopupPolicy");
            Click(policy, "Toggle_Apply1");
            Click(policy, "Toggle_Apply2");
            // One frame lets OK become active before it is clicked.
            TestGame.Frames(1);
            Click(policy, "Btn_Ok");
            Open("PopupBigBanner");
            Assert.True(STD.I.MAINMENU_POLICY);
        }
        finally { Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null); }
    }

    [Fact]
    public void WeeklyReward_LaterSaturday_Gives100Stars()
    {
        TestServer.Start();
        Boot("MainScene");
        // A last-week mark of yesterday makes the weekly reward due.
        Net_ST.I.SAVETEXT("OFF_last_week", DateTime.Now.AddDays(-1).Ticks.ToString());
        Click(Open("PopupBigBanner"), "Btn_Close");
        Click(Open("PopupExit"), "Btn_Yes");
        Ok("100");
        // 150 is the 50 stars of a new device plus the 100 stars of the reward.
        Assert.Equal(150, Net_ST.I.INVEN_GEM);
        // The next mark is moved into the future, so the reward is not paid twice.
        Assert.True(long.Parse(Net_ST.I.LOADTEXT("OFF_last_week", "0")) > DateTime.Now.Ticks);
    }

    [Fact]
    public void Escape_QuitPopup_StayThenQuit()
    {
        Ready();
        // Escape opens the exit popup. No keeps the app running, and Yes asks to quit.
        Engine.PressKey(KeyCode.Escape);
        Click(Open("PopupExit"), "Btn_No");
        Gone("PopupExit");
        Assert.False(Engine.QuitRequested);
        Engine.PressKey(KeyCode.Escape);
        Click(Open("PopupExit"), "Btn_Yes");
        Assert.True(TestGame.WaitUntil(() => Engine.QuitRequested));
    }

    [Fact]
    public void ServerAlert_SlidesIn()
    {
        Ready();
        TestServer.Start().Alert("Server check at 3");
        Assert.True(TestGame.WaitUntil(() => Main.m_top_message.transform.Find("Label").GetComponent<UILabel>().text == "Server check at 3"));
        // The top message moves in by its TweenPosition.
        Assert.True(Main.m_top_message.GetComponent<TweenPosition>().enabled);
    }

    [Fact]
    public void ServerError_LoginFirst_ForcesCiScene()
    {
        Ready();
        TestServer.Start();   // forgets the accounts: the next request answers SERVER_MSG_LOGIN_FIRST
        Show("Show_SandMail");
        // Confirms the mail text popup, which sends a request to the restarted server.
        Click(Open("PopupText"), "Body/Btn_Ok");
        // The login-first answer shows a message and then forces CiScene.
        Ok("로그인 먼저 해야함");
        Assert.True(TestGame.WaitUntil(InCiScene));
    }

    [Fact]
    public void Ranking_AsksNickFirst_ThenShowsList()
    {
        Ready();
        Show("Show_Ranking");
        // Without a nickname, the ranking button first asks for one.
        GameObject text = Open("PopupText");
        Type(text, "Body/Input", "Alice");
        Click(text, "Body/Btn_Ok");
        // The confirmation shows the new nickname in brackets.
        Ok("[Alice]");
        Assert.Equal("Alice", STD.I.m_myNick);
        Show("Show_Ranking");
        GameObject ranking = Open("PopupRanking");
        Assert.True(TestGame.WaitUntil(() => ranking.transform.Find("ScrollView/Table/Item_0") != null));
        Assert.Equal("주간 랭킹", Text(ranking, "Title"));
        // Rows of the weekly ranking are numbered from 1.
        Assert.Equal("1", Text(ranking, "ScrollView/Table/Item_0/Label_순위"));
        Click(ranking, "Btn_Close");
        Gone("PopupRanking");
    }

    [Fact]
    public void SandMail_SentAndAnswered()
    {
        Ready();
        Show("Show_SandMail");
        GameObject text = Open("PopupText");
        Type(text, "Body/Input", "more mazes");
        // The mail body can only be seen in console output, so it is captured here.
        string log = Output(() => { Click(text, "Body/Btn_Ok"); Ok("문의메일 발송성공"); });
        Assert.Contains("more mazes", log);
    }

    [Fact]
    public void LeaveAccount_ConfirmFarewellDeletedBackToCiScene()
    {
        Ready();
        Show("Show_LeaveAccount");
        // The confirmation uses Btn_Yes rather than Btn_Ok.
        Ok("계정 탈퇴", "Btn_Yes");
        GameObject leave = Open("PopupLeaveAccount");
        Type(leave, "Input", "bye");
        // Leaving with a farewell text shows a done message and then returns to CiScene.
        Click(leave, "Btn_Leave");
        Ok("탈퇴 완료");
        Assert.True(TestGame.WaitUntil(InCiScene));
    }

    [Fact]
    public void Mail_OpensAndCloses()
    {
        Ready();
        Show("Show_Mail");
        Click(Open("PopupMail"), "Btn_Ok");
        Gone("PopupMail");
    }

    [Fact]
    public void OffLine_SetThenGet()
    {
        Ready();
        Net_ST.I.INVEN_GEM = 77;
        // The SET handler saves INVEN_GEM under OFF_gem, and the GET handler logs it in
        // "[gem:value]" form.
        Show("Show_Test_OffLine_SET");
        Assert.Equal("77", Net_ST.I.LOADTEXT("OFF_gem", ""));
        Assert.Contains("[gem:77]", Output(() => Show("Show_Test_OffLine_GET")));
    }

    [Fact]
    public void Test_LoadsMainTestScene_Tutorial_FadesToGameScene()
    {
        Ready();
        Show("Show_Tutorial");
        // The tutorial shows the eye-catch popup before leaving the title scene.
        Assert.NotNull(Find("PopupEyeCatch"));
        Assert.True(TestGame.WaitUntil(() => Main == null));
        // A full boot again, since the tutorial left MainScene.
        Ready();
        Show("Show_Test");
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root") != null && GameObject.Find("UI Root").GetComponent<MainTestScene>() != null));
    }

    // ---- issue 5: the menu popups ----

    [Fact]
    public void Shop_PackagesItemsBuyDetail()
    {
        Ready();
        // Zero stars saved, so star-priced items can be shown as unaffordable.
        Net_ST.I.SAVETEXT("OFF_gem", "0");
        Show("Show_Shop");
        GameObject shop = Open("PopupShopLite");
        // The table needs both the product list and the inventory before it can be read.
        Assert.True(TestGame.WaitUntil(() => shop.transform.Find("ScrollView/Table/Item_pack_starter") != null && Net_ST.I.JSON_INVEN_NOW != null));
        Assert.Equal("Starter pack", Text(shop, "ScrollView/Table/Item_pack_starter/Sprite_정보백판/Label_상품이름"));
        Assert.StartsWith(STM.I.Trans("별 구매"), Text(shop, "Grid/Item_0/Label"));
        // Tab 1 lists the items; the hint costs 100 gold.
        Click(shop, "Tab 1");
        GameObject hint = shop.transform.Find("ScrollView/Table/Item_힌트").gameObject;
        Assert.Equal("100", Text(hint, "Sprite_금액백판/Label_금액"));
        Click(shop, "ScrollView/Table/Item_힌트");
        Ok("힌트", "Btn_Yes");
        // One hint bought: 1000 gold becomes 900.
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.INVEN_GOLD == 900));
        Click(shop, "Tab 1");
        TestGame.Frames(1);
        // Two held: the one from the first day's attendance and the one just bought.
        Assert.Equal("2", Text(shop, "ScrollView/Table/Item_힌트/Sprite_보유백판/Label_개수"));
        Net_ST.I.Call_InvenBuy(Main, "102:3");          // spends the other 900 gold
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.INVEN_GOLD == 0));
        Click(shop, "ScrollView/Table/Item_시간 정지");
        // With no gold left, the time-stop purchase is confirmed and then refused with a message.
        Ok(null, "Btn_Yes");
        Ok("gold로 아이템 구입");
        Click(shop, "ScrollView/Table/Item_pack_starter");
        GameObject detail = Open("PopupShopDetail");
        // The starter pack's detail shows 50% and a price of 500.
        Assert.Equal("50%", Text(detail, "Label_Percent"));
        Assert.Equal("500", Text(detail, "Price/Label_금액"));
        Click(detail, "Btn_Close");
        Gone("PopupShopDetail");
        Click(shop, "Btn_Close");
        Gone("PopupShopLite");
    }

    [Fact]
    public void Shop_PackageBuy_ChargesGrants_TooFewGold()
    {
        Ready();
        Show("Show_Shop");
        GameObject shop = Open("PopupShopLite");
        Assert.True(TestGame.WaitUntil(() => shop.transform.Find("ScrollView/Table/Item_pack_starter") != null && Net_ST.I.DIC_JSON_PRICE_DB != null));
        Assert.NotNull(shop.transform.Find("ScrollView/Table/Item_pack_starter").GetComponent<UITexture>().mainTexture);
        for (int i = 0; i < 3; i++)                     // 1000 gold: two packs of 500, then too few
        {
            Click(shop, "ScrollView/Table/Item_pack_starter");
            Click(Open("PopupShopDetail"), "Btn_Buy");
            Ok("Starter pack", "Btn_Yes");
            // The first two buys succeed. The third, with no gold left, is refused, and the detail
            // popup stays open to be closed by hand.
            Ok(i < 2 ? "구입 완료" : "gold로 패키지");
            if (i == 2) Click(Open("PopupShopDetail"), "Btn_Close");
            Gone("PopupShopDetail");
        }
        Assert.Equal(0, Net_ST.I.INVEN_GOLD);
        // Seven of item 101 are the attendance hint plus three from each pack, and four of item
        // 102 are two from each pack.
        Assert.Equal("[{\"id\":101,\"count\":7},{\"id\":102,\"count\":4}]", Net_ST.I.JSON_INVEN_NOW["item_list"].ToJson());
    }

    [Fact]
    public void Shop_BillingUnpaid_Restore_Video_Offerwall()
    {
        Ready();
        Show("Show_Shop");
        GameObject shop = Open("PopupShopLite");
        // Billing items fail because nothing is paid in the test store.
        Click(shop, "Grid/Item_2");
        Ok("실패");
        Click(shop, "Btn_Gem_0");
        Ok("실패");
        Click(shop, "Btn_Restore");
        // The restore loading popup closes on its own within 30 frames.
        Click(shop, "Btn_RestoreLoading");
        Assert.NotNull(Find("PopupLoading"));
        TestGame.Frames(30);
        Assert.Null(Find("PopupLoading"));
        int gem = Net_ST.I.INVEN_GEM;
        Click(shop, "Btn_VideoAd");
        // The video reward adds 10 stars.
        Ok("10");
        Assert.Equal(gem + 10, Net_ST.I.INVEN_GEM);
        Click(shop, "Btn_Tapjoy");
        // The offerwall button also shows a loading popup until it returns.
        Assert.True(TestGame.WaitUntil(() => Find("PopupLoading") == null));
        Click(shop, "Btn_Close");
        Gone("PopupShopLite");
    }

    [Fact]
    public void Bag_ItemsGaugeDetailSell()
    {
        Ready();
        Net_ST.I.Call_InvenBuy(Main, "101:3");          // + 1 from the first day's attendance
        TestGame.Frames(20);
        Show("Show_Inven");
        GameObject bag = Open("PopupInven");
        Assert.True(TestGame.WaitUntil(() => bag.transform.Find("ScrollView/Table/Item_힌트") != null));
        // The gauge counts kinds of items held: one kind out of 20 slots.
        Assert.Equal("1/20", Text(bag, "Gage/label_공간_수치"));
        // Four hints: three bought plus one from attendance.
        Assert.Equal("4", Text(bag, "ScrollView/Table/Item_힌트/Label_갯수"));
        Click(bag, "ScrollView/Table/Item_힌트");
        GameObject detail = Open("PopupInvenDetail");
        Assert.Equal("힌트", Text(detail, "Label_Name"));
        Click(detail, "Btn_Sell");
        // The first Sell tap opens the count control; Right raises the count to 2, priced at 50
        // gold each.
        Click(detail, "Group_Control/Btn_Right");
        Assert.Equal("2", Text(detail, "Group_Control/Label_SellCount"));
        Assert.Equal("100", Text(detail, "Group_Control/Sell_Gold/Label_금액"));
        Click(detail, "Btn_Sell");
        Click(detail, "Btn_Sell");                      // a second tap while the sale is on its way sells nothing more
        Gone("PopupInvenDetail");
        // 1000 gold, minus 300 for three hints, plus 100 for the two sold.
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.INVEN_GOLD == 1000 - 300 + 50 * 2));
        Assert.Equal("2", Text(bag, "ScrollView/Table/Item_힌트/Label_갯수"));
        Click(bag, "ScrollView/Table/Item_힌트");
        detail = Open("PopupInvenDetail");
        Click(detail, "Btn_Sell");
        Click(detail, "Group_Control/Btn_Right");
        // Sells the last two; the bag is empty and 200 gold have come back in all.
        Click(detail, "Btn_Sell");
        Gone("PopupInvenDetail");
        Assert.True(TestGame.WaitUntil(() => Text(bag, "Gage/label_공간_수치") == "0/20"));
        Assert.Equal(1000 - 300 + 50 * 4, Net_ST.I.INVEN_GOLD);
    }

    [Fact]
    public void Coupon_Outcomes()
    {
        Ready();
        Show("Show_Coupon");
        GameObject coupon = Open("PopupCoupon");
        // Each pair is a code and a fragment of the expected message. The repeated code and the
        // second code of the same kind test the refusals.
        foreach (var c in new[] { ("", "올바르지 않습니다"), ("NOPE", "올바르지 않습니다"), ("OLD00001", "만료"), ("PRE2016A", "쿠폰등록 성공"),
                                  ("PRE2016A", "이미 사용된"), ("PRE2016B", "Pre-order A"), ("GIFT0001", "쿠폰등록 성공"), ("GIFT0002", "같은 종류") })
        {
            Type(coupon, "Input", c.Item1);
            Click(coupon, "Btn_Use");
            Ok(c.Item2);
            // The coupon popup stays open after each result, so the next code can be tried.
            Open("PopupCoupon");
        }
    }

    [Fact]
    public void Options_SwitchesKeptAcrossRestart_Support_Social_Tutorial()
    {
        Ready();
        Show("Show_Option");
        GameObject option = Open("PopupOption");
        Assert.StartsWith("Ver.", Text(option, "Label_Version"));
        // Turns the music and notification switches off; sound effects are left on.
        Click(option, "Group_BGM");
        Click(option, "Group_NOTI");
        Assert.False(option.transform.Find("Group_BGM/On").gameObject.activeSelf);
        // Support and the game-service buttons only log, so their output is captured.
        string log = Output(() => { Click(option, "Btn_Support"); Click(option, "Btn_Achievement"); Click(option, "Btn_Leaderboard"); });
        Assert.Contains("mailto:cs@support.example", log);
        Click(option, "Btn_Social");
        Ok("연결 성공");
        // Linking saves the social type.
        Assert.Equal("facebook", Net_ST.I.LOADTEXT("SOCIAL_TYPE", ""));
        Click(option, "Btn_Tutorial");
        GameObject tutorial = Open("PopupTutorial");
        // The tutorial has 5 pages, and Btn_R moves one page on.
        Assert.Equal("1/5", Text(tutorial, "Label_Page"));
        Click(tutorial, "Btn_R");
        Assert.Equal("2/5", Text(tutorial, "Label_Page"));
        Click(tutorial, "Btn_Close");
        Gone("PopupTutorial");
        Click(option, "Btn_Close");
        Gone("PopupOption");

        Restart();
        ToReady();
        Show("Show_Option");
        option = Open("PopupOption");
        // After a relaunch the popup reads the saved switches back.
        Assert.True(option.transform.Find("Group_BGM/Off").gameObject.activeSelf);
        Assert.True(option.transform.Find("Group_NOTI/Off").gameObject.activeSelf);
        Assert.True(option.transform.Find("Group_SFX/On").gameObject.activeSelf);
    }

    // Facebook link with an id another account already holds: load that account instead (back to CiScene).
    [Fact]
    public void Options_FacebookIdAlreadyUsed_LoadsThatAccount()
    {
        Ready();
        Show("Show_Option");
        Click(Open("PopupOption"), "Btn_Social");
        Ok("연결 성공");
        // Keeps the linked id so the later load can be checked against it.
        string fb = Net_ST.I.LOADTEXT("SOCIAL_ID", "");
        Net_ST.I.ACCOUNT_Init();                  // this device starts over as a new guest
        Restart();
        ToReady();
        Show("Show_Option");
        Click(Open("PopupOption"), "Btn_Social");
        // Yes loads the account already holding the id and returns to CiScene.
        Ok("사용중인 소셜아이디", "Btn_Yes");
        Assert.True(TestGame.WaitUntil(InCiScene));
        Assert.Equal(fb, Net_ST.I.LOADTEXT("SOCIAL_ID", ""));
    }

    [Fact]
    public void Options_Language_RestartsInThatLanguage()
    {
        Ready();
        Show("Show_Option");
        Click(Open("PopupOption"), "Btn_Language");
        GameObject lang = Open("PopupLanguage");
        // Picks the language with the highest enum value.
        int last = Enum.GetValues(typeof(TABLE_LANG_X)).Cast<int>().Max();
        Click(lang, "ScrollView/Table/Item_" + last);
        Ok();
        Assert.True(TestGame.WaitUntil(InCiScene));
        // The choice is saved as the lower-case enum name before the restart.
        Assert.Equal(((TABLE_LANG_X)last).ToString().ToLower(), Net_ST.I.LOADTEXT("SELECT_LANG", ""));
    }

    [Fact]
    public void Attendance_CalendarAndClaimedDays()
    {
        Ready();
        Show("Show_Attendence");
        GameObject att = Open("PopupAttendance");
        // Waits for the check mark, shown after the day is claimed.
        Assert.True(TestGame.WaitUntil(() => att.transform.Find("Check").gameObject.activeSelf));
        // One of the eight day slots pays double.
        Assert.Contains("x2", Enumerable.Range(0, 8).Select(i => Text(att, "Panel/Sprite day" + i + "/Label count")));
        Assert.True(att.transform.Find("Panel/Sprite day0/Sprite check").gameObject.activeSelf);
        // Day 0 is checked, and the attendance count is 1.
        Assert.Equal(1, STD.I.m_attendanceCount);
        Click(att, "Btn_Close");
        Gone("PopupAttendance");
    }

    // Sign-up through login's create button and the terms popup (issue 5 item 3): ID check, mismatched passwords, join.
    [Fact]
    public void SignUp_FromLoginThroughTerms()
    {
        Ready();
        Show("Show_Login");
        Click(Open("PopupLogin"), "Btn_Create");
        GameObject policy = Open("PopupPolicy");
        Click(policy, "Toggle_Apply1");
        Click(policy, "Toggle_Apply2");
        TestGame.Frames(1);
        Click(policy, "Btn_Ok");
        GameObject create = Open("PopupCreateID");
        Type(create, "Input_ID", "bob");
        Click(create, "Btn_Check");
        // A three-letter id is refused.
        Ok("4글자");
        Type(create, "Input_ID", "bob1");
        Click(create, "Btn_Check");
        Ok("사용 가능한 아이디");
        Type(create, "Input_Pass1", "pass1");
        Type(create, "Input_Pass2", "pass2");
        Type(create, "Input_Answer", "blue");
        Click(create, "Btn_Join");
        // Mismatched passwords are refused; with matching passwords the join succeeds.
        Ok();
        Type(create, "Input_Pass2", "pass1");
        Click(create, "Btn_Join");
        Ok("회원가입 성공");
        GameObject login = Open("PopupLogin");
        // After joining, the login popup opens with the new id filled in.
        Assert.Equal("bob1", login.transform.Find("Input_ID").GetComponent<UIInput>().value);
    }

    // Login with ID and password: unknown ID, wrong password, then a good login closes the popup (slip 1) and saves the ID
    // and the password's hash (never the password), with which the next login goes through untyped.
    [Fact]
    public void Login_UnknownWrongThenGood()
    {
        Ready();
        // Joins through the client call directly, with the password already hashed; 20 frames let
        // the reply arrive.
        Net_ST.I.Call_Join(Main, "dave", Net_ST.I.GetHash("pw12").ToString(), "Q1", "x", "google", "");
        TestGame.Frames(20);
        Show("Show_Login");
        GameObject login = Open("PopupLogin");
        Type(login, "Input_ID", "nobody");
        Click(login, "Btn_Login");
        Ok("아이디를 찾을 수 없습니다");
        Type(login, "Input_ID", "dave");
        Type(login, "Input_Pass", "wrong");
        Click(login, "Btn_Login");
        Ok("패스워드 틀렸음");
        Type(login, "Input_Pass", "pw12");
        Click(login, "Btn_Login");
        Gone("PopupLogin");
        Assert.Equal("dave", Net_ST.I.LOADTEXT("SAVED_ID", ""));
        // The saved password is the hash's string form.
        Assert.Equal(Net_ST.I.GetHash("pw12").ToString(), Net_ST.I.LOADTEXT("SAVED_PASS", ""));
        Show("Show_Login");
        // With id and hash saved, Login works without typing anything.
        Click(Open("PopupLogin"), "Btn_Login");
        Gone("PopupLogin");
    }

    // Password reset: question, answer, new password, logged in; one login popup at most (slip 2).
    [Fact]
    public void PasswordReset_QuestionAnswerNewPassword()
    {
        Ready();
        Net_ST.I.Call_Join(Main, "carol", Net_ST.I.GetHash("old1").ToString(), "Q1", "red", "google", "");
        TestGame.Frames(20);
        Show("Show_Login");
        Click(Open("PopupLogin"), "Btn_FindPass");
        GameObject pw = Open("PopupPWchange");
        Type(pw, "Input_ID", "nobody");
        Click(pw, "Btn_Check");
        Ok("찾을 수 없습니다");
        Type(pw, "Input_ID", "carol");
        Click(pw, "Btn_Check");
        // The question appears once the id is found.
        Assert.True(TestGame.WaitUntil(() => Text(pw, "Group_Answer/Label_Question") == "Q1"));
        Type(pw, "Group_Answer/Input_Answer", "red");
        Click(pw, "Group_Answer/Btn_Answer");
        Ok("본인확인");
        // The right answer reveals the new-password group.
        Assert.True(pw.transform.Find("Group_NewPass").gameObject.activeSelf);
        Type(pw, "Group_NewPass/Input_Pass1", "new1");
        Type(pw, "Group_NewPass/Input_Pass2", "new1");
        Click(pw, "Group_NewPass/Btn_Change");
        Ok("패스워드 변경 성공");
        // Changing the password saves the new hash.
        Assert.Equal(Net_ST.I.GetHash("new1").ToString(), Net_ST.I.LOADTEXT("SAVED_PASS", ""));
        Click(pw, "Btn_Back");
        Gone("PopupPWchange");
        TestGame.Frames(5);
        // After leaving the reset popup, only the login popup remains open.
        Assert.Equal(1, Main.m_PopupParent.transform.childCount);
        Assert.NotNull(Find("PopupLogin"));
    }

    // Slip 6: restore shows each purchase by its product name (the keys are product Keys, not store SKUs).
    [Fact]
    public void Restore_ListsPurchasesByProductKey()
    {
        Ready();
        // Marks the purchase as paid in the test store under its store SKU.
        AndroidInAppPurchaseManager.MarkPaid("remove_ads");
        Show("Show_Shop");
        GameObject shop = Open("PopupShopLite");
        Click(shop, "Btn_RemoveAD");
        // The purchase is recorded under the product key.
        Assert.True(TestGame.WaitUntil(() => G.Pay.CheckPurchased("InAppProductNonConsumableTest")));
        TestGame.Frames(30);
        while (Find("PopupOk") != null) Ok();
        Assert.Equal(new[] { "InAppProductNonConsumableTest" }, G.Pay.GetPurchasedKeys());
        Click(shop, "Btn_Restore");
        // Restore lists the purchase under its product name.
        Ok("광고 제거 RESTORE");
        Click(shop, "Btn_Close");
        Gone("PopupShopLite");
    }

    // ---- issue 12: accounts, attendance reward, star-priced items, heart refill ----

    // A new device starting at MainScene joins with its Google id, so the next start logs into that account.
    [Fact]
    public void NewDevice_JoinedAccount_FoundAgainOnRestart()
    {
        Ready();
        Show("Show_Ranking");
        GameObject text = Open("PopupText");
        Type(text, "Body/Input", "Zed");
        Click(text, "Body/Btn_Ok");
        // Setting a nickname joins the device's account on the server.
        Ok("[Zed]");
        Restart();
        ToReady();
        // After a relaunch on the same device, the same account logs in and shows the nickname.
        Assert.Equal("Zed", Main.m_nickname.text);
    }

    [Fact]
    public void Attendance_FirstLoginOfDay_GivesThatDaysGoods_Once()
    {
        for (int i = 0; i < 2; i++)
        {
            // The first pass boots, the second relaunches the same day; both see one hint, so the
            // reward is given once per day.
            if (i == 0) Ready(); else { Restart(); ToReady(); }
            Show("Show_Inven");
            GameObject bag = Open("PopupInven");
            Assert.True(TestGame.WaitUntil(() => bag.transform.Find("ScrollView/Table/Item_힌트") != null));
            Assert.Equal("1", Text(bag, "ScrollView/Table/Item_힌트/Label_갯수"));
        }
    }

    // The map costs 30 stars; a new device holds 50.
    [Fact]
    public void Shop_StarItem_SpendsSavedStars_TooFewFails()
    {
        Ready();
        Show("Show_Shop");
        GameObject shop = Open("PopupShopLite");
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.JSON_INVEN_NOW != null && Net_ST.I.DIC_JSON_PRICE_DB != null));
        Click(shop, "Tab 1");
        for (int i = 0; i < 2; i++)
        {
            Click(shop, "ScrollView/Table/Item_지도");
            Ok("지도", "Btn_Yes");
            // The second buy, with only 20 stars, is refused with a message.
            if (i == 1) Ok("gem로 아이템 구입");
            // Both times the label and OFF_gem stay at 20 and one map is held.
            Assert.True(TestGame.WaitUntil(() => Text(shop, "Label_Gem") == "20" && InvenHelper.GetItemCount(103) == 1));
            Assert.Equal("20", Net_ST.I.LOADTEXT("OFF_gem", ""));
        }
    }

    // The server's next heart time is moved to now (as if 300 s had gone by) for the second countdown.
    [Fact]
    public void Hearts_CountDown_FreeBoxComesBack()
    {
        Ready();
        // Takes away all 3 hearts so the refill timer starts at 5 minutes.
        Net_ST.I.Call_PrivateValAdd(null, "heart2", -3);
        ScriptwidgetMoney money = GameObject.Find("UI Root/Money").GetComponent<ScriptwidgetMoney>();
        Assert.True(TestGame.WaitUntil(() => money.m_Label_Heart2_Min.text == "5"));
        // Ten one-second steps leave 4:50.
        TestGame.Frames(10, 1);
        TestGame.Frames(1);                              // the labels show the last frame's count
        Assert.Equal("4:50", money.m_Label_Heart2_Min.text + ":" + money.m_Label_Heart2_Sec.text);
        // This animation id is shown while the box waits for the next heart.
        Assert.Equal(40010, money.m_BoxAni.GetAnimationID());
        Net_ST.I.Call_PrivateValSet(null, "heart2_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
        // 290 more seconds pass; the next heart is already due, so a heart comes back and the box
        // switches to animation 40009.
        TestGame.Frames(290, 1);
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.INVEN_HEART2 == 1 && money.m_BoxAni.GetAnimationID() == 40009));
    }
}
