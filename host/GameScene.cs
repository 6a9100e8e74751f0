/*
 * Builds the gameplay scene's objects in code, so that the game scripts find the same references a
 * scene file would give them. Build checks the data manager first, and until episode data is
 * loaded it builds nothing but the loading object. Otherwise it creates objects from the top down.
 * It sets each script's public fields and points each button's onClick at a method named by a
 * string. Most of the resulting references go to GameManagerHelper at the end. Panels that start
 * hidden are switched off only after their components are in place, and the Box, Label, Button and
 * Guider helpers each add components to a new Child object.
 */
using UnityEngine;
using static Program;

// game_scene as its scene file would hold it: the maze map with the player, doors and bomb template, the cameras,
// the episode/stage selection, the in-game HUD, countdown, result and daily panels, the star label, the popup layer,
// the music player, and GameManagerHelper with its inspector fields. Without loaded player data the scene is the
// loading step (FirstTimeLoading), which reads the data and loads game_scene again.
public static class GameSceneBuilder
{
    public static void Build()
    {
        // The early return leaves this pass with a single object; everything below is built only
        // when the loaded flag is already true.
        if (!Singleton<DataManager>.Instance.isEpisodeDataLoaded)
        {
            new GameObject("FirstTimeLoading").AddComponent<FirstTimeLoading>();
            return;
        }

        // The music object is a scene root, not a child of UI Root, and no clip is assigned to its
        // AudioSource here.
        GameObject bgm = new GameObject("BGM");
        BGMContinue music = bgm.AddComponent<BGMContinue>();
        music.audio = bgm.AddComponent<AudioSource>();

        GameObject root = new GameObject("UI Root");
        // Layer 5 is Unity's built-in UI layer, and Child copies the parent's layer, so every
        // object created under this root is on it too.
        root.layer = 5;
        root.AddComponent<UIPanel>();
        Transform ui = root.transform;

        GameObject popup = Child(root, "Popup");
        // The tag lets code find the popup layer by tag, and depth 100 draws this panel above the
        // root panel and the other panels built here.
        popup.tag = "PopupParent";
        popup.AddComponent<UIPanel>().depth = 100;

        // Map: the maze is laid out between LeftTop and RightBottom; MazeLoader adds the blocks under it.
        GameObject map = Child(root, "Map");
        UI2DSprite background = Child(map, "Background").AddComponent<UI2DSprite>();
        GameObject lefttop = Child(map, "LeftTop");
        // The corners sit at plus and minus 300 on both axes, so the maze area is 600 by 600 local
        // units centred on the map.
        lefttop.transform.localPosition = new Vector3(-300, 300, 0);
        GameObject rightbottom = Child(map, "RightBottom");
        rightbottom.transform.localPosition = new Vector3(300, -300, 0);
        UISprite startDoor = Child(map, "StartDoor").AddComponent<UISprite>();
        GameObject finish = Child(map, "FinishDoor");
        UISprite finishDoor = finish.AddComponent<UISprite>();
        // As a trigger, the finish door reports contact as trigger events instead of blocking the
        // player physically.
        Box(finish).isTrigger = true;
        finish.AddComponent<FinishEvent>();

        GameObject bombParent = Child(map, "Bombs");
        // This one bomb stays under Bombs as the template and is switched off once its sprite and
        // animation are set up.
        GameObject bomb = Child(bombParent, "Bomb");
        Bomb bombComp = bomb.AddComponent<Bomb>();
        bombComp.sprite = bomb.AddComponent<UISprite>();
        bombComp.sprite.atlas = Child(map, "BombAtlas").AddComponent<UIAtlas>();
        for (int i = 0; i < 4; i++)
            bombComp.sprite.atlas.spriteList.Add(new UISpriteData { name = "bomb_" + i });
        bombComp.anim = bomb.AddComponent<UISpriteAnimation>();
        bombComp.anim.namePrefix = "bomb_";
        // Four frames at 8 frames per second take 0.5 s, and with loop off the animation plays
        // them once.
        bombComp.anim.framesPerSecond = 8;
        bombComp.anim.loop = false;
        bomb.SetActive(false);

        GameObject player = Child(map, "Player");
        player.tag = "Player";
        player.AddComponent<UISprite>();
        // The player gets the same 10 by 10 box, but not as a trigger; the finish door's collider
        // is the trigger.
        Box(player);
        PlayerControl control = player.AddComponent<PlayerControl>();
        // Both guiders are created under the map and start inactive.
        GuiderController finger = Guider("FingerGuider", map.transform);
        GuiderController wrong = Guider("WrongGuider", map.transform);

        GameObject camera = Child(root, "Camera");
        camera.AddComponent<Camera>();
        CharacterCamera gameCamera = camera.AddComponent<CharacterCamera>();
        // The camera script is handed the player object, and the big-map camera below is handed
        // this camera script in turn.
        gameCamera.player = player;

        GameObject big = Child(root, "BigCam");
        // The big-map camera starts off in two ways: its Camera component is disabled, and the
        // whole object is switched off at the end of this block.
        big.AddComponent<Camera>().enabled = false;
        BigMapObservingCamera bigCam = big.AddComponent<BigMapObservingCamera>();
        bigCam.characterCam = gameCamera;
        bigCam.tween = big.AddComponent<TweenPosition>();
        bigCam.tween.duration = 1f;
        // The one-second tween is disabled so it does not run on start; when it finishes,
        // onFinished calls TweenDone on the big-map camera by name.
        bigCam.tween.enabled = false;
        bigCam.tween.onFinished.Add(new EventDelegate(bigCam, "TweenDone"));
        big.SetActive(false);

        // The daily panel is built before the episode panel because its object is handed to
        // episodeUI.dailyPanel.
        GameObject daily = Child(root, "Daily");
        DailyGenerator generator = daily.AddComponent<DailyGenerator>();
        Button("Easy", daily.transform, generator, "GenerateEasyMode");
        Button("Normal", daily.transform, generator, "GenerateNormalMode");
        Button("Hard", daily.transform, generator, "GenerateHardMode");
        Button("Hell", daily.transform, generator, "GenerateHellMode");
        daily.SetActive(false);

        // Of the daily, episode, stage, game, countdown and result panels, only Episode is left
        // active, so it is the one that shows when the scene starts.
        GameObject episode = Child(root, "Episode");
        EpisodeSelectUI episodeUI = episode.AddComponent<EpisodeSelectUI>();
        episodeUI.episodeLabel = Label("Label", episode.transform);
        episodeUI.dailyPanel = daily;
        Button("Prev", episode.transform, episodeUI, "Prev");
        Button("Next", episode.transform, episodeUI, "Next");
        Button("Play", episode.transform, episodeUI, "Select");
        Button("Daily", episode.transform, episodeUI, "Daily");

        GameObject stage = Child(root, "Stage");
        StageSelectUI stageUI = stage.AddComponent<StageSelectUI>();
        stageUI.stageLabel = Label("Label", stage.transform);
        Button("Prev", stage.transform, stageUI, "Prev");
        Button("Next", stage.transform, stageUI, "Next");
        Button("Play", stage.transform, stageUI, "Play");
        Button("Back", stage.transform, stageUI, "Back");
        stage.SetActive(false);

        GameObject game = Child(root, "Game");
        GameUI gameUI = game.AddComponent<GameUI>();
        UILabel stageNumber = Label("Stage", game.transform);
        UISprite stageTypeIcon = Child(game, "Type").AddComponent<UISprite>();
        // Label creates the Time child, and Find reads that same UILabel back by name, so
        // ClearTime.label points at the label on its own object.
        Label("Time", game.transform).gameObject.AddComponent<ClearTime>().label = game.transform.Find("Time").GetComponent<UILabel>();
        Label("Moves", game.transform).gameObject.AddComponent<ClearMove>().label = game.transform.Find("Moves").GetComponent<UILabel>();
        // The direction buttons call PlayerControl methods on the player object, not methods on
        // GameUI.
        Button("Up", game.transform, control, "MoveUp");
        Button("Down", game.transform, control, "MoveDown");
        Button("Left", game.transform, control, "MoveLeft");
        Button("Right", game.transform, control, "MoveRight");
        Button("Bomb", game.transform, gameUI, "Bomb");
        Button("Shop", game.transform, gameUI, "Shop");
        game.SetActive(false);

        GameObject count = Child(root, "Countdown");
        MazeStartCountdown countdown = count.AddComponent<MazeStartCountdown>();
        countdown.count = count.AddComponent<UILabel>();
        CountDownAdapter adapter = count.AddComponent<CountDownAdapter>();
        // The adapter gets the same UILabel that the countdown writes to, plus a SpriteRenderer on
        // the same object.
        adapter.count = countdown.count;
        adapter.renderer = count.AddComponent<SpriteRenderer>();
        count.SetActive(false);

        GameObject result = Child(root, "Result");
        ResultUI resultUI = result.AddComponent<ResultUI>();
        GameObject stars = Child(result, "Stars");
        StarArranger starArranger = stars.AddComponent<StarArranger>();
        // There are exactly three star sprites, Star1 to Star3, and each starts with the sprite
        // name star.
        starArranger.stars = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            starArranger.stars[i] = Child(stars, "Star" + (i + 1)).AddComponent<UISprite>();
            starArranger.stars[i].spriteName = "star";
        }
        // Find searches relative to the result panel, so this Time label is not the one under
        // Game.
        Label("Time", result.transform).gameObject.AddComponent<ClearTime>().label = result.transform.Find("Time").GetComponent<UILabel>();
        Label("Moves", result.transform).gameObject.AddComponent<ClearMove>().label = result.transform.Find("Moves").GetComponent<UILabel>();
        resultUI.bonusLabel = Label("Bonus", result.transform);
        Button("Next", result.transform, resultUI, "Next");
        Button("Home", result.transform, resultUI, "Home");
        result.SetActive(false);

