/*
 * Holds daily-mode state. StartDailyQuest stores the difficulty and shows the popup, GetReward
 * reads that stored difficulty, and DailyQuestEnd clears the daily flag.
 */
using UnityEngine;

public class DailyQuestManager : Singleton<DailyQuestManager> {

    public bool isDaily = false;
    public DIFFICULTY difficulty;
    public bool backFromDaily=false;
    public void StartDailyQuest(DIFFICULTY difficulty)
    {
        isDaily = true;
        this.difficulty = difficulty;

        STM.I.PopupEyecatch(GameObject.Find("panel_팝업영역").transform,true,"game_scene");
    }

    public void DailyQuestEnd()
    {
        isDaily = false;
    }

    /// <summary>
    /// Records starGet in slot 0 to 3 of the daily data and returns it unchanged. The bonus is
    /// fixed per difficulty; for example, HARD with 3 stars stores 3 in slot 2, returns 3 and sets
    /// bonus 19.
    /// </summary>
    public int GetReward(int starGet,out int bonus)
    {
        DailyQuestData data = Singleton<DataManager>.Instance.dailyData;
        switch(difficulty)
        {
            case DIFFICULTY.EASY:
                data.starGet[0] = starGet;
                bonus = 2;
                return starGet;
            case DIFFICULTY.NORMAL:
                data.starGet[1] = starGet;
                bonus = 8;
                return starGet;
            case DIFFICULTY.HARD:
                data.starGet[2] = starGet;
                bonus = 19;
                return starGet;
            case DIFFICULTY.HELL:
                data.starGet[3] = starGet;
                bonus = 30;
                return starGet;
        }
        // Reached only for a difficulty outside the four cases; then nothing is stored and both
        // results are 0.
        bonus = 0;
        return 0;
    }
}
