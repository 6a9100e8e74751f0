/*
 * Holds star results and last clear times for four daily quests, each with a cooldown of
 * (index+1)*2 hours: 2, 4, 6 and 8. Clear times live as DateTime in memory but are stored as
 * strings in timeString, which Init parses back after a JSON load. Data arrives either through
 * DataManager's full load or through Event as a network value response. LoadDone reports when
 * either path has finished.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DailyQuestData : MonoBehaviour_Event
{
    public int[] starGet;
    public DateTime[] clearTime;
    public string[] timeString;

    private bool loaded;
    public bool LoadDone { get { return loaded; } }

    public void OnFirstInitialize()
    {
        starGet = new int[4];
        starGet[0] = -1;
        starGet[1] = -1;
        starGet[2] = -1;
        starGet[3] = -1;

        // In a fresh state every star is -1 and every clear time is a fixed past date, so every
        // cooldown has already passed.
        clearTime = new DateTime[4];
        clearTime[0] = new DateTime(1990, 1, 1 ,1, 0, 0);
        clearTime[1] = new DateTime(1990, 1, 1 ,1, 0, 0);
        clearTime[2] = new DateTime(1990, 1, 1 ,1, 0, 0);
        clearTime[3] = new DateTime(1990, 1, 1 ,1, 0, 0);

        timeString = new string[4];
        // All four strings copy clearTime[0]; they hold the same value.
        timeString[0] = clearTime[0].ToString();
        timeString[1] = clearTime[0].ToString();
        timeString[2] = clearTime[0].ToString();
        timeString[3] = clearTime[0].ToString();

        // Save goes through DataManager.SaveAllData, which writes nothing until DataManager's full
        // load has set its loaded flag.
        Save();
        loaded = true;
    }

    public void Init()
    {
        clearTime = new DateTime[4];
        // DateTime.Parse throws on null or badly formed text, so all four strings must be present.
        clearTime[0] = DateTime.Parse(timeString[0]);
        clearTime[1] = DateTime.Parse(timeString[1]);
        clearTime[2] = DateTime.Parse(timeString[2]);
        clearTime[3] = DateTime.Parse(timeString[3]);

        loaded = true;
    }

    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_GET:
                {
                    string get = _msg.NextToken();
                    if (string.IsNullOrEmpty(get))
                    {
                        OnFirstInitialize();
                        loaded = true;
                        return;
                    }
                    // Only starGet is taken from the response; clearTime and timeString keep their
                    // current values.
                    DailyQuestData data = UnityEngine.JsonUtility.FromJson<DailyQuestData>(get);
                    starGet = data.starGet;
                    loaded = true;
                }
                break;
        }
    }

    public void GetTimeDiff(int index, out int hour, out int min, out int sec)
    {
        DateTime now = DateTime.Now;
        // Remaining cooldown is the clear time plus (index+1)*2 hours, minus now. For example,
        // index 1 cleared 3 hours ago has a 4-hour cooldown, so it returns 1:00:00. The parts go
        // negative once the cooldown is over.
        TimeSpan span = clearTime[index].AddHours((index + 1) * 2) - now;

        hour = span.Hours;
        min = span.Minutes;
        sec = span.Seconds;
    }

    public bool CanQuestPlay(int index)
    {
        DateTime now = DateTime.Now;
        TimeSpan span = now - clearTime[index];

        int coolHour = (index + 1) * 2;

        // For example, index 0 cleared 2.5 hours ago gives 2.5 - 2 = 0.5, which is at least 0, so
        // it returns true.
        return (span.TotalHours - coolHour >= 0);
    }

    public void Save()
    {
        Singleton<DataManager>.Instance.SaveAllData();
    }

    public void Load()
    {
        // The response arrives later through Event as VALUE_GET.
        Net_ST.I.Call_PrivateValGet(this, "mission_daily");
    }
}
