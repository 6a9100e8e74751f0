using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Sign-in, achievements, billing, ads, Tapjoy, notifications and the Android calls through MainTestScene's buttons as
// the host builds the scene (the SDK stand-ins answer); each result is read from the native dialog the scene prints.
public class SdkTests : IDisposable
{
    /// <summary>
    /// Holds every console line written during one test; Shows and the Contains check in the
    /// main-scene test search this text.
    /// </summary>
    readonly StringWriter m_out = new StringWriter();
    /// <summary>
    /// The real console writer, kept so Dispose can restore it after the test.
    /// </summary>
    readonly TextWriter m_console = Console.Out;
    /// <summary>
    /// Offset into m_out's text where the next Shows search starts; it only moves forward, so text
    /// already matched can't match again.
    /// </summary>
    int m_from;

    public SdkTests()
    {
        // The Synchronized wrapper serializes writes, so lines written from other threads don't
        // interleave inside the shared StringWriter.
        Console.SetOut(TextWriter.Synchronized(m_out));
    }

    public void Dispose()
    {
        Console.SetOut(m_console);
        foreach (string v in new[] { "UNITY_TAPJOY_OFFER", "UNITY_INSTALLED_PACKAGES", "UNITY_INSTALL_REFERRER", "UNITY_FB_FRIENDS" })
            Environment.SetEnvironmentVariable(v, null);
        StandIns.SdkSettings.NoFill = false;
    }

    // A new app start on a fresh device: G builds its managers again when the scene enables.
    static void Open()
    {
        // The setter is non-public, so reflection with nonPublic true is needed; setting false
        // before Start makes the scene enable run its first-start path again.
        typeof(G).GetProperty("IsInitialized").GetSetMethod(true).Invoke(null, new object[] { false });
        TestGame.Start("MainTestScene");
        // Tests begin only after billing reports loaded, so purchase buttons never act on an
        // unloaded store.
        Assert.True(TestGame.WaitUntil(() => G.Pay.IsLoaded()));
    }

    static void Click(string button)
    {
        TestGame.Click("UI Root/Buttons/" + button + "Button");
    }

    static string Label(string path)
    {
        return GameObject.Find("UI Root/" + path).GetComponent<UILabel>().text;
    }

    // Waits until the dialog (or other printed line) comes after the ones already seen.
    void Shows(string text, float seconds = 10)
    {
        int at = -1;
        bool shown = TestGame.WaitUntil(() => (at = m_out.ToString().IndexOf(text, m_from, StringComparison.Ordinal)) >= 0, seconds);
        // The failure message lists only the output not yet matched, which is the part that should
        // have held the text.
        Assert.True(shown, "not shown: " + text + "\n" + m_out.ToString().Substring(m_from));
        // Skips past the match. For example, with output "A B A", a first Shows("A") matches
        // offset 0 and a second matches offset 4.
        m_from = at + text.Length;
    }

    [Fact]
    public void FacebookAndGoogleSignInAndOutChangeTheButtonLabels()
    {
        Open();
        Click("FacebookLogin");
        Shows("[Dialog] 페이스북 로그인: 성공");
        Assert.Equal("페북 로그아웃", Label("Buttons/FacebookLoginButton/Label"));
        Click("FacebookLogin");
        Assert.Equal("페북 로그인", Label("Buttons/FacebookLoginButton/Label"));
        Assert.False(G.Platform.IsAuth(ServiceType.Facebook));

        Click("GoogleLogin");
        Shows("[Dialog] 구글 로그인: 성공");
        Assert.Equal("구글 로그아웃", Label("Buttons/GoogleLoginButton/Label"));
        string id = G.Platform.GetId(ServiceType.Google);
        Click("GoogleLogin");
        Assert.Equal("구글 로그인", Label("Buttons/GoogleLoginButton/Label"));
        Assert.False(G.Platform.IsAuth(ServiceType.Google));
        Click("GoogleLogin");
        Shows("[Dialog] 구글 로그인: 성공");
        Assert.Equal(id, G.Platform.GetId(ServiceType.Google));
    }

