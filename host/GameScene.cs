using UnityEngine;

// game_scene as its scene file would hold it: the maze map with the player, doors and bomb template, the cameras,
// the episode/stage selection, the in-game HUD, countdown, result and daily panels, the star label, the popup layer,
// the music player, and GameManagerHelper with its inspector fields. Without loaded player data the scene is the
// loading step (FirstTimeLoading), which reads the data and loads game_scene again.
public static class GameSceneBuilder
{
    public static void Build()
    {
        if (!Singleton<DataManager>.Instance.isEpisodeDataLoaded)
        {
            new GameObject("FirstTimeLoading").AddComponent<FirstTimeLoading>();
            return;
        }

        GameObject bgm = new GameObject("BGM");
        BGMContinue music = bgm.AddComponent<BGMContinue>();
        music.audio = bgm.AddComponent<AudioSource>();

        GameObject root = new GameObject("UI Root");
        root.AddComponent<UIPanel>();
        Transform ui = root.transform;

        GameObject popup = Make("Popup", ui);
        popup.tag = "PopupParent";
        popup.AddComponent<UIPanel>().depth = 100;

        // Map: the maze is laid out between LeftTop and RightBottom; MazeLoader adds the blocks under it.
        Transform map = Make("Map", ui).transform;
        UI2DSprite background = Make("Background", map).AddComponent<UI2DSprite>();
        GameObject lefttop = Make("LeftTop", map);
        lefttop.transform.localPosition = new Vector3(-300, 300, 0);
        GameObject rightbottom = Make("RightBottom", map);
        rightbottom.transform.localPosition = new Vector3(300, -300, 0);
        UISprite startDoor = Make("StartDoor", map).AddComponent<UISprite>();
        GameObject finish = Make("FinishDoor", map);
        UISprite finishDoor = finish.AddComponent<UISprite>();
        Box(finish).isTrigger = true;
        finish.AddComponent<FinishEvent>();

        GameObject bombParent = Make("Bombs", map);
        GameObject bomb = Make("Bomb", bombParent.transform);
        Bomb bombComp = bomb.AddComponent<Bomb>();
        bombComp.sprite = bomb.AddComponent<UISprite>();
        bombComp.sprite.atlas = Make("BombAtlas", map).AddComponent<UIAtlas>();
        for (int i = 0; i < 4; i++)
            bombComp.sprite.atlas.spriteList.Add(new UISpriteData { name = "bomb_" + i });
        bombComp.anim = bomb.AddComponent<UISpriteAnimation>();
        bombComp.anim.namePrefix = "bomb_";
        bombComp.anim.framesPerSecond = 8;
        bombComp.anim.loop = false;
        bomb.SetActive(false);

        GameObject player = Make("Player", map);
        player.tag = "Player";
        player.AddComponent<UISprite>();
        Box(player);
        PlayerControl control = player.AddComponent<PlayerControl>();
        GuiderController finger = Guider("FingerGuider", map);
        GuiderController wrong = Guider("WrongGuider", map);

        GameObject camera = Make("Camera", ui);
        camera.AddComponent<Camera>();
        CharacterCamera gameCamera = camera.AddComponent<CharacterCamera>();
        gameCamera.player = player;

        GameObject big = Make("BigCam", ui);
        big.AddComponent<Camera>().enabled = false;
        BigMapObservingCamera bigCam = big.AddComponent<BigMapObservingCamera>();
        bigCam.characterCam = gameCamera;
        bigCam.tween = big.AddComponent<TweenPosition>();
        bigCam.tween.duration = 1f;
        bigCam.tween.enabled = false;
        bigCam.tween.onFinished.Add(new EventDelegate(bigCam, "TweenDone"));
        big.SetActive(false);

        GameObject daily = Make("Daily", ui);
        DailyGenerator generator = daily.AddComponent<DailyGenerator>();
        Button("Easy", daily.transform, generator, "GenerateEasyMode");
        Button("Normal", daily.transform, generator, "GenerateNormalMode");
        Button("Hard", daily.transform, generator, "GenerateHardMode");
        Button("Hell", daily.transform, generator, "GenerateHellMode");
        daily.SetActive(false);

        GameObject episode = Make("Episode", ui);
        EpisodeSelectUI episodeUI = episode.AddComponent<EpisodeSelectUI>();
        episodeUI.episodeLabel = Label("Label", episode.transform);
        episodeUI.dailyPanel = daily;
        Button("Prev", episode.transform, episodeUI, "Prev");
        Button("Next", episode.transform, episodeUI, "Next");
        Button("Play", episode.transform, episodeUI, "Select");
        Button("Daily", episode.transform, episodeUI, "Daily");

        GameObject stage = Make("Stage", ui);
        StageSelectUI stageUI = stage.AddComponent<StageSelectUI>();
        stageUI.stageLabel = Label("Label", stage.transform);
        Button("Prev", stage.transform, stageUI, "Prev");
        Button("Next", stage.transform, stageUI, "Next");
        Button("Play", stage.transform, stageUI, "Play");
        Button("Back", stage.transform, stageUI, "Back");
        stage.SetActive(false);

        GameObject game = Make("Game", ui);
        GameUI gameUI = game.AddComponent<GameUI>();
        UILabel stageNumber = Label("Stage", game.transform);
        UISprite stageTypeIcon = Make("Type", game.transform).AddComponent<UISprite>();
        Label("Time", game.transform).gameObject.AddComponent<ClearTime>().label = game.transform.Find("Time").GetComponent<UILabel>();
        Label("Moves", game.transform).gameObject.AddComponent<ClearMove>().label = game.transform.Find("Moves").GetComponent<UILabel>();
        Button("Up", game.transform, control, "MoveUp");
        Button("Down", game.transform, control, "MoveDown");
        Button("Left", game.transform, control, "MoveLeft");
        Button("Right", game.transform, control, "MoveRight");
        Button("Bomb", game.transform, gameUI, "Bomb");
        Button("Shop", game.transform, gameUI, "Shop");
        game.SetActive(false);

        GameObject count = Make("Countdown", ui);
        MazeStartCountdown countdown = count.AddComponent<MazeStartCountdown>();
        countdown.count = count.AddComponent<UILabel>();
        CountDownAdapter adapter = count.AddComponent<CountDownAdapter>();
        adapter.count = countdown.count;
        adapter.renderer = count.AddComponent<SpriteRenderer>();
        count.SetActive(false);

        GameObject result = Make("Result", ui);
        ResultUI resultUI = result.AddComponent<ResultUI>();
        GameObject stars = Make("Stars", result.transform);
        StarArranger starArranger = stars.AddComponent<StarArranger>();
        starArranger.stars = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            starArranger.stars[i] = Make("Star" + (i + 1), stars.transform).AddComponent<UISprite>();
            starArranger.stars[i].spriteName = "star";
        }
        Label("Time", result.transform).gameObject.AddComponent<ClearTime>().label = result.transform.Find("Time").GetComponent<UILabel>();
        Label("Moves", result.transform).gameObject.AddComponent<ClearMove>().label = result.transform.Find("Moves").GetComponent<UILabel>();
        resultUI.bonusLabel = Label("Bonus", result.transform);
        Button("Next", result.transform, resultUI, "Next");
        Button("Home", result.transform, resultUI, "Home");
        result.SetActive(false);

