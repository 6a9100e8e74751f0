/*
 * Builds the test menu, keeping the root inactive during setup and activating it last, as the main
 * scene does. A button is made for each handler, with a name derived from the handler name. Three
 * login buttons and their labels are then looked up again by path and handed to the scene script.
 * The script also receives the info panel, the banner holder and the cover made by
 * MainSceneBuilder.Cover.
 */
using UnityEngine;
using static Program;

// MainTestScene as Unity's scene file holds it: the NGUI root with its camera, the MainTestScene script with its
// inspector fields, one button per handler (a UIButton whose onClick calls the handler, named after it without
// "On"/"Clicked", e.g. "UI Root/Buttons/FacebookLoginButton"), the social-info panel and the Facebook native-ad
// banner and cover holders with their widgets (hidden until shown).
public static class MainTestSceneBuilder
{
    /// <summary>
    /// Each handler must exist on MainTestScene, because its button calls it by name, and each must
    /// start with On, because the first two characters are cut off below.
    /// </summary>
    static readonly string[] s_handlers =
    {
        "OnFacebookLoginButtonClicked", "OnGoogleLoginButtonClicked", "OnGameCenterLoginButtonClicked",
        "OnSaveLocalButtonClicked", "OnLoadLocalButtonClicked", "OnShowAchievementButtonClicked",
        "OnShowLeaderBoardButtonClicked", "OnTestAchievementButtonClicked", "OnTestLeaderBoardScoreButtonClicked",
        "OnTapjoyButtonClicked", "OnTapjoyCheckButtonClicked", "OnCheckAppInstalledButtonClicked", "OnShareButtonClicked",
        "OnConsumablePurchaseButtonClicked", "OnNotConsumablePurchaseButtonClicked", "OnCheckPurchaseButtonClicked",
        "OnPurchaseRestoreButtonClicked", "OnPurchaseInitButtonClicked", "OnRequestPushPermissionsButtonClicked",
        "OnLocalNotificationButtonClicked", "OnCancelRecentLocalNotificationButtonClicked",
        "OnCancelAllLocalNotificationButtonClicked", "OnInterstitialAdButtonClicked", "OnRewardVideoAdButtonClicked",
        "OnShowFacebookBannerButtonClicked", "OnShowFacebookCoverButtonClicked", "OnHideFacebookButtonClicked",
        "OnFacebookInviteButtonClicked", "OnShowFacebookInfoButtonClicked", "OnShowGoogleInfoButtonClicked",
        "OnHideSocialInfoButtonClicked", "OnShowInstallReferrerString", "OnLoadMainSceneButtonClicked",
    };

    public static void Build()
    {
        GameObject root = new GameObject("UI Root");
        root.SetActive(false);
        root.layer = 5;
        root.AddComponent<UIPanel>();
        GameObject camera = Child(root, "Camera");
        camera.AddComponent<Camera>();
        // The UICamera on this camera is what NGUI uses to send input events to the widgets.
        camera.AddComponent<UICamera>();

        MainTestScene scene = root.AddComponent<MainTestScene>();

        GameObject buttons = Child(root, "Buttons");
        foreach (string handler in s_handlers)
        {
            // For example, OnFacebookLoginButtonClicked becomes FacebookLoginButton, and
            // OnShowInstallReferrerString, which has no Button, becomes
            // ShowInstallReferrerStringButton.
            string name = handler.Substring(2).Replace("Clicked", "");
            if (!name.EndsWith("Button")) name += "Button";
            UIButton button = Child(buttons, name).AddComponent<UIButton>();
            button.onClick.Add(new EventDelegate(scene, handler));
            // Every Button is removed from the label text, so FacebookLoginButton shows
            // FacebookLogin until some labels are overwritten below.
            Child(button.gameObject, "Label").AddComponent<UILabel>().text = name.Replace("Button", "");
        }
        // These paths depend on the naming rule above: if a handler changes, Find returns null and
        // GetComponent throws. The three login labels then get fixed display text.
        scene.FbLoginButtonLabel = Find<UILabel>(buttons, "FacebookLoginButton/Label");
        scene.FbLoginButtonLabel.text = "페북 로그인";
        scene.GoogleLoginButton = Find<UIButton>(buttons, "GoogleLoginButton");
        scene.GoogleLoginButtonLabel = Find<UILabel>(buttons, "GoogleLoginButton/Label");
        scene.GoogleLoginButtonLabel.text = "구글 로그인";
        scene.GameCenterLoginButton = Find<UIButton>(buttons, "GameCenterLoginButton");
        scene.GameCenterLoginButtonLabel = Find<UILabel>(buttons, "GameCenterLoginButton/Label");
        scene.GameCenterLoginButtonLabel.text = "게임센터 로그인";

        GameObject info = Child(root, "SocialInfoPanel");
        // The panel is switched off before its script is added, as the ad holders are.
        info.SetActive(false);
        scene.SocialInfoPanel = info.AddComponent<SocialInfoPanel>();
        scene.SocialInfoPanel.BackgroundSprite = Child(info, "Background").AddComponent<UISprite>();
        scene.SocialInfoPanel.IdLabel = Child(info, "Id").AddComponent<UILabel>();
        scene.SocialInfoPanel.NameLabel = Child(info, "Name").AddComponent<UILabel>();
        scene.SocialInfoPanel.ProfileTexture = Child(info, "Profile").AddComponent<UITexture>();

        GameObject banner = Child(root, "FbNativeAdBanner");
        banner.SetActive(false);
        // The banner holder has the same widgets as Cover except the cover texture.
        FbNativeAdBanner b = banner.AddComponent<FbNativeAdBanner>();
        b.View = Child(banner, "View");
        b.BackgroundSprite = Child(b.View, "Background").AddComponent<UISprite>();
        b.TitleLabel = Child(b.View, "Title").AddComponent<UILabel>();
        b.IconTexture = Child(b.View, "Icon").AddComponent<UITexture>();
        b.MessageLabel = Child(b.View, "Message").AddComponent<UILabel>();
        b.ActionButton = Child(b.View, "ActionButton").AddComponent<UIButton>();
        b.ActionButtonLabel = Child(b.ActionButton.gameObject, "Label").AddComponent<UILabel>();
        b.AdChoicesButton = Child(b.View, "AdChoicesButton").AddComponent<UIButton>();
        b.AdChoicesTexture = Child(b.AdChoicesButton.gameObject, "Texture").AddComponent<UITexture>();
        scene.FbNativeAdBanner = b;

        scene.FbNativeAdCover = MainSceneBuilder.Cover(root);

        root.SetActive(true);
    }

    static T Find<T>(GameObject parent, string path) where T : Component
    {
        // The path is relative to parent and may cross several levels with slashes.
        return parent.transform.Find(path).GetComponent<T>();
    }
}