    [Fact]
    public void ProfilePanelShowsTheSignedInPlayer()
    {
        Open();
        Click("ShowGoogleInfo");
        Shows("[Dialog] 구글 정보보기: 구글 로그인 필요");
        Click("GoogleLogin");
        Shows("구글 로그인: 성공");
        Click("ShowGoogleInfo");
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/SocialInfoPanel") != null));
        Assert.Equal(G.Platform.GetId(ServiceType.Google), Label("SocialInfoPanel/Id"));
        Assert.NotNull(GameObject.Find("UI Root/SocialInfoPanel/Profile").GetComponent<UITexture>().mainTexture);
        Click("HideSocialInfo");
        Assert.Null(GameObject.Find("UI Root/SocialInfoPanel"));

        Click("FacebookInvite");
        Shows("[Dialog] 페이스북 친구초대: 페이스북 로그인 필요");
        Click("FacebookLogin");
        Shows("페이스북 로그인: 성공");
        Click("FacebookInvite");
        Shows("[Dialog] 페이스북 초대수: 0명");
        Click("ShowFacebookInfo");
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/SocialInfoPanel") != null));
        Assert.Equal(G.Platform.GetId(ServiceType.Facebook), Label("SocialInfoPanel/Id"));
    }

    [Fact]
    public void AchievementsAndScoresQueuedWhileSignedOutAreSentAfterGoogleSignIn()
    {
        Open();
        GameSupportBase game = G.Platform.Game;
        game.AddAchievementValue("Achievement1_Step10000", 1000);
        game.SetAchievementReveal("Achievement2_Hiding");
        game.AddAchievementValue("Achievement3_Normal", 1);
        game.SetAchievementUnlock("Achievement4_Normal");
        game.SetAchievementComplete("Achievement5_Normal");
        Click("TestAchievement");
        Shows("[Dialog] 업적테스트:");
        Click("TestLeaderBoardScore");
        // The five queued entries each end with '^', so splitting gives six parts, the sixth being
        // whatever follows the last '^'.
        Assert.Equal(6, Net_ST.I.LOADTEXT("AchievementSaveListKey", "").Split('^').Length);
        Assert.StartsWith("Achievement1_Step10000,Add,1000^Achievement2_Hiding,Reveal,0^Achievement3_Normal,Add,1^Achievement4_Normal,Unlock,0^Achievement5_Normal,Complete,0^",
            Net_ST.I.LOADTEXT("AchievementSaveListKey", ""));
        // Both score clicks were made while signed out. Only one entry is kept for the board,
        // holding 50000.
        Assert.Equal("LeaderboardId,50000", Net_ST.I.LOADTEXT("LeaderboardSaveMapKey", ""));

        Click("GoogleLogin");
        Shows("구글 로그인: 성공");
        // The "x" default tells a missing key apart from one cleared to empty; sign-in must leave
        // both keys present and empty.
        Assert.Equal("", Net_ST.I.LOADTEXT("AchievementSaveListKey", "x"));
        Assert.Equal("", Net_ST.I.LOADTEXT("LeaderboardSaveMapKey", "x"));
        GameSettings s = G.GameSettings;
        Assert.True(GooglePlayManager.Instance.GetAchievement(s.AchievementTable["Achievement1_Step10000"].GoogleId).CurrentSteps >= 1000);
        Assert.True(GooglePlayManager.Instance.GetAchievement(s.AchievementTable["Achievement2_Hiding"].GoogleId).IsRevealed);
        Assert.True(GooglePlayManager.Instance.GetAchievement(s.AchievementTable["Achievement4_Normal"].GoogleId).IsUnlocked);

        Click("TestLeaderBoardScore");
        Click("ShowLeaderBoard");
        // The score was submitted once after sign-in, and the leaderboard UI reports that best
        // value of 50000.
        Shows("[GooglePlay] leaderboard UI " + s.LeaderboardTable["LeaderboardId"].GoogleId + ": best 50000");
        bool? shown = null;
        G.Platform.StartCoroutine(game.ProcessShowLeaderboardUi("LeaderboardId", r => shown = r));
        Shows("[GooglePlay] leaderboard UI " + s.LeaderboardTable["LeaderboardId"].GoogleId);
        Assert.True(TestGame.WaitUntil(() => shown == true));
    }

