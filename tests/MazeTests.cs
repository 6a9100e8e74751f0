/*
 * Plays the maze game end to end through the test host: each test starts a scene with TestGame,
 * clicks paths under "UI Root", advances frames and then checks GameManager, MazeLoader, the
 * player's block and the data saved through Net_ST. Enter, Solve and ClearFirstPlay are the
 * building blocks. Enter waits for the game UI. Solve presses whichever direction button lowers
 * the distance to the finish until gameStarted turns false. ClearFirstPlay chains the two and
 * waits for the result screen. ToTitle and Tap reach the title scene instead, clearing STD's
 * static instance and waiting for each popup's m_UI_SATATE before clicking.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The maze game through game_scene as the host builds it: GameManager, the maze classes and their UI.
public class MazeTests
{
    /// <summary>
    /// Read again on every access, so it always follows the GameManager singleton of the scene that
    /// is loaded now.
    /// </summary>
    static GameManager Mgr { get { return Singleton<GameManager>.Instance; } }
    /// <summary>
    /// Searches for the object tagged Player on each call; with no such object in the scene
    /// FindGameObjectWithTag returns null and the GetComponent call throws.
    /// </summary>
    static PlayerControl Player { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControl>(); } }
    /// <summary>
    /// Stars held in Net_ST's inventory; tests read it before and after a run and compare the two
    /// values to measure a reward.
    /// </summary>
    static int Gem { get { return Net_ST.I.INVEN_GEM; } }

    // Enters game_scene on a fresh device: the loading step reads the data, then the first play starts.
    static void Enter()
    {
        TestGame.Start("game_scene");
        // Only when loading is done does the game panel exist, so every later lookup under "UI
        // Root/Game" depends on this wait.
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/Game") != null));
    }

    // Walks the shortest way to the finish with the direction buttons, once the countdown is over.
    static void Solve()
    {
        // Buttons pressed during the countdown would not move the player, so the walk starts only
        // once gameStarted is true.
        Assert.True(TestGame.WaitUntil(() => Mgr.gameStarted));
        MazeLoader loader = Singleton<MazeLoader>.Instance;
        // Ends when gameStarted turns false. A stage with two mazes needs Solve to be called
        // again: the second call waits for gameStarted to come back.
        while (Mgr.gameStarted)
        {
            MazeBlockBehavior b = Player.CurrentBlock;
            // Recomputed on every step and keyed by block, giving the number of steps left from
            // each block to the finish.
            var dist = loader.DistanceToFinish();
            // Tries Up, Down, Left, Right in that order and presses the first neighbour that
            // exists, has no wall between and is strictly closer. For example, from a block at
            // distance 5 with the top walled and the bottom at 4, Down is pressed. If no neighbour
            // qualifies, no button is pressed and only a frame passes.
            if (b.TopBlock && !b.wallTop && dist[b.TopBlock] < dist[b]) TestGame.Click("UI Root/Game/Up");
            else if (b.BottomBlock && !b.wallBottom && dist[b.BottomBlock] < dist[b]) TestGame.Click("UI Root/Game/Down");
            else if (b.LeftBlock && !b.wallLeft && dist[b.LeftBlock] < dist[b]) TestGame.Click("UI Root/Game/Left");
            else if (b.RightBlock && !b.wallRight && dist[b.RightBlock] < dist[b]) TestGame.Click("UI Root/Game/Right");
            // Gives the press a frame to take effect before CurrentBlock is read again.
            TestGame.Frames(1);
        }
    }

    /// <summary>
    /// Shared setup for tests that need a finished first stage: the result popup is on screen when
    /// this returns.
    /// </summary>
    static void ClearFirstPlay()
    {
        Enter();
        Solve();
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/Result") != null));
    }

    [Fact]
    public void EnteringGameSceneRunsTheFirstPlayWithTheTutorial()
    {
        Enter();
        // A fresh device starts at episode 1, stage 1.
        Assert.Equal("1-1", GameObject.Find("UI Root/Game/Stage").GetComponent<UILabel>().text);
        // The player is placed on the maze's StartBlock before any move.
        Assert.Same(Singleton<MazeLoader>.Instance.StartBlock, Player.CurrentBlock);
        // The finger guide of the tutorial is shown on the first play, and the episode screen is
        // skipped.
        Assert.NotNull(GameObject.Find("UI Root/Map/FingerGuider"));
        Assert.Null(GameObject.Find("UI Root/Episode"));
        // The game-scene load counter is 1 after the first load; the interstitial test counts it
        // on to 10.
        Assert.Equal(1, PlayerPrefs.GetInt("ad_game_scene_load"));
    }

    [Fact]
    public void StagePlayCountsMovesBlocksWallsAndTimesUntilTheShopPauses()
    {
        Enter();
        TestGame.Frames(25);
        // 25 frames in, the countdown still reads 3, and no move is accepted yet.
        Assert.Equal("3", GameObject.Find("UI Root/Countdown").GetComponent<UILabel>().text);
        Assert.False(Mgr.gameStarted);
        Assert.True(TestGame.WaitUntil(() => Mgr.gameStarted));
        // The start block of maze 1 has its top wall (border) and an open right side.
        MazeBlockBehavior start = Player.CurrentBlock;
        // Pressing toward a wall leaves the player in place, adds no move and brings up the
        // wrong-way guide.
        TestGame.Click("UI Root/Game/Up");
        Assert.Same(start, Player.CurrentBlock);
        Assert.Equal(0, Mgr.moveUsed);
        Assert.NotNull(GameObject.Find("UI Root/Map/WrongGuider"));
        TestGame.Click("UI Root/Game/Right");
        Assert.Same(start.RightBlock, Player.CurrentBlock);
        Assert.Equal(1, Mgr.moveUsed);
        // The moves label refreshes one frame after the move is counted.
        TestGame.Frames(1);
        Assert.Equal("1", GameObject.Find("UI Root/Game/Moves").GetComponent<UILabel>().text);

        float t = Mgr.timeElapsed;
        TestGame.Frames(50);
        // 50 frames add one second to timeElapsed, compared to two decimals.
        Assert.Equal(t + 1f, Mgr.timeElapsed, 2);
        TestGame.Click("UI Root/Game/Shop");
        // Opening the shop sets shopPause, and the timer stops while it is set.
        Assert.True(Mgr.shopPause);
        t = Mgr.timeElapsed;
        TestGame.Frames(50);
        Assert.Equal(t, Mgr.timeElapsed);
    }

    [Fact]
    public void BombOpensTheWallsOfItsBlock()
    {
        Enter();
        Assert.True(TestGame.WaitUntil(() => Mgr.gameStarted));
        MazeBlockBehavior start = Player.CurrentBlock;
        // The start block has a closed bottom before the bomb is used.
        Assert.True(start.wallBottom);
        TestGame.Click("UI Root/Game/Bomb");
        // The bomb's clone removes itself when it goes off; the walls are checked only after that.
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/Map/Bombs/Bomb(Clone)") == null));
        // Both sides of the shared wall open, the block's own flag and its lower neighbour's top
        // flag, and the bottom wall object is hidden.
        Assert.False(start.wallBottom);
        Assert.False(start.BottomBlock.wallTop);
        Assert.False(start.bottom.gameObject.activeSelf);
        TestGame.Click("UI Root/Game/Down");
        // Down now moves through the opened wall.
        Assert.Same(start.BottomBlock, Player.CurrentBlock);
    }

    [Fact]
    public void BigMazePansBeforeTheCountdown()
    {
        Enter();
        // Waits until the first play runs with its countdown gone, so starting a new stage does
        // not overlap the tutorial start.
        Assert.True(TestGame.WaitUntil(() => Mgr.gameStarted && GameObject.Find("UI Root/Countdown") == null));
        Mgr.StartStage(1, 3);
        // This stage's maze is marked big, so the camera pans over it first with the game paused.
        Assert.True(Mgr.gameCamera.isBigMap);
        Assert.True(Mgr.isPaused);
        // During the pan the big camera is shown in place of the normal one.
        Assert.NotNull(GameObject.Find("UI Root/BigCam"));
        Assert.Null(GameObject.Find("UI Root/Camera"));
        // The countdown comes only after the pan; by then the pause is lifted and the normal
        // camera is back.
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/Countdown") != null));
        Assert.False(Mgr.isPaused);
        Assert.NotNull(GameObject.Find("UI Root/Camera"));
        Assert.True(TestGame.WaitUntil(() => Mgr.gameStarted));
    }

    [Fact]
    public void FinishChainsToTheNextMazeThenClearsSavesAndPaysTheBonus()
    {
        ClearFirstPlay();
        int gem = Gem;
        // The result's Next button starts the next stage of the same episode.
        TestGame.Click("UI Root/Result/Next");
        Assert.Equal("1-2", GameObject.Find("UI Root/Game/Stage").GetComponent<UILabel>().text);
        Solve();
        // Stage 2 has a second maze: it starts at once, keeping time and moves.
        int moves = Mgr.moveUsed;
        TestGame.Frames(1);
        // Between the two mazes of a stage no result popup appears, and moves carry over
        // unchanged.
        Assert.Null(GameObject.Find("UI Root/Result"));
        Assert.True(moves > 0);
        Assert.Equal(moves, Mgr.moveUsed);
        Solve();
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/Result") != null));
        TestGame.Frames(1);

        // The third star is shown for this clear.
        Assert.NotNull(GameObject.Find("UI Root/Result/Stars/Star3"));
        Assert.Equal(Mgr.moveUsed.ToString(), GameObject.Find("UI Root/Result/Moves").GetComponent<UILabel>().text);
        // The time label starts with a space and the whole seconds of timeElapsed, followed by an
        // apostrophe.
        Assert.StartsWith(" " + (int)Mgr.timeElapsed + "'", GameObject.Find("UI Root/Result/Time").GetComponent<UILabel>().text);
        Assert.Equal("+2", GameObject.Find("UI Root/Result/Bonus").GetComponent<UILabel>().text);
        // The bonus shown on the result is added to the stars.
        Assert.Equal(gem + 2, Gem);
        // The episode data is saved as JSON under "OFF_EpisodeData"; it is read back here to check
        // what was kept.
        EpisodeData saved = JsonUtility.FromJson<EpisodeData>(Net_ST.I.LOADTEXT("OFF_EpisodeData", ""));
        // Index 1 is the second stage, saved with 3 stars. Index 2, the stage after it, is now at
        // 0, which means opened without stars.
        Assert.Equal(3, saved.data[0].star[1]);
        Assert.Equal(0, saved.data[0].star[2]);
        // Two starred stages; not signed in, the score waits to be submitted.
        Assert.Equal("leaderboard_player_score,2", Net_ST.I.LOADTEXT("LeaderboardSaveMapKey", ""));
    }

    [Fact]
    public void DailyRunFromTheDifficultyButtonsPaysItsRewardAndCoolsDown()
    {
        ClearFirstPlay();
        TestGame.Click("UI Root/Result/Home");
        TestGame.Click("UI Root/Episode/Daily");
        int gem = Gem;
        // Normal is the middle of the daily difficulty buttons; its data sits at index 1 in the
        // daily arrays.
        TestGame.Click("UI Root/Daily/Normal");
        Assert.Equal("Daily", GameObject.Find("UI Root/Game/Stage").GetComponent<UILabel>().text);
        Assert.True(Mgr.dailyManager.isDaily);
        Solve();
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/Result") != null));
        // isDaily is cleared once the daily maze is finished.
        Assert.False(Mgr.dailyManager.isDaily);
        // A Normal daily clear pays 8 stars.
        Assert.Equal(gem + 8, Gem);
        DailyQuestData daily = Singleton<DataManager>.Instance.dailyData;
        Assert.Equal(3, daily.starGet[1]);
        // Only the played difficulty starts its cooldown; index 0 is still playable.
        Assert.False(daily.CanQuestPlay(1));
        Assert.True(daily.CanQuestPlay(0));

        // Cooling down: the button starts nothing.
        TestGame.Click("UI Root/Result/Home");
        TestGame.Click("UI Root/Episode/Daily");
        TestGame.Click("UI Root/Daily/Normal");
        // While Normal cools down, its button loads no game.
        Assert.Null(GameObject.Find("UI Root/Game"));
    }

    [Fact]
    public void StarLabelAndPlusTenButton()
    {
        Enter();
        UILabel label = GameObject.Find("UI Root/Gem").GetComponent<UILabel>();
        // The top label shows the current star count.
        Assert.Equal(Gem.ToString(), label.text);
        int gem = Gem;
        TestGame.Click("UI Root/AddGem");
        TestGame.Frames(1);
        // One press of the +10 button adds ten; the label shows it after a frame, and the value is
        // saved under "OFF_gem".
        Assert.Equal((gem + 10).ToString(), label.text);
        Assert.Equal((gem + 10).ToString(), Net_ST.I.LOADTEXT("OFF_gem", ""));
        // Two presses before the label's next refresh add twenty.
        TestGame.Click("UI Root/AddGem");
        TestGame.Click("UI Root/AddGem");
        TestGame.Frames(1);
        // Both presses are counted even though the label refreshes only once between them.
        Assert.Equal((gem + 30).ToString(), label.text);
    }

    // The title scene (with the server) up to where its menu buttons answer.
    static SceneMain ToTitle()
    {
        // The title scene needs the server for its login and banners.
        TestServer.Start();
        // A new process: the saved-state store starts empty.
        typeof(STD).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        TestGame.Start("MainScene");
        // The title first shows the big banner and then the exit popup; both must be dismissed
        // before the menu answers.
        Tap("PopupBigBanner", "Btn_Close");
        Tap("PopupExit", "Btn_Yes");
        SceneMain main = GameObject.Find("UI Root").GetComponent<SceneMain>();
        // Ready means SceneMain is in READY_TOUCH and no popup is left under the popup parent.
        Assert.True(TestGame.WaitUntil(() => main.m_UI_SATATE == SceneMain.UI_STATE.READY_TOUCH && main.m_PopupParent.transform.childCount == 0));
        return main;
    }

    // Clicks a button of a title popup once the popup takes touches.
    static void Tap(string popup, string button)
    {
        // Popups are instantiated prefabs, so their objects carry the "(Clone)" suffix under the
        // popup panel.
        string path = "UI Root/panel_팝업영역/" + popup + "(Clone)";
        // Looks for any component on the popup that has a public m_UI_SATATE field reading
        // READY_TOUCH, then clicks.
        Assert.True(TestGame.WaitUntil(() => GameObject.Find(path) != null && GameObject.Find(path).GetComponents<MonoBehaviour>()
            .Any(m => m.GetType().GetField("m_UI_SATATE") != null && m.GetType().GetField("m_UI_SATATE").GetValue(m).ToString() == "READY_TOUCH")));
        TestGame.Click(path + "/" + button);
    }

    [Fact]
    public void DailyPopupOfTheTitleStartsTheDailyRun()
    {
        ToTitle().Show_Daily();
        // Hard is the third button of the daily popup and opens the game scene directly.
        TestGame.Click("UI Root/panel_팝업영역/PopupDailyQuest(Clone)/Hard");
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/Game") != null));
        Assert.Equal("Daily", GameObject.Find("UI Root/Game/Stage").GetComponent<UILabel>().text);
        Assert.Equal(DIFFICULTY.HARD, Mgr.dailyManager.difficulty);
    }

    [Fact]
    public void CharacterPopupBuysWithEnoughStarsAndOffersTheShopWhenShort()
    {
        ToTitle().Show_Character();
        string popup = "UI Root/panel_팝업영역/PopupCharacter(Clone)/";
        // Enough stars for one character plus 10 left over.
        Net_ST.I.INVEN_GEM = CharacterSelectUI.PRICE + 10;
        // Next moves to character 1, which is not yet owned, so Choose buys it.
        TestGame.Click(popup + "Next");
        TestGame.Click(popup + "Choose");
        Assert.True(Singleton<DataManager>.Instance.characterData.own[1]);
        // Only the 10 extra stars remain after the purchase.
        Assert.Equal(10, Gem);
        Assert.Equal(1, PlayerPrefs.GetInt("CharacterNumber"));
        Assert.Equal("Character 1 Selected", GameObject.Find(popup + "Label").GetComponent<UILabel>().text);
        // BuyCharacter refuses a character that is already owned.
        Assert.False(Singleton<DataManager>.Instance.characterData.BuyCharacter(1, CharacterSelectUI.PRICE));

        TestGame.Click(popup + "Next");
        TestGame.Click(popup + "Choose");
        // With only 10 stars, character 2 is not bought. A confirmation is shown instead, and its
        // Yes opens the shop with the game paused.
        Assert.False(Singleton<DataManager>.Instance.characterData.own[2]);
        Assert.Equal(10, Gem);
        Tap("PopupOk", "Btn_Yes");
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/panel_팝업영역/PopupShopLite(Clone)") != null));
        Assert.True(Mgr.shopPause);
    }

    [Fact]
    public void MusicFollowsTheOptionSwitch()
    {
        Enter();
        AudioSource audio = GameObject.Find("BGM").GetComponent<AudioSource>();
        // The game scene plays the normal track on the BGM object.
        Assert.Equal("b01_normal", audio.clip.name);
        // Turning the music option off disables the AudioSource on the next frame, and turning it
        // on enables it again.
        STD.I.OPTION_BGM = false;
        TestGame.Frames(1);
        Assert.False(audio.enabled);
        STD.I.OPTION_BGM = true;
        TestGame.Frames(1);
        Assert.True(audio.enabled);
    }

    [Fact]
    public void EveryTenthGameSceneLoadShowsAnInterstitial()
    {
        Enter();
        // Loads 2 to 10 after the first: the counter shows i modulo 10, so it wraps to 0 on the
        // tenth load.
        for (int i = 2; i <= 10; i++)
        {
            Engine.LoadScene("game_scene");
            TestGame.Frames(2);
            Assert.Equal(i % 10, PlayerPrefs.GetInt("ad_game_scene_load"));
            // No interstitial has been asked for by the ninth load.
            if (i == 9) Assert.True(string.IsNullOrEmpty(G.Ads.InterstitialAd.Place));
        }
        // The interstitial comes after the tenth load.
        Assert.True(TestGame.WaitUntil(() => G.Ads.InterstitialAd.Place == "전면광고 테스트"));
    }

    [Fact]
    public void ClearStageUnlocksTheNextStageAndKeepsTheBestStar()
    {
        Enter();
        EpisodeData data = Singleton<DataManager>.Instance.episodeData;
        int bonus;
        // -1 marks a locked stage.
        Assert.Equal(-1, data.data[0].star[1]);
        // The return value is the stars gained over the best so far. A first clear with 2 returns
        // 2, pays a bonus of 2 and opens the next stage at 0.
        Assert.Equal(2, data.ClearStage(1, 1, 2, out bonus));
        Assert.Equal(2, bonus);
        Assert.Equal(0, data.data[0].star[1]);
        // A worse clear gains nothing, pays nothing and keeps the best of 2.
        Assert.Equal(0, data.ClearStage(1, 1, 1, out bonus));
        Assert.Equal(0, bonus);
        Assert.Equal(2, data.data[0].star[0]);
        // Going from 2 to 3 returns the single star gained, with no bonus this time.
        Assert.Equal(1, data.ClearStage(1, 1, 3, out bonus));
        Assert.Equal(0, bonus);
        Assert.Equal(3, data.data[0].star[0]);
        // The last stage of an episode opens the next one at its first stage.
        Assert.False(data.data[2].opened);
        // Stage 80 is the last of episode 2; clearing it opens episode 3, stored at index 2, at
        // its first stage.
        data.ClearStage(2, 80, 1, out bonus);
        Assert.True(data.data[2].opened);
        Assert.Equal(0, data.data[2].star[0]);
    }

    [Fact]
    public void DailyQuestCooldownGrowsWithTheQuest()
    {
        Enter();
        DailyQuestData daily = Singleton<DataManager>.Instance.dailyData;
        // A quest that has never been cleared has no cooldown.
        Assert.True(daily.CanQuestPlay(3));
        // Both quests were cleared three hours ago: quest 0 is ready again, while quest 1 is not.
        daily.clearTime[0] = DateTime.Now.AddHours(-3);
        daily.clearTime[1] = DateTime.Now.AddHours(-3);
        Assert.True(daily.CanQuestPlay(0));
        Assert.False(daily.CanQuestPlay(1));
        int h, m, s;
        // Quest 1 has just under an hour left, so its cooldown is about four hours.
        daily.GetTimeDiff(1, out h, out m, out s);
        Assert.Equal(0, h);
        Assert.True(m >= 59);
    }

    [Fact]
    public void RefusedDailyRunOfTheTitleClosesItsPopup()
    {
        SceneMain main = ToTitle();
        // Marks Hard, index 2, as cleared just now, so it is cooling down.
        Singleton<DataManager>.Instance.dailyData.clearTime[2] = DateTime.Now;
        main.Show_Daily();
        TestGame.Click("UI Root/panel_팝업영역/PopupDailyQuest(Clone)/Hard");
        TestGame.Frames(1);
        // The refused request closes the daily popup and leaves no popup open, and the popup can
        // still be opened again afterwards.
        Assert.Equal(0, main.m_PopupParent.transform.childCount);
        main.Show_Daily();
        Assert.NotNull(GameObject.Find("UI Root/panel_팝업영역/PopupDailyQuest(Clone)"));
    }

    [Fact]
    public void ThirdClearOfASessionShowsAnInterstitial()
    {
        System.Collections.Generic.List<string> asked = new System.Collections.Generic.List<string>();
        // Records the place of every ad request sent through the event system.
        G.EventSystem.RegisterListener<OnShowAd>(e => asked.Add(e.Place));
        ClearFirstPlay();
        for (int i = 2; i <= 3; i++)
        {
            // The clear counter stands at one less than the clear about to come, and no ad has
            // been asked for yet.
            Assert.Equal(i - 1, PlayerPrefs.GetInt("ad_clear_stage"));
            Assert.Empty(asked);
            TestGame.Click("UI Root/Result/Home");
            TestGame.Click("UI Root/Episode/Play");
            TestGame.Click("UI Root/Stage/Play");
            Solve();
            Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/Result") != null));
        }
        // Both ask for one: StageEnd's and ClearStage's (the later of two at once is counted unfilled).
        Assert.Equal(0, PlayerPrefs.GetInt("ad_clear_stage"));
        // The third clear sends two requests, one for each place name.
        Assert.True(TestGame.WaitUntil(() => asked.Count == 2));
        Assert.Contains("전면광고", asked);
        Assert.Contains("전면광고 테스트", asked);
    }

    [Fact]
    public void TitleMusicPlaysAndGameTracksSwitchOnTheSamePlayer()
    {
        ToTitle();
        AudioSource audio = GameObject.Find("BGM").GetComponent<AudioSource>();
        // The title plays its own track on the same BGM AudioSource that the game scene later
        // reuses.
        Assert.Equal("b00_title", audio.clip.name);
        Assert.True(audio.isPlaying);
        GameObject.Find("UI Root").GetComponent<SceneMain>().Show_Tutorial();
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/Game") != null));
        // Starting the tutorial from the title switches the clip on that same source.
        Assert.Equal("b01_normal", audio.clip.name);
    }

    [Fact]
    public void StagesOfTheLastEpisodesPlayAfterUnlockAll()
    {
        ClearFirstPlay();
        GameObjectCommands.Clear(null);
        // 3-1 plays maze 2, which has a second part.
        foreach (var (episodes, stages, label, parts) in new[] { (2, 0, "3-1", 2), (17, 79, "20-80", 1) })
        {
            TestGame.Click("UI Root/Result/Home");
            for (int i = 0; i < episodes; i++) TestGame.Click("UI Root/Episode/Next");
            TestGame.Click("UI Root/Episode/Play");
            for (int i = 0; i < stages; i++) TestGame.Click("UI Root/Stage/Next");
            TestGame.Click("UI Root/Stage/Play");
            Assert.Equal(label, GameObject.Find("UI Root/Game/Stage").GetComponent<UILabel>().text);
            // One Solve for each maze part, since each part ends with gameStarted going false.
            for (int i = 0; i < parts; i++) Solve();
            Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/Result") != null));
        }
    }
}
