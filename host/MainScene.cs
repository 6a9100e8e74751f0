/*
 * Builds the main menu in code. The UI root is kept inactive while every component and reference
 * is set, then activated in one step, so the scripts start with their fields already filled.
 * SceneMain is given its popup prefabs, labels and panels. The money widget, the banner list, the
 * notice and the back-key helper are each connected to their own children. A button is then made
 * for each handler name and calls SceneMain by that name. Cover builds the native-ad holder and is
 * shared with the test scene builder.
 */
using UnityEngine;
using static Program;

// MainScene as Unity's scene file holds it: the NGUI root with SceneMain (its popup prefabs from Resources, the popup
// area "panel_팝업영역" tagged PopupParent, the mail badge, the sliding top message, the nickname label, the gem icon and
// the Facebook cover-ad holder), DataManagerRunner, the money widget, the small-banner list, the scrolling notice and
// the back-key helper; the title music beside it (a root object, kept across scenes by BGMContinue, playing b00_title
// from its saved time); one button per SceneMain handler ("UI Root/Buttons/Show_Shop" runs Show_Shop).
public static class MainSceneBuilder
{
    /// <summary>
    /// Each entry becomes both the name of a child under Buttons and the SceneMain method its
    /// button calls, so it must match a SceneMain method exactly.
    /// </summary>
    static readonly string[] s_handlers =
    {
        "Show_Tutorial", "Show_Mail", "Show_Inven", "Show_Coupon", "Show_Shop", "Show_Option", "Show_Message",
        "Show_Achievement", "Show_Gacha", "Show_Ranking", "Show_Character", "Show_Daily", "Show_Attendence",
        "Show_Othergame_Must", "Show_Policy", "Show_BigBanner", "Show_Othergame", "UnlockAll", "Show_Test",
        "Show_Test_OffLine_GET", "Show_Test_OffLine_SET", "Show_Login", "Show_BigBanner_reset", "Show_LeaveAccount",
        "Show_SandMail",
    };