    [Fact]
    public void UnpaidPurchasesFailAndNothingIsOwnedOrRestored()
    {
        Open();
        Click("ConsumablePurchase");
        Shows("[Dialog]  결제: 실패");
        Click("NotConsumablePurchase");
        Shows("[Dialog]  결제: 실패");
        Click("CheckPurchase");
        Shows("[Dialog] 결제 체크: 구매되지 않음");
        Click("PurchaseRestore");
        Shows("[Dialog] 결제 복구: 복구할게 없음");
        Click("PurchaseInit");
        Shows("[Dialog] 결제 초기화: 초기화 전의 상태: True");

        // Billing unavailable at start: the init button connects again once it is available.
        typeof(G).GetProperty("IsInitialized").GetSetMethod(true).Invoke(null, new object[] { false });
        TestGame.Start("MainTestScene");
        // Billing is unavailable for five frames while the scene starts, so the start-up connect
        // fails; the init click then reports False as the state before init.
        AndroidInAppPurchaseManager.Unavailable = true;
        TestGame.Frames(5);
        AndroidInAppPurchaseManager.Unavailable = false;
        Click("PurchaseInit");
        Shows("[Dialog] 결제 초기화: 초기화 전의 상태: False");
        Assert.True(TestGame.WaitUntil(() => G.Pay.IsLoaded()));
    }