        SceneGame sceneGame = root.AddComponent<SceneGame>();
        sceneGame.m_PopupParent = popup;
        sceneGame.m_Label_Gem = Label("Gem", ui);
        Button("AddGem", ui, sceneGame, "AddGem_10");

        GameObject hint = Make("HintCamera", ui);
        hint.SetActive(false);
        GameObject warning = Make("Warning", ui);
        warning.SetActive(false);
        UISprite mapAlpha = Make("MapAlpha", ui).AddComponent<UISprite>();
        GameObject ad = Make("FbNativeAd", ui);
        FbNativeAdCover cover = ad.AddComponent<FbNativeAdCover>();
        cover.View = Make("View", ad.transform);
        cover.View.SetActive(false);

        root.AddComponent<AdWhenNoDailyQuest>();

        GameManagerHelper helper = root.AddComponent<GameManagerHelper>();
        helper.characterUI = null;
        helper.stageSelectUI = stageUI;
        helper.resultUI = resultUI;
        helper.hintCamera = hint;
        helper.episodeUI = episodeUI;
        helper.warning = warning;
        helper.stageNumber = stageNumber;
        helper.stageTypeIcon = stageTypeIcon;
        helper.starArranger = starArranger;
        helper.mapAlphaObject = mapAlpha;
        helper.bigCam = bigCam;
        helper.countdown = countdown;
        helper.bombParent = bombParent;
        helper.bomb = bomb;
        helper.gameUI = gameUI;
        helper.fbNativeAd = cover;
        helper.lefttop = lefttop;
        helper.rightbottom = rightbottom;
        helper.fingerGuider = finger;
        helper.wrongGuider = wrong;
        helper.backgrounds = new[] { background };
        helper.finishDoors = new[] { finishDoor };
        helper.startDoor = startDoor;
        helper.gameCamera = gameCamera;
        helper.popupParent = popup.transform;
    }

    static GameObject Make(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.layer = 5;
        go.transform.SetParent(parent, false);
        return go;
    }

    // A small box, well inside one maze block, so the player touches the finish only on its block.
    static BoxCollider Box(GameObject go)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(10, 10, 1);
        return box;
    }

    static UILabel Label(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<UILabel>();
    }

    static void Button(string name, Transform parent, MonoBehaviour target, string method)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<UISprite>();
        go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
    }

    static GuiderController Guider(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<UISprite>();
        GuiderController guider = go.AddComponent<GuiderController>();
        go.SetActive(false);
        return guider;
    }
}
