/*
 * Central store for the player's save data: daily quests, episode progress, character ownership
 * and the gem count, plus the stage table read from Resources. ReadAllData, or its coroutine
 * version, loads all four keys through Net_ST.OFF_Load and creates defaults for any empty entry.
 * It then marks episode data as loaded and writes everything back. SaveAllData writes the same
 * four keys but does nothing before that load finishes. The saves that default initializers
 * trigger during loading are therefore skipped. Episode data can also arrive on its own through
 * Event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 실행중인 게임이 가지고 있는 데이터에 대한 접근인자.
/// 이 클래스를 통해 데이터 읽기/쓰기를 수행한다.
/// </summary>
public class DataManager : Singleton<DataManager>, MonoBehaviour_Event
{
    public StageDataList stageDataList;
    public DailyQuestData dailyData;

    /// <summary>
    /// Kept private; read it through the episodeData property.
    /// </summary>
    private EpisodeData epData;

    private bool epLoaded = false;
    public bool isEpisodeDataLoaded { get { return epLoaded; } }

    /// <summary>
    /// EpisodeData Loaded Flag로 EpisodeData에 접근할 수 있도록 준비되었는지 체크.
    /// true일 경우 EpisodeData(변수)에 바로 접근 가능.
    /// false일 경우 Coroutine을 통한 ReadData사용
    /// </summary>
    public EpisodeData episodeData
    {
        get
        {
            if (epData == null)
            {
                // A missing value triggers a network request whose answer is filled in by Event.
                // This call may therefore still return null.
                ReadEpisodeData();
            }
            return epData;
        }
    }

    public CharacterData characterData;

    public int AdShowInterval = 5;

    /// <summary>
    /// 스태이지 리스트(모든 스태이지) 가지고 있기
    /// </summary>
    public void ReadStageData()
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/Stage");
        // ClearStage looks entries up by (ep-1)*80+(st-1), so Data/Stage must list stages in that
        // order, 80 per episode.
        stageDataList = JsonUtility.FromJson<StageDataList>(asset.text);
    }

    /// <summary>
    /// EpisodeData(플레이어 진행상태)
    /// </summary>
    public void ReadEpisodeData()
    {
        Net_ST.I.Call_PrivateValGet(this, "EpisodeData");
    }

    /// <summary>
    /// 모든 데이터 저장.
    /// </summary>
    public void SaveAllData()
    {
        // Skipped until a full load has set epLoaded, so nothing is written before all four
        // entries exist.
        if (!epLoaded) return;
        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("mission_daily", JsonUtility.ToJson(dailyData));
        _data.Add("EpisodeData", JsonUtility.ToJson(epData));
        _data.Add("CharacterData", JsonUtility.ToJson(characterData));
        _data.Add("gem", Net_ST.I.INVEN_GEM.ToString());
        // The callback only logs the saved key/value pairs.
        StartCoroutine(Net_ST.I.OFF_Save(_data, () =>
        {
            string debugString = "[SET]";
            foreach (string key in _data.Keys)
            {
                debugString += "  [" + key + ":" + _data[key] + "]";
            }
            Debug.LogWarning(debugString);
        }));
    }

    /// <summary>
    /// 모든 데이터 로드.
    /// </summary>
    public IEnumerator ReadAllDataRoutine()
    {
        // Each key starts empty, and the callback reads the loaded values back from this same
        // dictionary.
        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("mission_daily", string.Empty);
        _data.Add("EpisodeData", string.Empty);
        _data.Add("CharacterData", string.Empty);
        _data.Add("gem", string.Empty);

        // Yielding the started coroutine makes this routine wait until the load and its callback
        // have run.
        yield return StartCoroutine(Net_ST.I.OFF_Load(_data, () =>
        {
            Debug.Log("co routine in");
            string debugString = "[GET]";
            foreach (string key in _data.Keys)
            {
                debugString += "  [" + key + ":" + _data[key] + "]";
            }

            string json = _data["mission_daily"];
            // An empty entry means nothing is stored yet, so fresh defaults are built. The save
            // they trigger is skipped because epLoaded is still false.
            if (string.IsNullOrEmpty(json))
            {
                Debug.Log("Daily Init");
                dailyData = new DailyQuestData();
                dailyData.OnFirstInitialize();
            }
            else
            {
                dailyData = JsonUtility.FromJson<DailyQuestData>(json);
                // Init rebuilds clearTime from timeString.
                dailyData.Init();
            }

            json = _data["EpisodeData"];
            if (string.IsNullOrEmpty(json))
            {
                epData = new EpisodeData();
                epData.OnFirstPlay();
            }
            else
            {
                epData = JsonUtility.FromJson<EpisodeData>(_data["EpisodeData"]);
            }

            json = _data["CharacterData"];
            if (string.IsNullOrEmpty(json))
            {
                characterData = new CharacterData();
                characterData.OnFirstPlay();
            }
            else
            {
                characterData = JsonUtility.FromJson<CharacterData>(json);
            }

            string gem = _data["gem"];
            if(string.IsNullOrEmpty(gem))
            {
                // With no stored gem count, the player starts with 50.
                Net_ST.I.INVEN_GEM = 50;
            }
            else
            {
                // int.Parse throws if the stored text is not a whole number.
                Net_ST.I.INVEN_GEM = int.Parse(gem);
            }

            Debug.LogWarning(debugString);

            // This is set before SaveAllData so the save passes its guard and writes back any
            // defaults created above.
            epLoaded = true;
            SaveAllData();
        }));
    }

    /// <summary>
    /// Same as ReadAllDataRoutine but without anything to wait on. Callers check
    /// isEpisodeDataLoaded to know when it has finished.
    /// </summary>
    public void ReadAllData()
    {
        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("mission_daily", string.Empty);
        _data.Add("EpisodeData", string.Empty);
        _data.Add("CharacterData", string.Empty);
        _data.Add("gem", string.Empty);
        
        StartCoroutine(Net_ST.I.OFF_Load(_data, () =>
        {
            Debug.Log("co routine in");
            string debugString = "[GET]";
            foreach (string key in _data.Keys)
            {
                debugString += "  [" + key + ":" + _data[key] + "]";
            }

            string json = _data["mission_daily"];
            if (string.IsNullOrEmpty(json))
            {
                Debug.Log("Daily Init");
                dailyData = new DailyQuestData();
                dailyData.OnFirstInitialize();
            }
            else
            {
                dailyData = JsonUtility.FromJson<DailyQuestData>(json);
                dailyData.Init();
            }

            json = _data["EpisodeData"];
            if (string.IsNullOrEmpty(json))
            {
                epData = new EpisodeData();
                epData.OnFirstPlay();
            }
            else
            {
                epData = JsonUtility.FromJson<EpisodeData>(_data["EpisodeData"]);
            }

            json = _data["CharacterData"];
            if (string.IsNullOrEmpty(json))
            {
                characterData = new CharacterData();
                characterData.OnFirstPlay();
            }
            else
            {
                characterData = JsonUtility.FromJson<CharacterData>(json);
            }

            string gem = _data["gem"];
            if (string.IsNullOrEmpty(gem))
            {
                Net_ST.I.INVEN_GEM = 50;
            }
            else
            {
                Net_ST.I.INVEN_GEM = int.Parse(gem);
            }

            Debug.LogWarning(debugString);

            epLoaded = true;
            SaveAllData();
        }));
    }

    /// <summary>
    /// Handles the answer to ReadEpisodeData; an empty value creates fresh progress. It does not
    /// set epLoaded, so saving stays off until a full load.
    /// </summary>
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_GET:
                {
                    string get = _msg.NextToken();
                    if (string.IsNullOrEmpty(get))
                    {
                        epData = new EpisodeData();
                        epData.OnFirstPlay();
                    }
                    else
                    {
                        epData = JsonUtility.FromJson<EpisodeData>(get);
                        Debug.Log(get);
                    }
                }
                break;
        }
    }

    public int GameClear(int ep, int st, int star, out int bonus)
    {
        // ep and st are 1-based. The result is the star gain, and bonus is the first-clear reward;
        // epData must already be loaded.
        return epData.ClearStage(ep, st, star, out bonus);
    }

    public void GameClearWithoutRefresh(int ep, int st, int star)
    {
        epData.ClearStageWithoutRefresh(ep, st, star);
    }
}
