/*
 * Test screen whose button handlers exercise the platform services behind G: sign-in, file
 * download and storage, achievements and leaderboards, Tapjoy, in-app purchases, local
 * notifications, interstitial, reward and native ads, and social profile info. Most handlers start
 * a coroutine that yields on a G service coroutine, which fills a result object; the outcome is
 * then reported through G.ShowNativeDialog. OnEnable initializes G and subscribes to Tapjoy spend
 * and ad click events, and OnDisable drops those subscriptions. Awake disables the Game Center
 * button and loads the ids of local notifications that are already scheduled.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

#pragma warning disable 618

public class MainTestScene : MonoBehaviour
{
    /// <summary>
    /// Scene views for the native ads and the social info panel, shown and hidden by the handlers
    /// below.
    /// </summary>
    public FbNativeAdBanner FbNativeAdBanner;
    public FbNativeAdCover FbNativeAdCover;
    public SocialInfoPanel SocialInfoPanel;

    /// <summary>
    /// These labels are rewritten after each sign-in toggle to show the current state.
    /// </summary>
    public UILabel FbLoginButtonLabel;
    public UILabel GoogleLoginButtonLabel;
    public UILabel GameCenterLoginButtonLabel;
    public UIButton GoogleLoginButton;
    public UIButton GameCenterLoginButton;

    /// <summary>
    /// Ids of scheduled local notifications, filled in Awake; notifications scheduled later from
    /// this screen are added here.
    /// </summary>
    private List<int> _localNotifications = new List<int>();

    private void OnEnable()
    {
        // G.Init runs before G.EventSystem is touched; the two listeners are paired with the
        // UnregisterListenerAll(this) call in OnDisable.
        G.Init();
        G.EventSystem.RegisterListener<OnSpendTapjoyCurrency>(OnSpendTapjoyCurrency);
        G.EventSystem.RegisterListener<OnClickAd>(OnClickAd);
    }

    private void OnDisable()
    {
        G.EventSystem.UnregisterListenerAll(this);
    }

    private void Awake()
    {
        // Awake runs before OnEnable, so the button is disabled and the id list filled before
        // G.Init.
        GameCenterLoginButton.state = UIButtonColor.State.Disabled;
        _localNotifications = NotificationManager.GetAllLocalNotificationIds().ToList();
    }

    private void OnSpendTapjoyCurrency(OnSpendTapjoyCurrency e)
    {
        var title = "탭조이 차감";
        // A balance of 30 gives the message "30Jewel".
        var message = string.Format("{0}Jewel", e.Balance);
        Debug.Log(title + " :: " + message);
        G.ShowNativeDialog(title, message);
    }

    private void OnClickAd(OnClickAd e)
    {
        var title = "광고 클릭됨";
        // Prints the enum name of Type next to Place.
        var message = string.Format("Type: {0}, Place: {1}", e.Type, e.Place);
        Debug.Log(title + " :: " + message);
        G.ShowNativeDialog(title, message);
    }

    public void OnFacebookLoginButtonClicked()
    {
        Debug.Log("OnFacebookLoginButtonClicked");

        // Toggles the sign-in state. If signed in, it logs out at once and resets the label;
        // otherwise auth runs, and the label changes only on success, staying as it was on
        // failure.
        if (G.Platform.IsAuth(ServiceType.Facebook))
        {
            G.Platform.LogoutAuth(ServiceType.Facebook);
            FbLoginButtonLabel.text = "페북 로그인";
        }
        else
        {
            StartCoroutine(ProcessStartAuth(ServiceType.Facebook, result =>
            {
                if (result.IsSuccess)
                    FbLoginButtonLabel.text = "페북 로그아웃";
            }));
        }
    }

    public void OnGoogleLoginButtonClicked()
    {
        Debug.Log("OnGoogleLoginButtonClicked");

        if (G.Platform.IsAuth(ServiceType.Google))
        {
            G.Platform.LogoutAuth(ServiceType.Google);
            GoogleLoginButtonLabel.text = "구글 로그인";
        }
        else
        {
            StartCoroutine(ProcessStartAuth(ServiceType.Google, result =>
            {
                if (result.IsSuccess)
                    GoogleLoginButtonLabel.text = "구글 로그아웃";
            }));
        }
    }

    public void OnGameCenterLoginButtonClicked()
    {
        Debug.Log("OnGameCenterLoginButtonClicked");

        // Game Center has no logout here, so an already signed-in user only gets a dialog.
        if (!G.Platform.IsAuth(ServiceType.GameCenter))
        {
            StartCoroutine(ProcessStartAuth(ServiceType.GameCenter, result =>
            {
                if (result.IsSuccess)
                    GameCenterLoginButtonLabel.text = "게임센터 로그인 완료";
            }));
        }
        else
        {
            G.ShowNativeDialog("게임센터", "게임센터는 로그아웃이 없습니다.");
        }
    }

    private IEnumerator ProcessStartAuth(ServiceType serviceType, Action<AuthResult> completeAction = null)
    {
        // authResult is filled in by G.Platform.ProcessAuth while this coroutine waits on it.
        var authResult = new AuthResult();

        yield return StartCoroutine(G.Platform.ProcessAuth(serviceType, authResult));

        // The caller's callback runs before the summary dialog, on success and failure alike.
        if (completeAction != null)
            completeAction(authResult);

        // Any other service type leaves the name empty in the dialog title.
        var serviceTypeName = string.Empty;
        switch (serviceType)
        {
            case ServiceType.Facebook: serviceTypeName = "페이스북"; break;
            case ServiceType.Google: serviceTypeName = "구글"; break;
            case ServiceType.GameCenter: serviceTypeName = "게임센터"; break;
        }

        G.ShowNativeDialog(string.Format("{0} 로그인", serviceTypeName), authResult.IsSuccess ? "성공" : "실패");
    }

    public void OnSaveLocalButtonClicked()
    {
        Debug.Log("OnSaveLocalButtonClicked");
        var baseUrl = "http://cdn.gamefiles.example/ps/";
        var basePath = "Data/";
        var fileName = "VersionTable.csv";
        // Both base strings end in '/', so Path.Combine appends the file name without adding a
        // separator.
        StartCoroutine(ProcessSaveLocal(Path.Combine(baseUrl, fileName), Path.Combine(basePath, fileName)));
    }

    private IEnumerator ProcessSaveLocal(string url, string path)
    {
        var downloadRequest = new DownloadRequest(url);
        yield return StartCoroutine(G.ResourceManager.ProcessDownloadFile(downloadRequest, 60f));

        // Null or empty text counts as a failed download, and nothing is written.
        if (string.IsNullOrEmpty(downloadRequest.Text))
        {
            G.ShowNativeDialog("저장", "다운로드 실패");
            yield break;
        }

        // SaveTextInFile reports success as a bool, which picks the dialog text.
        if (G.ResourceManager.SaveTextInFile(path, downloadRequest.Text))
        {
            G.ShowNativeDialog("저장", "성공");
        }
        else
        {
            G.ShowNativeDialog("저장", "파일로 저장 실패");
        }
    }

    public void OnLoadLocalButtonClicked()
    {
        Debug.Log("OnLoadLocalButtonClicked");

        var basePath = "Data/";
        var fileName = "VersionTable.csv";

        // Reads, synchronously, the same relative path that OnSaveLocalButtonClicked writes.
        var loadText = G.ResourceManager.LoadTextInFile(Path.Combine(basePath, fileName));
        if (string.IsNullOrEmpty(loadText))
        {
            G.ShowNativeDialog("로드", "파일 로드 실패");
            return;
        }
        // Shows the text up to the first newline and the full character count; e.g. a,b\nc,d gives
        // FirstLine a,b and Length 7.
        G.ShowNativeDialog("로드", "FirstLine: " + loadText.Split('\n')[0].TrimEnd('\n') + "\nLength: " + loadText.Length);
    }

    public void OnShowAchievementButtonClicked()
    {
        Debug.Log("OnShowAchievementButtonClicked");

        G.Platform.Game.ShowAchievementsUi(null);
    }

    public void OnShowLeaderBoardButtonClicked()
    {
        Debug.Log("OnShowLeaderBoardButtonClicked");

        G.Platform.Game.ShowLeaderboardUi("LeaderboardId");
    }

    public void OnTestAchievementButtonClicked()
    {
        Debug.Log("OnTestAchievementButtonClicked");

        // The int overload of Random.Range excludes the max, so i is 1 to 5 and each value has a
        // case.
        var i = UnityEngine.Random.Range(1, 6);
        switch (i)
        {
            case 1: G.Platform.Game.AddAchievementValue("Achievement1_Step10000", 1000); break;
            case 2: G.Platform.Game.SetAchievementReveal("Achievement2_Hiding"); break;
            case 3: G.Platform.Game.AddAchievementValue("Achievement3_Normal", 1); break;
            case 4: G.Platform.Game.SetAchievementUnlock("Achievement4_Normal"); break;
            case 5: G.Platform.Game.SetAchievementComplete("Achievement5_Normal"); break;
        }
        // The dialog shows which of the five actions ran.
        G.ShowNativeDialog("업적테스트", i.ToString());
    }

    public void OnTestLeaderBoardScoreButtonClicked()
    {
        Debug.Log("OnAddLeaderBoardScoreButtonClicked");

        // Reports a fixed score of 50000 to the same leaderboard id that
        // OnShowLeaderBoardButtonClicked opens.
        G.Platform.Game.ReportLeaderboardScore("LeaderboardId", 50000L);
    }

    public void OnTapjoyButtonClicked()
    {
        Debug.Log("OnTapjoyButtonClicked");

        // Starts TapjoyManager's connect, content request and show sequence; spends then arrive as
        // OnSpendTapjoyCurrency.
        G.TapjoyManager.ShowPlacement();
    }

    public void OnTapjoyCheckButtonClicked()
    {
        Debug.Log("OnTapjoyCheckButtonClicked");

        // Connects if needed; otherwise it requests the balance, which ends in
        // OnSpendTapjoyCurrency when there is any.
        G.TapjoyManager.Check();
    }

    public void OnCheckAppInstalledButtonClicked()
    {
        Debug.Log("OnCheckAppInstalledButtonClicked");

        // Asks the device whether the given package id is installed.
        G.ShowNativeDialog("아빠와 징검다리", Device.CheckAppInstalled("com.sampledev.pps_g") ? "설치됨" : "설치되지 않음");
    }

    public void OnShareButtonClicked()
    {
        Debug.Log("OnShareButtonClicked");

        Device.ShareText("공유하기", "공유하기 테스트");
    }

    public void OnConsumablePurchaseButtonClicked()
    {
        Debug.Log("OnConsumablePurchaseButtonClicked");
        // The two purchase buttons differ only in product key: consumable versus non-consumable.
        StartCoroutine(ProcessPurchase("InAppProductConsumableTest"));
    }

    public void OnNotConsumablePurchaseButtonClicked()
    {
        Debug.Log("OnNotConsumablePurchaseButtonClicked");
        StartCoroutine(ProcessPurchase("InAppProductNonConsumableTest"));
    }

    public void OnCheckPurchaseButtonClicked()
    {
        Debug.Log("OnCheckPurchaseButtonClicked");

        // Checks ownership of the non-consumable test product only.
        G.ShowNativeDialog("결제 체크", G.Pay.CheckPurchased("InAppProductNonConsumableTest") ? "구매됨" : "구매되지 않음");
    }

    public void OnPurchaseRestoreButtonClicked()
    {
        Debug.Log("OnPurchaseRestoreButtonClicked");

        // Restore takes two callbacks. For the first, success shows the nothing-to-restore text
        // and failure a failure text; the second reports a result carrying an InAppProductKey.
        G.Pay.Restore(result =>
            G.ShowNativeDialog("결제 복구", result.IsSuccess ? "복구할게 없음" : "실패"),
        result =>
            G.ShowNativeDialog("결제 복구", result.IsSuccess ? "복구 성공: " + result.InAppProductKey : "복구 실패: " + result.InAppProductKey));
    }

    public void OnPurchaseInitButtonClicked()
    {
        Debug.Log("OnPurchaseInitButtonClicked");

        // IsLoaded is read before Init, so the dialog shows the state before initialization.
        G.ShowNativeDialog("결제 초기화", "초기화 전의 상태: " + G.Pay.IsLoaded());
        G.Pay.Init();
    }

    private IEnumerator ProcessPurchase(string productKey)
    {
        // Stops with a dialog when purchasing is disabled, without starting the buy.
        if (!G.Pay.IsPurchaseEnabled())
        {
            G.ShowNativeDialog("인앱 결제", "인앱결제 기능이 비활성화 되어있습니다.");
            yield break;
        }

        // transform and an empty string are passed through to ProcessBuyItem; the callback runs
        // PurchasedAction and then shows the result dialog.
        yield return StartCoroutine(G.Pay.ProcessBuyItem(productKey, transform, string.Empty, result =>
        {
            PurchasedAction(productKey);
            G.ShowNativeDialog(result.Sku + " 결제", result.IsSuccess ? "성공" : "실패");
        }));
    }

    private void PurchasedAction(string inAppProductKey)
    {
        // Looks the key up in G.GameSettings.InAppProductTable and only logs which reward branch
        // matched; other keys do nothing.
        var productData = G.GameSettings.InAppProductTable[inAppProductKey];

        if (productData.Key == "InAppProductConsumableTest")
        {
            Debug.Log("재화 증가");
        }
        else if (productData.Key == "InAppProductNonConsumableTest")
        {
            Debug.Log("광고 제거");
        }
    }

    public void OnRequestPushPermissionsButtonClicked()
    {
        Debug.Log("OnRequestPushPermissionsButtonClicked");

        NotificationManager.RequestPermissions();
    }

    public void OnLocalNotificationButtonClicked()
    {
        Debug.Log("OnLocalNotificationButtonClicked");

        // after is passed as the delay; the dialog states it in seconds, so 7 here means a push
        // seven seconds out.
        var after = 7;
        // The returned id is appended, so the list holds the Awake ids first, then newer ones in
        // order.
        _localNotifications.Add(NotificationManager.ScheduleLocalNotification("푸시 Title", "푸시 Message", after));
        G.ShowNativeDialog("로컬 푸시", string.Format("{0}초뒤 푸시 예약됨", after));
    }

    public void OnCancelRecentLocalNotificationButtonClicked()
    {
        Debug.Log("OnLocalNotificationButtonClicked");

        // The list is empty when nothing was scheduled at Awake or from this screen since.
        if (_localNotifications.Count == 0)
        {
            G.ShowNativeDialog("로컬 푸시", "예약된 로컬푸시가 없습니다.");
            return;
        }

        // Cancels index 0, the earliest id in the list, then removes it so the next call takes the
        // following one.
        NotificationManager.CancelLocalNotification(_localNotifications.First());
        _localNotifications.RemoveAt(0);

        G.ShowNativeDialog("로컬 푸시", "최근 로컬푸시 취소됨");
    }

    public void OnCancelAllLocalNotificationButtonClicked()
    {
        Debug.Log("OnCancelAllLocalNotificationButtonClicked");

        NotificationManager.CancelAllLocalNotifications();

        G.ShowNativeDialog("로컬 푸시", "전부 취소됨");
    }

    public void OnInterstitialAdButtonClicked()
    {
        Debug.Log("OnInterstitialAdButtonClicked");

        // Starts the interstitial show directly, without going through AdController's counters.
        StartCoroutine(G.Ads.InterstitialAd.ProcessShow("전면광고 테스트"));
    }

    public void OnRewardVideoAdButtonClicked()
    {
        Debug.Log("OnRewardVideoAdButtonClicked");

        // isSuccess from the reward video picks the dialog text; the second argument is the place
        // string.
        StartCoroutine(G.Ads.RewardVideoAd.ProcessShow(isSuccess =>
            G.ShowNativeDialog("리워드 동영상 광고", isSuccess ? "성공" : "실패"),
        "리워드 동영상 광고 테스트"));
    }

    public void OnShowFacebookBannerButtonClicked()
    {
        Debug.Log("OnShowFacebookBannerButtonClicked");

        // Hands the banner view and a place string to FbNativeAdObject.Attach.
        FbNativeAdObject.Attach(FbNativeAdBanner, "페북 배너광고 테스트");
    }

    public void OnShowFacebookCoverButtonClicked()
    {
        Debug.Log("OnShowFacebookCoverButtonClicked");

        FbNativeAdObject.Attach(FbNativeAdCover, "페북 커버광고 테스트");
    }

    public void OnHideFacebookButtonClicked()
    {
        Debug.Log("OnHideFacebookButtonClicked");

        // Deactivates both native ad views, whichever one is up.
        FbNativeAdBanner.gameObject.SetActive(false);
        FbNativeAdCover.gameObject.SetActive(false);
    }

    public void OnFacebookInviteButtonClicked()
    {
        Debug.Log("OnFacebookInviteButtonClicked");

        // Inviting needs a Facebook session; otherwise a dialog only says that login is required.
        if (G.Platform.IsAuth(ServiceType.Facebook))
        {
            StartCoroutine(ProcessFacebookInvite());
        }
        else
        {
            G.ShowNativeDialog("페이스북 친구초대", "페이스북 로그인 필요");
        }
    }

    private IEnumerator ProcessFacebookInvite()
    {
        var inviteResult = new FacebookService.InviteResult();
        // inviteResult is filled while this waits; the dialog then shows the length of
        // inviteResult.Ids, e.g. 3 ids give "3명".
        yield return StartCoroutine(G.Platform.Facebook.ProcessInvite(inviteResult, "페이스북 초대를 하세요.", "테스트", null));

        G.ShowNativeDialog("페이스북 초대수", string.Format("{0}명", inviteResult.Ids.Length));
    }

    public void OnShowFacebookInfoButtonClicked()
    {
        Debug.Log("OnShowFacebookInfoButtonClicked");

        if (G.Platform.IsAuth(ServiceType.Facebook))
        {
            StartCoroutine(ProcessGetSocialInfo(ServiceType.Facebook));
        }
        else
        {
            G.ShowNativeDialog("페이스북 정보보기", "페이스북 로그인 필요");
        }
    }

    public void OnShowGoogleInfoButtonClicked()
    {
        Debug.Log("OnShowGoogleInfoButtonClicked");

        if (G.Platform.IsAuth(ServiceType.Google))
        {
            StartCoroutine(ProcessGetSocialInfo(ServiceType.Google));
        }
        else
        {
            G.ShowNativeDialog("구글 정보보기", "구글 로그인 필요");
        }
    }

    private IEnumerator ProcessGetSocialInfo(ServiceType serviceType)
    {
        var info = new SocialInfo();
        // info is filled by G.Platform.ProcessGetSocialInfo before the labels are set.
        yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(serviceType, info));

        SocialInfoPanel.IdLabel.text = info.Id;
        SocialInfoPanel.NameLabel.text = info.Name;

        // With no ProfileUrl, the image comes from the request object info already carries; with a
        // URL, a new Texture2DRequest loads it through ResourceManager.
        if (string.IsNullOrEmpty(info.ProfileUrl))
        {
            yield return StartCoroutine(info.ProfileRequest.ProcessWaitForLoad());
            SocialInfoPanel.ProfileTexture.mainTexture = info.ProfileRequest.Texture2D;
        }
        else
        {
            var profileRequest = new Texture2DRequest(info.ProfileUrl);
            yield return StartCoroutine(G.ResourceManager.ProcessLoadTextureFromUrl(profileRequest));
            SocialInfoPanel.ProfileTexture.mainTexture = profileRequest.Texture2D;
        }

        // The panel becomes visible only after the id, name and texture are set.
        SocialInfoPanel.gameObject.SetActive(true);
    }

    public void OnHideSocialInfoButtonClicked()
    {
        Debug.Log("OnHideSocialInfoButtonClicked");

        SocialInfoPanel.gameObject.SetActive(false);
    }

    public void OnShowInstallReferrerString()
    {
        Debug.Log("OnShowInstallReferrerString");

        StartCoroutine(G.AndroidNativeObject.ProcessRequestInstallReferrerString(referrerString =>
        {
            // A null or empty referrer string shows a fixed "none" text instead.
            G.ShowNativeDialog("리퍼러", string.IsNullOrEmpty(referrerString) ? "없음" : referrerString);
        }));
    }

    public void OnLoadMainSceneButtonClicked()
    {
        Debug.Log("OnLoadMainSceneButtonClicked");

        // Loads by name, so MainScene must be in the build's scene list.
        SceneManager.LoadScene("MainScene");
    }
}
