/*
 * Wires the game scene into the long-lived managers. On Start it hands its inspector references to
 * the GameManager and TutorialManager singletons: camera, doors, backgrounds, UI panels,
 * countdown, guiders and so on. It then builds the character from the saved character number and
 * runs the daily-maze and first-play checks. Update overrides the game's elapsed time whenever
 * tempCheatTime is positive.
 */
using UnityEngine;

public class GameManagerHelper : MonoBehaviour
{
    public CharacterSelectUI characterUI;
    public StageSelectUI stageSelectUI;
    public ResultUI resultUI;
    public GameObject hintCamera;
    public EpisodeSelectUI episodeUI;
    public GameObject warning;
    public UILabel stageNumber;
    public UISprite stageTypeIcon;
    public StarArranger starArranger;
    public UISprite mapAlphaObject;
    public BigMapObservingCamera bigCam;
    public MazeStartCountdown countdown;
    public GameObject bombParent;
    public GameObject bomb;
    public GameUI gameUI;
    public FbNativeAdCover fbNativeAd;

    public GameObject lefttop;
    public GameObject rightbottom;

    public GuiderController fingerGuider;
    public GuiderController wrongGuider;

    public UI2DSprite[] backgrounds;
    public UISprite[] finishDoors;
    public UISprite startDoor;
    public CharacterCamera gameCamera;

    public float tempCheatTime = -1f;

    public Transform popupParent;

    // Use this for initialization
    void Start()
    {
        var mgr = Singleton<GameManager>.Instance;
        var tutorial = Singleton<TutorialManager>.Instance;

        // Starts the episode UI's eyecatch-closing routine and shows a new eyecatch popup on layer
        // 5, Unity's UI layer.
        StartCoroutine(episodeUI.EyecatchClose(popupParent));

        GameObject eyecatch = STM.I.PopupEyecatch(popupParent, false, null);
        eyecatch.layer = 5;

        int n = 0;
        // The character number defaults to 0, and 0 is stored on first run so the key exists from
        // then on.
        if (PlayerPrefs.HasKey("CharacterNumber"))
        {
            n = PlayerPrefs.GetInt("CharacterNumber");
        }
        else
        {
            PlayerPrefs.SetInt("CharacterNumber", n);
        }

        mgr.gameCamera = gameCamera;
        mgr.startDoor = startDoor;
        mgr.finishDoors = finishDoors;
        mgr.backgrounds = backgrounds;
        // LoadBackground runs once the camera, doors and backgrounds are assigned but before the
        // remaining fields are set.
        mgr.LoadBackground(true);
        mgr.lefttop = lefttop;
        mgr.rightbottom = rightbottom;
        mgr.gameUI = gameUI;
        mgr.bomb = bomb;
        mgr.bombParent = bombParent;
        mgr.countdown = countdown;
        mgr.bigCam = bigCam;
        mgr.starArranger = starArranger;
        mgr.stageTypeIcon = stageTypeIcon;
        mgr.character = new Character(n);
        mgr.stageNumber = stageNumber;
        mgr.stageSelectUI = stageSelectUI;
        mgr.resultUI = resultUI;
        mgr.characterUI = characterUI;
        mgr.hintCamera = hintCamera;
        mgr.episodeUI = episodeUI;
        mgr.warning = warning;
        mgr.mapAlphaObject = mapAlphaObject;
        mgr.dailyManager = Singleton<DailyQuestManager>.Instance;

        tutorial.fingerGuider = fingerGuider;
        tutorial.wrongGuider = wrongGuider;

        // Attaches the native ad cover under the given label.
        FbNativeAdObject.Attach(fbNativeAd, "페이스북 커버 테스트");
                
        // The first-play check runs only when CheckDailyMaze returns false, so at most one of the
        // two flows starts here.
        if (mgr.CheckDailyMaze())
        {
            return;
        }

        if (mgr.CheckFirstPlay())
        {
            return;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Any positive value overwrites timeElapsed every frame; the default -1 leaves it alone.
        if (tempCheatTime > 0f)
        {
            Singleton<GameManager>.Instance.timeElapsed = tempCheatTime;
        }
    }
}