    [Fact]
    public void PaidPurchasesAreVerifiedByTheServerAndTheNonConsumableIsOwned()
    {
        TestServer.Start();
        // Init pressed again before billing answered the first: each purchase is still handled once.
        typeof(G).GetProperty("IsInitialized").GetSetMethod(true).Invoke(null, new object[] { false });
        TestGame.Start("MainTestScene");
        Click("PurchaseInit");
        Assert.True(TestGame.WaitUntil(() => G.Pay.IsLoaded()));
        // Connecting and then joining and logging in gives the purchases a signed-in session for
        // the server to verify them against.
        Net_ST.I.Connect(false, G.Pay);
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.IsConnect()));
        bool joined = false;
        // The coroutine is hosted on G.Pay's component; the flag is set only after both calls in
        // Join have finished.
        G.Pay.StartCoroutine(Join(() => joined = true));
        Assert.True(TestGame.WaitUntil(() => joined));

        // Without marking the SKU as paid, the purchase fails, as in the unpaid test.
        AndroidInAppPurchaseManager.MarkPaid(G.GameSettings.InAppProductTable["InAppProductConsumableTest"].GoogleSku);
        Click("ConsumablePurchase");
        // Restore pressed while the purchase is still being handled fails and leaves the purchase to finish.
        Assert.True(TestGame.WaitUntil(() => AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count > 0));
        Click("PurchaseRestore");
        Shows("[Dialog] 결제 복구: 실패");
        Shows("consumable_test 결제: 성공");
        Click("CheckPurchase");
        // A consumable purchase is used up, so the check still reports not purchased.
        Shows("구매되지 않음");
        AndroidInAppPurchaseManager.MarkPaid(G.GameSettings.InAppProductTable["InAppProductNonConsumableTest"].GoogleSku);
        Click("NotConsumablePurchase");
        // The pay log line must come before the success dialog, because Shows matches in order.
        Shows("[PAY_LOG]");
        Shows("remove_ads 결제: 성공");
        Click("CheckPurchase");
        Shows("[Dialog] 결제 체크: 구매됨");
        Click("PurchaseRestore");
        Shows("[Dialog] 결제 복구: 복구 성공: InAppProductNonConsumableTest");
    }

    /// <summary>
    /// Runs QUICK_JOIN to its end before QUICK_LOGIN starts, since each nested coroutine is yielded
    /// on, and then calls done.
    /// </summary>
    static IEnumerator Join(Action done)
    {
        yield return G.Pay.StartCoroutine(Net_ST.I.QUICK_JOIN());
        yield return G.Pay.StartCoroutine(Net_ST.I.QUICK_LOGIN());
        done();
    }

    [Fact]
    public void InterstitialAndRewardVideoOpenRewardAndCloseOrHaveNoFill()
    {
        // Set before Open so that the ad loads made at start-up already get no fill.
        StandIns.SdkSettings.NoFill = true;
        Open();
        int filled = 0, unfilled = 0, rewarded = 0;
        G.EventSystem.RegisterListener<OnShowAd>(e => { if (e.IsFilled) filled++; else unfilled++; });
        G.EventSystem.RegisterListener<OnRewardAd>(e => rewarded++);
        Click("RewardVideoAd");
        Shows("[Dialog] 리워드 동영상 광고: 실패");
        Click("InterstitialAd");
        // Two no-fill events are expected: one from the reward video and one from the
        // interstitial.
        Assert.True(TestGame.WaitUntil(() => unfilled == 2));

        StandIns.SdkSettings.NoFill = false;
        Click("InterstitialAd");
        Assert.True(TestGame.WaitUntil(() => filled == 1));
        Assert.True(TestGame.WaitUntil(() => G.Ads.InterstitialAd.State == CustomInterstitialAd.AdState.Loaded));
        Click("RewardVideoAd");
        Shows("[Dialog] 리워드 동영상 광고: 성공");
        // One fill from the interstitial and one from the reward video gives 2; the single
        // successful reward video gives rewarded 1.
        Assert.Equal(2, filled);
        Assert.Equal(1, rewarded);

        // A second show asked for while one is up answers no reward at once; the first still rewards.
        Assert.True(TestGame.WaitUntil(() => G.Ads.RewardVideoAd.State == CustomRewardVideoAd.AdState.Loaded));
        Click("RewardVideoAd");
        Click("RewardVideoAd");
        Shows("[Dialog] 리워드 동영상 광고: 실패");
        Shows("[Dialog] 리워드 동영상 광고: 성공");
    }

    [Fact]
    public void FacebookNativeBannerAndCoverAreShownClickedAndHidden()
    {
        Open();
        Click("ShowFacebookBanner");
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/FbNativeAdBanner/View") != null));
        Assert.False(string.IsNullOrEmpty(Label("FbNativeAdBanner/View/Title")));
        Click("ShowFacebookCover");
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root/FbNativeAdCover/View") != null));
        Assert.NotNull(GameObject.Find("UI Root/FbNativeAdCover/View/Cover").GetComponent<UITexture>().mainTexture);
        // The ad's action button is clicked by its full path, because it lies outside UI
        // Root/Buttons and the Click helper can't reach it.
        TestGame.Click("UI Root/FbNativeAdCover/View/ActionButton");
        Shows("[Dialog] 광고 클릭됨: Type: Native, Place: 페북 커버광고 테스트");
        Click("HideFacebook");
        Assert.Null(GameObject.Find("UI Root/FbNativeAdBanner"));
        Assert.Null(GameObject.Find("UI Root/FbNativeAdCover"));
    }

    [Fact]
    public void TapjoyOfferwallEarningsAreSpentAndReported()
    {
        Environment.SetEnvironmentVariable("UNITY_TAPJOY_OFFER", "30");
        Open();
        // Currency earned before this start (Tapjoy keeps it) is spent by a check before any wall is shown.
        Click("TapjoyCheck");
        Assert.True(TestGame.WaitUntil(() => TapjoyUnity.Tapjoy.IsConnected));
        // Writes the private static balance by reflection, so a check finds 20 already earned; the
        // dialog must report exactly those 20 as spent.
        typeof(TapjoyUnity.Tapjoy).GetField("_balance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 20);
        Click("TapjoyCheck");
        Shows("[Dialog] 탭조이 차감: 20Jewel");
        Click("Tapjoy");
        Shows("[Dialog] 탭조이 차감: 30Jewel");
        Click("TapjoyCheck");
        // Both earnings were spent already, so the next check spends 0.
        Shows("[Tapjoy] spent 0 Jewel");

        // No offerwall content: the wait gives up and the loading popup goes.
        StandIns.SdkSettings.NoFill = true;
        G.TapjoyManager.StartCoroutine(G.TapjoyManager.ProcessShowPlacement(GameObject.Find("UI Root").transform));
        // The loading popup must exist as soon as the coroutine starts, since Unity runs a
        // coroutine up to its first yield inside StartCoroutine.
        Assert.NotNull(GameObject.Find("UI Root/PopupLoading(Clone)"));
        // 600 frames are waited so that the placement wait has time to give up and remove the
        // popup.
        TestGame.Frames(600);
        Assert.Null(GameObject.Find("UI Root/PopupLoading(Clone)"));
    }

    [Fact]
    public void NotificationsAreScheduledAndCancelled()
    {
        Open();
        Click("LocalNotification");
        Shows("[Dialog] 로컬 푸시: 7초뒤 푸시 예약됨");
        Click("LocalNotification");
        Assert.Equal(2, NotificationManager.GetAllLocalNotificationIds().Count());
        // Reloading the scene checks that the cancel buttons find notifications scheduled before
        // the scene loaded.
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainTestScene");
        TestGame.Frames(3);
        Click("CancelRecentLocalNotification");
        Shows("[Dialog] 로컬 푸시: 최근 로컬푸시 취소됨");
        // Of the two scheduled notifications, cancelling the most recent leaves one.
        Assert.Single(NotificationManager.GetAllLocalNotificationIds());
        Click("CancelAllLocalNotification");
        Shows("[Dialog] 로컬 푸시: 전부 취소됨");
        Assert.Empty(NotificationManager.GetAllLocalNotificationIds());
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainTestScene");
        TestGame.Frames(3);
        Click("CancelRecentLocalNotification");
        Shows("[Dialog] 로컬 푸시: 예약된 로컬푸시가 없습니다.");
    }

    [Fact]
    public void SaturdayRemindersAreScheduledFourWeeksAheadAt1230()
    {
        Open();
        STD.I.OPTION_NOTI = true;
        // Switching the option on schedules the reminders; their fire dates are read back from the
        // pending list.
        var dates = Singleton<AndroidNotificationManager>.Instance.LoadPendingNotifications(false).Select(p => p.fireDate).ToList();
        Assert.Equal(4, dates.Count);
        // Each date must be a Saturday within 2 seconds of 12:30, the local date plus 12.5 hours.
        Assert.All(dates, d => Assert.True(d.DayOfWeek == DayOfWeek.Saturday && Math.Abs((d - d.Date.AddHours(12.5)).TotalSeconds) < 2));
        // Weekly dates put the fourth 21 days after the first (7, 14 and 21). Precision 0 rounds
        // the value, so small time drift within the day still passes.
        Assert.Equal(21, (dates[3] - dates[0]).TotalDays, 0);
        STD.I.OPTION_NOTI = false;
        Assert.Empty(NotificationManager.GetAllLocalNotificationIds());
    }

    [Fact]
    public void AndroidCallsAnswerFromTheDeviceSettings()
    {
        // The installed-package list is comma-separated; the second entry is the package the check
        // button asks about.
        Environment.SetEnvironmentVariable("UNITY_INSTALLED_PACKAGES", "com.other,com.sampledev.pps_g");
        Open();
        Click("CheckAppInstalled");
        Shows("[Dialog] 아빠와 징검다리: 설치됨");
        Environment.SetEnvironmentVariable("UNITY_INSTALLED_PACKAGES", "com.other");
        Click("CheckAppInstalled");
        Shows("[Dialog] 아빠와 징검다리: 설치되지 않음");
        Click("Share");
        Shows("[Share] 공유하기: 공유하기 테스트");
        Click("ShowInstallReferrerString");
        // Before the variable is set, the referrer dialog reports that there is none.
        Shows("[Dialog] 리퍼러: 없음");
        Environment.SetEnvironmentVariable("UNITY_INSTALL_REFERRER", "utm_source=test");
        Click("ShowInstallReferrerString");
        Shows("[Dialog] 리퍼러: utm_source=test");
    }

    [Fact]
    public void MainSceneFreeBoxShareAndAchievementsGoThroughTheSdksAndAdsAreLogged()
    {
        TestServer.Start();
        typeof(G).GetProperty("IsInitialized").GetSetMethod(true).Invoke(null, new object[] { false });
        TestGame.Start("CiScene");
        SceneMain main = null;
        // The start popups (banner, recommendations, attendance) are closed as a player would.
        Assert.True(TestGame.WaitUntil(() =>
        {
            GameObject root = GameObject.Find("UI Root");
            main = root == null ? null : root.GetComponent<SceneMain>();
            if (main == null) return false;
            Transform popups = main.m_PopupParent.transform;
            for (int i = 0; i < popups.childCount; i++)
                foreach (string b in new[] { "Btn_Close", "Btn_No", "Btn_Ok" })
                    if (popups.GetChild(i).Find(b) != null) popups.GetChild(i).Find(b).gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            return main.m_UI_SATATE == SceneMain.UI_STATE.READY_TOUCH;
        }, 30));
        // Inventory values are taken before the free box, so the changes can be checked: 30 more
        // gems and one less heart2.
        int gem = Net_ST.I.INVEN_GEM, heart2 = Net_ST.I.INVEN_HEART2;
        TestGame.Click("UI Root/Buttons/Show_Gacha");
        Shows("[PAY_AD_LOG] ");
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.INVEN_GEM == gem + 30));
        Assert.Equal(heart2 - 1, Net_ST.I.INVEN_HEART2);
        // Contains searches all output, because the start line may be printed before the pay-ad
        // log that Shows just moved past.
        Assert.Contains("movie_s 동영상 광고 - 무료상자 1", m_out.ToString());
        Shows("movie_e 동영상 광고 - 무료상자 1");
        TestGame.Click("UI Root/Buttons/Show_Message");
        Shows("[Share] ");
        TestGame.Click("UI Root/Buttons/Show_Achievement");
        Shows("[GooglePlay] achievements UI");
    }

    [Fact]
    public void LocalFileSaveFailsOfflineAMissingFileDoesNotLoadAndTheSceneGoesBackToMain()
    {
        Open();
        // A request without a URL ends as loaded with nothing, as a failed download does.
        DownloadRequest download = new DownloadRequest(null);
        Texture2DRequest texture = new Texture2DRequest("");
        G.ResourceManager.StartCoroutine(G.ResourceManager.ProcessDownloadFile(download));
        G.ResourceManager.StartCoroutine(G.ResourceManager.ProcessLoadTextureFromUrl(texture));
        TestGame.Frames(1);
        Assert.True(download.IsLoaded && texture.IsLoaded);
        Click("LoadLocal");
        Shows("[Dialog] 로드: 파일 로드 실패");
        Click("SaveLocal");
        // The save waits for a download that can't happen offline, so it gets a 70-second limit
        // instead of the default 10.
        Shows("[Dialog] 저장: 다운로드 실패", 70);
        Click("LoadMainScene");
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("UI Root") != null && GameObject.Find("UI Root").GetComponent<SceneMain>() != null));
        // The test scene's button being gone confirms that the main scene replaced MainTestScene
        // and wasn't added beside it.
        Assert.Null(GameObject.Find("UI Root/Buttons/LoadMainSceneButton"));
    }

    [Fact]
    public void GoogleAchievementStepsComeFromTheAchievementTableAndStopAtTheTotal()
    {
        Open();
        G.Platform.Game.AddAchievementValue("Achievement1_Step10000", 1000);
        Click("GoogleLogin");
        // The trailing newline makes sure the line ends at 1000/10000, with no unlocked suffix.
        Shows("[GooglePlay] achievement achievement_step_10000 +1000: 1000/10000\n");
        G.Platform.Game.AddAchievementValue("Achievement1_Step10000", 9500);
        // 1000 plus 9500 would be 10500, but the steps stop at the 10000 total, and reaching it
        // unlocks the achievement.
        Shows("+9500: 10000/10000 unlocked");
    }

    [Fact]
    public void FacebookInviteGoesToTheFriendsWhoDoNotUseTheApp()
    {
        // Three friend ids are given, and the invite dialog must count all 3.
        Environment.SetEnvironmentVariable("UNITY_FB_FRIENDS", "101,102,103");
        Open();
        Click("FacebookLogin");
        Shows("페이스북 로그인: 성공");
        Click("FacebookInvite");
        Shows("[Dialog] 페이스북 초대수: 3명");
    }
}