        // SceneGame sits on the root itself, and its gem label and AddGem button are direct
        // children of UI Root.
        SceneGame sceneGame = root.AddComponent<SceneGame>();
        sceneGame.m_PopupParent = popup;
        sceneGame.m_Label_Gem = Label("Gem", ui);
        Button("AddGem", ui, sceneGame, "AddGem_10");

        GameObject hint = Child(root, "HintCamera");
        // The hint camera and the warning are bare inactive objects, and only the helper is given
        // them.
        hint.SetActive(false);
        GameObject warning = Child(root, "Warning");
        warning.SetActive(false);
        UISprite mapAlpha = Child(root, "MapAlpha").AddComponent<UISprite>();
        GameObject ad = Child(root, "FbNativeAd");
        FbNativeAdCover cover = ad.AddComponent<FbNativeAdCover>();
        // Unlike MainSceneBuilder.Cover, this ad holder gets only an inactive View child with no
        // widgets, and the holder itself stays active.
        cover.View = Child(ad, "View");
        cover.View.SetActive(false);

        root.AddComponent<AdWhenNoDailyQuest>();

        // The helper is filled in only after every object it refers to exists; the background and
        // finish-door arrays each hold one element.
        GameManagerHelper helper = root.AddComponent<GameManagerHelper>();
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
        // The helper is given the popup layer as a Transform, while SceneGame was given the
        // GameObject.
        helper.popupParent = popup.transform;
    }

    // A small box, well inside one maze block, so the player touches the finish only on its block.
    static BoxCollider Box(GameObject go)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(10, 10, 1);
        // The box is returned so the caller can set further options, as the finish door does with
        // isTrigger.
        return box;
    }

    static UILabel Label(string name, Transform parent)
    {
        return Child(parent.gameObject, name).AddComponent<UILabel>();
    }

    static void Button(string name, Transform parent, MonoBehaviour target, string method)
    {
        GameObject go = Child(parent.gameObject, name);
        go.AddComponent<UISprite>();
        // EventDelegate keeps the target and the method name, so the string must match a method on
        // target for the click to reach it.
        go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
    }

    static GuiderController Guider(string name, Transform parent)
    {
        GameObject go = Child(parent.gameObject, name);
        go.AddComponent<UISprite>();
        GuiderController guider = go.AddComponent<GuiderController>();
        // The object is switched off after its components are added, so the guider's Awake does
        // not run until something activates it.
        go.SetActive(false);
        return guider;
    }
}
