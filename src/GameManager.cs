using System;
using UnityEngine;

/// <summary>
/// 게임 진행 관리자 : 스테이지와 데일리 미로를 시작하고, 시간과 이동 수를 세고, 클리어를 기록한다.
/// It outlives scene loads; GameManagerHelper hands it the game_scene references on every scene start.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public bool gameStarted = false;
    public bool isPaused = false;
    public bool shopPause = false;
    public int moveUsed = 0;
    public float timeElapsed = 0f;

    public CharacterCamera gameCamera;
    public UISprite startDoor;
    public UISprite[] finishDoors;
    public UI2DSprite[] backgrounds;
    public GameObject lefttop;
    public GameObject rightbottom;
    public GameUI gameUI;
    public GameObject bomb;
    public GameObject bombParent;
    public MazeStartCountdown countdown;
    public BigMapObservingCamera bigCam;
    public StarArranger starArranger;
    public UISprite stageTypeIcon;
    public Character character;
    public UILabel stageNumber;
    public StageSelectUI stageSelectUI;
    public ResultUI resultUI;
    public CharacterSelectUI characterUI;
    public GameObject hintCamera;
    public EpisodeSelectUI episodeUI;
    public GameObject warning;
    public UISprite mapAlphaObject;
    public DailyQuestManager dailyManager;

    /// <summary>
    /// Row of the normal stage being played (StageNumber counts on over the episodes, 80 each); null in a daily run.
    /// </summary>
    public StageData stageData;
    int part;
    int shortestMoves;

    /// <summary>
    /// Daily quest index of each difficulty, as DailyQuestManager.GetReward stores it.
    /// </summary>
    static readonly DIFFICULTY[] DAILY = { DIFFICULTY.EASY, DIFFICULTY.NORMAL, DIFFICULTY.HARD, DIFFICULTY.HELL };

    public int Episode { get { return (stageData.StageNumber - 1) / 80 + 1; } }
    public int Stage { get { return (stageData.StageNumber - 1) % 80 + 1; } }

    void Update()
    {
        // 시간은 플레이 중에만 흐르고, 미리보기와 상점으로 멈춘 동안은 멈춘다.
        if (gameStarted && !isPaused && !shopPause)
            timeElapsed += Time.deltaTime;
    }

    /// <summary>
    /// Shows (true) or hides the background of the current episode (episode 1 before any stage).
    /// </summary>
    public void LoadBackground(bool show)
    {
        int index = stageData == null ? 0 : (Episode - 1) % backgrounds.Length;
        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].gameObject.SetActive(show && i == index);
        }
    }

    /// <summary>
    /// Called first on every game_scene start, so it also clears what a run left behind in the last scene.
    /// </summary>
    public bool CheckDailyMaze()
    {
        gameStarted = false;
        isPaused = false;
        shopPause = false;
        if (!dailyManager.isDaily)
            return false;
        GameStartDaily(dailyManager.difficulty);
        return true;
    }

    /// <summary>
    /// First play: stage 1 of episode 1 has no star yet; it starts at once with the tutorial.
    /// </summary>
    public bool CheckFirstPlay()
    {
        if (Singleton<DataManager>.Instance.episodeData.data[0].star[0] > 0)
            return false;
        StartStage(1, 1);
        Singleton<TutorialManager>.Instance.Begin();
        return true;
    }

    public void StartStage(int ep, int st)
    {
        StageData data = Singleton<DataManager>.Instance.stageDataList.stageDataList[(ep - 1) * 80 + (st - 1)];
        GameStart(MazeAsset(data, 1), data);
    }

    /// <summary>
    /// The code shows no rule for which maze a stage plays: a stage plays Resources "Maze/" + its Type, and
    /// "Maze/" + Type + "_2", "_3", ... follow as the stage's next parts while they exist.
    /// </summary>
    TextAsset MazeAsset(StageData data, int part)
    {
        return Resources.Load<TextAsset>("Maze/" + data.Type + (part > 1 ? "_" + part : ""));
    }

    /// <summary>
    /// Next part of the stage being played, or null when it was the last.
    /// </summary>
    public TextAsset GetContiguousStageData()
    {
        return MazeAsset(stageData, part + 1);
    }

    /// <summary>
    /// data is the row of a new stage; null goes on to the current stage's next part, keeping time and moves.
    /// </summary>
    public void GameStart(TextAsset maze, StageData data)
    {
        if (data != null)
        {
            stageData = data;
            part = 1;
            NewRun(Episode + "-" + Stage);
            Singleton<BGMManager>.Instance.PlayAudio(BGMManager.BGM_TYPE.NORMAL);
        }
        else
        {
            part++;
        }
        PlayMaze(maze);
    }

    public void GameStartDaily(DIFFICULTY difficulty)
    {
        int index = Array.IndexOf(DAILY, difficulty);
        DailyQuestData daily = Singleton<DataManager>.Instance.dailyData;
        if (!daily.CanQuestPlay(index))
        {
            int h, m, s;
            daily.GetTimeDiff(index, out h, out m, out s);
            STM.I.ShowToast(string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s));
            // 타이틀의 데일리 팝업은 숨겨진 채 남으면 다른 팝업과 뒤로 키를 막으므로 닫는다.
            if (gameUI == null)
                Destroy(GameObject.FindWithTag("PopupParent").GetComponentInChildren<DailyGenerator>().gameObject);
            return;
        }
        // Outside game_scene (the daily popup of the main scene) the run starts there, through the eyecatch.
        if (gameUI == null)
        {
            Singleton<DailyQuestManager>.Instance.StartDailyQuest(difficulty);
            return;
        }
        dailyManager.isDaily = true;
        dailyManager.difficulty = difficulty;
        stageData = null;
        part = 1;
        NewRun("Daily");
        Singleton<BGMManager>.Instance.PlayAudio(BGMManager.BGM_TYPE.DAILY);
        // 난이도별 데일리 미로 : Resources "Maze/daily_0" (EASY) .. "Maze/daily_3" (HELL).
        PlayMaze(Resources.Load<TextAsset>("Maze/daily_" + index));
    }

    void NewRun(string title)
    {
        moveUsed = 0;
        timeElapsed = 0f;
        shortestMoves = 0;
        stageNumber.text = title;
        LoadBackground(true);
    }

    void PlayMaze(TextAsset maze)
    {
        gameStarted = false;
        episodeUI.gameObject.SetActive(false);
        stageSelectUI.gameObject.SetActive(false);
        resultUI.gameObject.SetActive(false);
        gameUI.gameObject.SetActive(true);

        MazeLoader loader = Singleton<MazeLoader>.Instance;
        loader.Load(maze.text, lefttop, rightbottom);
        shortestMoves += loader.DistanceToFinish()[loader.StartBlock];

        PlayerControl player = gameCamera.player.GetComponent<PlayerControl>();
        player.SetBlock(loader.StartBlock);
        player.GetComponent<UISprite>().spriteName = character.SpriteName;
        startDoor.transform.localPosition = loader.StartBlock.transform.localPosition;
        finishDoors[0].transform.localPosition = loader.FinishBlock.transform.localPosition;

        // 큰 미로(가로가 세로보다 긴 미로)는 먼저 전체를 훑어 본 뒤 카운트다운한다.
        gameCamera.isBigMap = loader.CurrentMaze.Width > loader.CurrentMaze.Height;
        if (gameCamera.isBigMap)
            bigCam.Init();
        else
            countdown.Init();
    }

    /// <summary>
    /// The code shows no star rule: 3 stars for the maze's shortest moves, 2 within half as many again, else 1.
    /// </summary>
    public void GameClear()
    {
        gameStarted = false;
        int star = moveUsed <= shortestMoves ? 3 : (moveUsed * 2 <= shortestMoves * 3 ? 2 : 1);
        int bonus;
        if (dailyManager.isDaily)
        {
            int index = Array.IndexOf(DAILY, dailyManager.difficulty);
            dailyManager.GetReward(star, out bonus);
            // 쿨타임은 클리어한 시각부터 : timeString 이 저장되는 값이다.
            DailyQuestData daily = Singleton<DataManager>.Instance.dailyData;
            daily.clearTime[index] = DateTime.Now;
            daily.timeString[index] = daily.clearTime[index].ToString();
            dailyManager.DailyQuestEnd();
            daily.Save();
        }
        else
        {
            Singleton<DataManager>.Instance.GameClear(Episode, Stage, star, out bonus);
        }
        // 보너스는 별로 지급한다.
        Singleton<WealthManager>.Instance.GainGem(bonus);
        Singleton<TutorialManager>.Instance.End();

        gameUI.gameObject.SetActive(false);
        starArranger.SetStar(star);
        resultUI.Show(bonus);
        Singleton<BGMManager>.Instance.PlayAudio(BGMManager.BGM_TYPE.CLEAR);
        // 전면광고 : 스테이지 끝(시간 간격)과 세 번째 클리어마다.
        Singleton<AdController>.Instance.StageEnd();
        Singleton<AdController>.Instance.ClearStage();
    }

    public void RefreshStageSelect()
    {
        stageSelectUI.Refresh();
    }
}
