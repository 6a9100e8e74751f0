using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The start and its ground: settings, managers, tables, events, the logo animation, data slips.
public class CoreTests
{
    // A new process: the game's statics start over, the saved files stay.
    static void Restart()
    {
        Engine.Reset();
        // IsInitialized has no public setter, so reflection resets it to false, the same way STD's
        // private static instance field is cleared on the next line.
        typeof(G).GetProperty("IsInitialized").GetSetMethod(true).Invoke(null, new object[] { false });
        typeof(STD).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    static DataManager LoadedData()
    {
        TestGame.Start("CiScene");
        // Zeroed before the load, so a test can tell a value stored by the load from the count
        // held before ReadAllData; FirstRunStoresTheStartingStars expects 50 afterwards.
        Net_ST.I.INVEN_GEM = 0;
        DataManager data = Singleton<DataManager>.Instance;
        data.ReadAllData();
        // The result of WaitUntil is asserted, so a load that does not finish fails the test here;
        // the two frames after it let the scene settle.
        Assert.True(TestGame.WaitUntil(() => data.isEpisodeDataLoaded));
        TestGame.Frames(2);
        return data;
    }

    [Fact]
    public void GInitBuildsTheSevenManagersFromTheShippedSettings()
    {
        TestGame.Start("CiScene");
        // Restart follows Start so that G.Init below runs against cleared statics, not the state
        // the scene start left behind.
        Restart();
        G.Init();
        // Each of these seven names must exist as a scene object after a single G.Init call.
        foreach (string name in new[] { "_ApplicationObject", "_ResourceManger", "_PaymentManager", "_PlatformManager",
                                        "_AdManager", "_TapjoyManager", "_AndroidNativeObject" })
            Assert.NotNull(GameObject.Find(name));
        // A debug build is the test build: the remote console comes along.
        Assert.NotNull(GameObject.Find("_CudlrServer").GetComponent<CudlrObject>());
    }

    [Fact]
    public void TransAndTableFindRowReadTheShippedTables()
    {
        TestGame.Start("CiScene");
        // Row indices in the shipped tables: the Korean key written with \n is row 7, item 101 is
        // row 3, and a missing key gives -1.
        Assert.Equal(7, STM.I.Table_FindRow("lang", 0, "별이 부족합니다.\n상점으로 이동하시겠습니까?"));
        Assert.Equal(3, STM.I.Table_FindRow("item", 0, "101"));
        Assert.Equal(-1, STM.I.Table_FindRow("item", 0, "999"));
        Net_ST.I.m_LANG = "en";
        STM.I.Lang_X = -1;
        // This key has \r\n where the FindRow key above has \n, yet Trans still finds the English
        // row, and its answer keeps \r\n. The next two calls give their Korean input back
        // unchanged, under en and under ko.
        Assert.Equal("Not enough stars.\r\nGo to the shop?", STM.I.Trans("별이 부족합니다.\r\n상점으로 이동하시겠습니까?"));
        Assert.Equal("알림", STM.I.Trans("알림"));
        Net_ST.I.m_LANG = "ko";
        STM.I.Lang_X = -1;
        Assert.Equal("별 구매", STM.I.Trans("별 구매"));
    }

    [Fact]
    public void ReachabilityChangeReachesTheListeners()
    {
        TestGame.Start("CiScene");
        Restart();
        G.Init();
        List<NetworkReachability> seen = new List<NetworkReachability>();
        Action<OnInternetReachabilityChanged> listener = e => seen.Add(e.State);
        // A listener that unregisters itself when called: the ones after it still get the event.
        Action<OnInternetReachabilityChanged> once = null;
        // once is declared first and assigned here so the lambda can refer to itself when it
        // unregisters.
        once = e => G.EventSystem.UnregisterListener(once);
        // Registered ahead of listener, so its removal happens while the dispatch still has
        // listener to call.
        G.EventSystem.RegisterListener(once);
        G.EventSystem.RegisterListener(listener);
        try
        {
            // With UNITY_INTERNET set to none, one frame is enough for the reachability change to
            // be dispatched.
            Environment.SetEnvironmentVariable("UNITY_INTERNET", "none");
            TestGame.Frames(1);
            // listener is removed before the variable is cleared, so the change back over the next
            // two frames must not reach it.
            G.EventSystem.UnregisterListener(listener);
            Environment.SetEnvironmentVariable("UNITY_INTERNET", null);
            TestGame.Frames(2);
        }
        finally { Environment.SetEnvironmentVariable("UNITY_INTERNET", null); }
        // Exactly one NotReachable: once's self-removal did not skip listener, and nothing arrived
        // after listener left.
        Assert.Equal(new[] { NetworkReachability.NotReachable }, seen);
        // Unregistering a listener that is no longer registered throws.
        Assert.Throws<InvalidOperationException>(() => G.EventSystem.UnregisterListener(listener));
    }

    // Ad and sign-in callbacks post from their own threads while the main thread runs the queue.
    [Fact]
    public void ActionsPostedFromOtherThreadsRunOnceEach()
    {
        TestGame.Start("CiScene");
        Restart();
        G.Init();
        int ran = 0;
        Action add = () => ran++;
        // Two threads post 500000 actions each, 1000000 in all. ran++ is not atomic, so the exact
        // total also relies on every action running on the main thread inside Frames.
        Thread[] posters = { new Thread(() => { for (int i = 0; i < 500000; i++) G.App.ExecuteOnMainThread(add); }),
                             new Thread(() => { for (int i = 0; i < 500000; i++) G.App.ExecuteOnMainThread(add); }) };
        foreach (Thread t in posters) t.Start();
        while (posters[0].IsAlive || posters[1].IsAlive) TestGame.Frames(1);
        // One more frame runs whatever was posted after the last frame of the loop.
        TestGame.Frames(1);
        Assert.Equal(1000000, ran);
    }

    [Fact]
    public void LogoPlaysOncePausesAndCiSceneMovesOn()
    {
        // Set before Start so the scene comes up offline.
        Environment.SetEnvironmentVariable("UNITY_INTERNET", "none");
        try
        {
            TestGame.Start("CiScene");
            SceneCi ci = GameObject.Find("SceneCi").GetComponent<SceneCi>();
            // Frame counts: after 90 frames the logo still plays in the CREATED state, 12 more
            // bring the pause and the state change, and 3 more remove SceneCi.
            TestGame.Frames(90);
            Assert.False(ci.m_ani_ci.m_isPause);
            Assert.Equal(SceneCi.UI_STATE.CREATED, ci.m_UI_SATATE);
            TestGame.Frames(12);
            // Paused once: the version shows and the animation loops from then on.
            Assert.Equal("1", ci.m_VerText.text);
            Assert.True(ci.m_ani_ci.m_isLoop);
            Assert.NotEqual(SceneCi.UI_STATE.CREATED, ci.m_UI_SATATE);
            // Offline: no version check, the policy is skipped for a non-Korean device, the main scene follows.
            TestGame.Frames(3);
            Assert.Null(GameObject.Find("SceneCi"));
        }
        finally { Environment.SetEnvironmentVariable("UNITY_INTERNET", null); }
    }

    // Issue 9.5: a worse clear keeps the better star count.
    [Fact]
    public void ClearingAgainWithFewerStarsKeepsTheBest()
    {
        DataManager data = LoadedData();
        data.GameClearWithoutRefresh(1, 1, 3);
        data.GameClearWithoutRefresh(1, 1, 1);
        // Episode 1, stage 1 lands in data[0].star[0]. The second clear with 1 star leaves 3
        // there, and the next entry, star[1], stays 0.
        Assert.Equal(3, data.episodeData.data[0].star[0]);
        Assert.Equal(0, data.episodeData.data[0].star[1]);
    }

    // Issue 9.7: a first run stores the 50 starting stars, not the count from before the load.
    [Fact]
    public void FirstRunStoresTheStartingStars()
    {
        DataManager data = LoadedData();
        // Both keys start present with empty values; OFF_Load writes what it stores into this
        // dictionary, which the asserts read.
        Dictionary<string, string> saved = new Dictionary<string, string> { { "gem", "" }, { "EpisodeData", "" } };
        bool done = false;
        // OFF_Load runs as a coroutine on the DataManager; its callback sets done, which WaitUntil
        // polls while frames run.
        data.StartCoroutine(Net_ST.I.OFF_Load(saved, () => done = true));
        Assert.True(TestGame.WaitUntil(() => done));
        Assert.Equal("50", saved["gem"]);
        // The stored episode data is JSON in which an episode has "opened":true.
        Assert.Contains("\"opened\":true", saved["EpisodeData"]);
    }

    static GameObject Popup(string path)
    {
        // The prefab from Resources is cloned and activated, and the copy is what the test drives.
        GameObject popup = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
        popup.SetActive(true);
        return popup;
    }

    static void Click(GameObject popup, string child)
    {
        // DontRequireReceiver lets a child without OnClick ignore the message. A wrong path makes
        // Find return null, so the call throws.
        popup.transform.Find(child).gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    [Fact]
    public void TutorialPagesStepForwardAndBackWithTheRightArrows()
    {
        TestGame.Start("CiScene");
        ScriptPopupTutorial tutorial = Popup("Prefabs/Ui_Popup/PopupTutorial").GetComponent<ScriptPopupTutorial>();
        // Two frames let the popup set up its first page before the checks.
        TestGame.Frames(2);
        Assert.Equal("1/5", tutorial.m_page_info.text);
        Assert.False(tutorial.m_buttonL.activeSelf);
        // Four right clicks step from page 1 to page 5; the last page hides the right arrow and
        // shows the left one.
        for (int i = 0; i < 4; i++) Click(tutorial.gameObject, "Btn_R");
        Assert.Equal("5/5", tutorial.m_page_info.text);
        Assert.Equal("tutorial_05", tutorial.m_info_ani.GetAnimationName());
        Assert.False(tutorial.m_buttonR.activeSelf);
        Assert.True(tutorial.m_buttonL.activeSelf);
        Click(tutorial.gameObject, "Btn_L");
        Assert.Equal("4/5", tutorial.m_page_info.text);
        // One step back gives page 4 with animation ID 50004, and the right arrow shows again.
        Assert.Equal(50004, tutorial.m_info_ani.GetAnimationID());
        Assert.True(tutorial.m_buttonR.activeSelf);
    }

    [Fact]
    public void AttendanceMarkerStampsThenLoopsOnTheNextDay()
    {
        // TestServer answers the version check, join and login that CiScene makes when online.
        TestServer.Start();
        TestGame.Start("CiScene");
        // The logo, the version check and the quick join and login, then the main scene.
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/SceneCi") == null));
        // The version reported by the test server ends up in STD's m_server_app_ver.
        Assert.Equal(1, STD.I.m_server_app_ver);
        ScriptPopupAttendance attendance = Popup("Prefabs/Ui_Popup/PopupAttendance").GetComponent<ScriptPopupAttendance>();
        AF_SPRITE_ANI marker = attendance.m_check.GetComponent<AF_SPRITE_ANI>();
        Assert.True(TestGame.WaitUntil(() => attendance.m_check.activeSelf));
        Assert.Equal(40002, marker.GetAnimationID());
        // The marker moves from 40002 to 40003 on its own. Checked again 150 frames later, it is
        // unpaused and still on 40003.
        Assert.True(TestGame.WaitUntil(() => marker.GetAnimationID() == 40003));
        TestGame.Frames(150);
        Assert.False(marker.m_isPause);
        Assert.Equal(40003, marker.GetAnimationID());
        // First login: day 0 is checked, the marker sits on day 1.
        Transform days = attendance.m_panel.transform;
        Assert.True(days.Find("Sprite day0/Sprite check").gameObject.activeSelf);
        // Assert.Equal uses Vector3.Equals, which here compares within 1e-5, so the marker only
        // has to sit on day 1's world position to that tolerance.
        Assert.Equal(days.Find("Sprite day1").position, attendance.m_check.transform.position);
    }

    [Fact]
    public void MoneyWidgetBoxFollowsTheFreeBoxHearts()
    {
        TestGame.Start("MainScene");
        AF_SPRITE_ANI box = GameObject.Find("UI Root/Money/Box").GetComponent<AF_SPRITE_ANI>();
        Net_ST.I.INVEN_HEART2 = 2;
        // Two frames after each change let the widget pick up the new count. Counts 2 and 1 both
        // give 40009 with the collider on, and 0 gives 40010 with it off.
        TestGame.Frames(2);
        Assert.Equal(40009, box.GetAnimationID());
        Assert.True(box.GetComponent<BoxCollider>().enabled);
        Net_ST.I.INVEN_HEART2 = 0;
        TestGame.Frames(2);
        Assert.Equal(40010, box.GetAnimationID());
        Assert.False(box.GetComponent<BoxCollider>().enabled);
        Net_ST.I.INVEN_HEART2 = 1;
        TestGame.Frames(2);
        Assert.Equal(40009, box.GetAnimationID());
    }

    // Each slot or event layer keeps its own tick when other layers follow it.
    [Fact]
    public void SlotAndEventLayersKeepTheirOwnPositions()
    {
        TestGame.Start("CiScene");
        // Both ticks of a layer sit at (x, 1): the first links to the next and the second is at
        // frame 10. So whichever tick is current, the expected position is x.
        Func<int, float, AF_SPRITE_DATA.LAYER> layer = (id, x) => new AF_SPRITE_DATA.LAYER { MODULE_INDEX = id,
            TICK_ARRAY = new[] { new AF_SPRITE_DATA.TICK { LINKNEXT = true, POS = new Vector2(x, 1) },
                                 new AF_SPRITE_DATA.TICK { FRAME = 10, POS = new Vector2(x, 1) } } };
        AF_SPRITE_DATA data = new AF_SPRITE_DATA();
        data.animations_id.Add(1, new AF_SPRITE_DATA.ANIMATION { ID = 1, FPS = 10, MAX_FRAME = 10,
            LAYER_ARRAY = new[] { layer(30001, 5), layer(20001, 6), layer(30002, 7) } });
        GameObject go = new GameObject("Ani");
        go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Transparent Colored"));
        AF_SPRITE_ANI ani = go.AddComponent<AF_SPRITE_ANI>();
        ani.m_ResData = data;
        // SetAnimation alone fills the slot positions and current events read below; no frame runs
        // in between.
        ani.SetAnimation(1);
        Assert.Equal(new Vector2(5, 1), ani.Get_SlotPos(30001)[0]);
        Assert.Equal(new Vector2(7, 1), ani.Get_SlotPos(30002)[0]);
        // m_NowEvents is keyed by the LAYER object itself, so the second LAYER_ARRAY entry serves
        // as the lookup key.
        Assert.Equal(new Vector2(6, 1), ani.m_NowEvents[data.animations_id[1].LAYER_ARRAY[1]].POS);
    }

    // The title's UnlockAll button.
    [Fact]
    public void UnlockAllClearsEveryStageAndSavesIt()
    {
        DataManager data = LoadedData();
        // LoadedData starts in CiScene; the main scene is loaded directly and given two frames
        // before its button is clicked.
        Engine.LoadScene("MainScene");
        TestGame.Frames(2);
        TestGame.Click("UI Root/Buttons/UnlockAll");
        // Every episode counts as cleared right after the click, before any save is read.
        Assert.All(data.episodeData.data, e => Assert.True(e.Cleared()));
        TestGame.Frames(1);
        // The saved OFF_EpisodeData text is parsed back after one frame, and data[19], the
        // twentieth entry, must be cleared as well.
        Assert.True(JsonUtility.FromJson<EpisodeData>(Net_ST.I.LOADTEXT("OFF_EpisodeData", "")).data[19].Cleared());
    }
}