    public static void Build()
    {
        GameObject root = new GameObject("UI Root");
        // The root stays inactive until the end of Build, so the Awake and OnEnable of every
        // script added below run only after all their fields are assigned.
        root.SetActive(false);
        root.layer = 5;
        root.AddComponent<UIPanel>();
        SceneMain main = root.AddComponent<SceneMain>();
        // DataManagerRunner is handed SceneMain directly.
        root.AddComponent<DataManagerRunner>().main = main;

        // The same popup-area object is assigned here, tagged, and later handed to the back-key
        // helper.
        main.m_PopupParent = Child(root, "panel_팝업영역");
        main.m_PopupParent.tag = "PopupParent";
        main.m_PopupParent.AddComponent<UIPanel>().depth = 10;
        // Popup loads the prefab asset from Resources without instantiating it, so a path that
        // does not exist leaves the field null; the shop field takes the PopupShopLite prefab.
        main.m_PopupLogin = Popup("PopupLogin");
        main.m_PopupAttendance = Popup("PopupAttendance");
        main.m_PopupInven = Popup("PopupInven");
        main.m_PopupShop = Popup("PopupShopLite");
        main.m_PopupCoupon = Popup("PopupCoupon");
        main.m_PopupRanking = Popup("PopupRanking");
        main.m_PopupLeaveAccount = Popup("PopupLeaveAccount");
        main.m_PopupMail = Popup("PopupMail");
        main.m_PopupBigBanner = Popup("PopupBigBanner");
        main.m_PopupOption = Popup("PopupOption");
        main.m_PopupPolicy = Popup("PopupPolicy");
        main.m_PopupTutorial = Popup("PopupTutorial");

        main.m_MailCount = Child(root, "MailCount");
        Child(main.m_MailCount, "Label").AddComponent<UILabel>();
        // The mail badge is created with its Label child and then hidden.
        main.m_MailCount.SetActive(false);
        main.m_top_message = Child(root, "TopMessage");
        TweenPosition slide = main.m_top_message.AddComponent<TweenPosition>();
        // The slide starts 200 units up and lasts 0.5 s; the tween is disabled so it does not run
        // on its own when the root activates.
        slide.from = new Vector3(0, 200, 0);
        slide.duration = 0.5f;
        slide.enabled = false;
        Child(main.m_top_message, "Label").AddComponent<UILabel>();
        main.m_nickname = Child(root, "Label_Nickname").AddComponent<UILabel>();
        main.m_Gem = Child(root, "Gem");

        GameObject money = Child(root, "Money");
        ScriptwidgetMoney widget = money.AddComponent<ScriptwidgetMoney>();
        widget.m_Label_Gem = Child(money, "Label_Gem").AddComponent<UILabel>();
        widget.m_Label_Gold = Child(money, "Label_Gold").AddComponent<UILabel>();
        widget.m_Label_Heart = Child(money, "Label_Heart").AddComponent<UILabel>();
        widget.m_Label_Heart_Min = Child(money, "Label_Heart_Min").AddComponent<UILabel>();
        widget.m_Label_Heart_Sec = Child(money, "Label_Heart_Sec").AddComponent<UILabel>();
        // The second heart readout has two sub-panels: Heart2 holds one label, and Heart2_Time
        // holds the minutes and seconds labels.
        widget.m_num_panel = Child(money, "Heart2");
        widget.m_Label_Heart2 = Child(widget.m_num_panel, "Label_Heart2").AddComponent<UILabel>();
        widget.m_time_panel = Child(money, "Heart2_Time");
        widget.m_Label_Heart2_Min = Child(widget.m_time_panel, "Label_Heart2_Min").AddComponent<UILabel>();
        widget.m_Label_Heart2_Sec = Child(widget.m_time_panel, "Label_Heart2_Sec").AddComponent<UILabel>();
        GameObject box = Child(money, "Box");
        // The box needs a collider for NGUI to deliver clicks to it, and its button opens the
        // gacha through SceneMain.
        box.AddComponent<BoxCollider>();
        widget.m_BoxAni = box.AddComponent<AF_SPRITE_ANI>();
        widget.m_BoxAni.m_mesh_name = "AF/box";
        box.AddComponent<UIButton>().onClick.Add(new EventDelegate(main, "Show_Gacha"));

        GameObject banner = Child(root, "SmallBanner");
        WidgetBanner smallBanner = banner.AddComponent<WidgetBanner>();
        smallBanner.m_item_panel = banner;
        banner.AddComponent<UIPanel>().depth = 2;
        banner.AddComponent<UIScrollView>();
        smallBanner.m_item_table = Child(banner, "Table");
        smallBanner.m_item_table.AddComponent<UITable>();
        // Item_0 is the only row object under the table, and its collider lets it receive clicks.
        smallBanner.m_item_rowObj = Child(smallBanner.m_item_table, "Item_0");
        smallBanner.m_item_rowObj.AddComponent<UISprite>();
        smallBanner.m_item_rowObj.AddComponent<BoxCollider>();
        EventDelegate open = new EventDelegate(smallBanner, "Click_URL");
        // parameters[0] is the first argument of Click_URL, which the delegate reads from the
        // method; this sets it to the row object itself.
        open.parameters[0].obj = smallBanner.m_item_rowObj;
        smallBanner.m_item_rowObj.AddComponent<UIButton>().onClick.Add(open);
        Child(smallBanner.m_item_rowObj, "poster").AddComponent<UITexture>();

        GameObject notice = Child(root, "Notice");
        ScriptTop top = notice.AddComponent<ScriptTop>();
        top.m_Scroll_back = notice;
        // The width of 600 sizes the notice background, and the label is passed to ScriptTop as a
        // GameObject rather than as a UILabel.
        notice.AddComponent<UISprite>().width = 600;
        top.m_Scroll_label = Child(notice, "Label");
        top.m_Scroll_label.AddComponent<UILabel>();

        GameObject bgm = new GameObject("BGM");
        AudioSource audio = bgm.AddComponent<AudioSource>();
        audio.clip = Resources.Load<AudioClip>("bgm/b00_title");
        audio.loop = true;
        BGMContinue continuer = bgm.AddComponent<BGMContinue>();
        continuer.audio = audio;
        continuer.playWithSaved = true;
        // BGMSelector is given the same AudioSource and the continuer, so the two scripts share
        // one source.
        BGMSelector selector = bgm.AddComponent<BGMSelector>();
        selector.audio = audio;
        selector.continuer = continuer;

        BackKeyHelper back = root.AddComponent<BackKeyHelper>();
        // The back key calls SceneMain.CallBack, and the helper is given the popup area as well.
        back.backKeyEvent = new EventDelegate(main, "CallBack");
        back.popupParent = main.m_PopupParent;

        main.FbNativeAdCover = Cover(root);

        GameObject buttons = Child(root, "Buttons");
        // The buttons are added in s_handlers order with no collider or sprite; Program's click
        // command reaches them by path and sends OnClick.
        foreach (string handler in s_handlers)
            Child(buttons, handler).AddComponent<UIButton>().onClick.Add(new EventDelegate(main, handler));

        root.SetActive(true);
    }

    static GameObject Popup(string name)
    {
        return Resources.Load<GameObject>("Prefabs/Ui_Popup/" + name);
    }

    // The Facebook cover-ad holder with its widgets (hidden until shown); MainTestScene has the same one.
    public static FbNativeAdCover Cover(GameObject root)
    {
        GameObject cover = Child(root, "FbNativeAdCover");
        // The holder is switched off before its script is added, so the script does not wake until
        // something activates it; the component is returned for the caller to assign.
        cover.SetActive(false);
        FbNativeAdCover c = cover.AddComponent<FbNativeAdCover>();
        c.View = Child(cover, "View");
        c.BackgroundSprite = Child(c.View, "Background").AddComponent<UISprite>();
        c.TitleLabel = Child(c.View, "Title").AddComponent<UILabel>();
        c.IconTexture = Child(c.View, "Icon").AddComponent<UITexture>();
        c.CoverTexture = Child(c.View, "Cover").AddComponent<UITexture>();
        c.MessageLabel = Child(c.View, "Message").AddComponent<UILabel>();
        c.ActionButton = Child(c.View, "ActionButton").AddComponent<UIButton>();
        c.ActionButtonLabel = Child(c.ActionButton.gameObject, "Label").AddComponent<UILabel>();
        c.AdChoicesButton = Child(c.View, "AdChoicesButton").AddComponent<UIButton>();
        c.AdChoicesTexture = Child(c.AdChoicesButton.gameObject, "Texture").AddComponent<UITexture>();
        return c;
    }
}
