/*
 * Tracks player progress over 20 episodes of 80 stages, as star counts. A value of -1 means
 * locked, 0 means playable but not cleared, and anything above 0 is a cleared result. Clearing a
 * stage unlocks the next stage; stage 80 instead opens the next episode's first stage, and the
 * higher star count is kept. ClearStage also computes the gain and a first-clear bonus and reports
 * the number of cleared stages to a leaderboard. It then refreshes the stage and episode UI and
 * saves.
 */
using UnityEngine;

[System.Serializable]
public class EpisodeInfo
{
    public bool opened;
    public int[] star;

    public bool Cleared()
    {
        // True only when the episode is open and every one of its stages has at least one star.
        if (opened == false)
            return false;
        for (int i = 0; i < star.Length; i++)
        {
            if (star[i] <= 0)
            {
                return false;
            }
        }
        return true;
    }
}

[System.Serializable]
public class EpisodeData
{
    public EpisodeInfo[] data;

    public void OnFirstPlay()
    {
        data = new EpisodeInfo[20];
        for(int i = 0; i < data.Length; i++)
        {
            data[i] = new EpisodeInfo();
            data[i].opened = false;
            data[i].star = new int[80];

            for(int k = 0; k < data[i].star.Length; k++)
            {
                data[i].star[k] = -1;
            }
        }
        // Only the first two episodes start open, each with stage 1 playable.
        data[0].star[0] = 0;
        data[0].opened = true;

        data[1].star[0] = 0;
        data[1].opened = true;

        SaveStatus();
    }

    /// <summary>
    /// ep and st are 1-based. Keeps the better star count without the refresh, bonus or leaderboard
    /// steps.
    /// </summary>
    public void ClearStageWithoutRefresh(int ep, int st, int star)
    {
        int prev_star = data[ep - 1].star[st - 1];
        // ep is 1-based, so data[ep] is the next episode. For example, ep 3, st 80 opens data[3]
        // (episode 4) and makes its stage 1 playable. Only episodes 1–9 open a successor this way;
        // otherwise stage st+1 of the same episode becomes playable.
        if (st == 80)
        {
            if (ep < 10)
            {
                data[ep].opened = true;

                if (data[ep].star[0] < 0)
                    data[ep].star[0] = 0;
            }
        }
        else
        {
            if (data[ep - 1].star[st] < 0)
                data[ep - 1].star[st] = 0;
        }
        if (star > prev_star) data[ep - 1].star[st - 1] = star;
    }

    /**
	 * Return 		: Get Star
	 **/
    public int ClearStage(int ep, int st, int star, out int bonus)
    {
        int prev_star = data[ep - 1].star[st - 1];

        if (st == 80)
        {
            if (ep < 10)
            {
                data[ep].opened = true;

                if (data[ep].star[0] < 0)
                    data[ep].star[0] = 0;
            }
        }
        else
        {
            if (data[ep - 1].star[st] < 0)
                data[ep - 1].star[st] = 0;
        }

        // The result is the gain in stars, or zero when the result is no better. For example, a
        // previous 1 and a new 3 return 2.
        int dt = star - prev_star;
        bonus = 0;

        if (star > prev_star)
        {
            // The bonus is paid only on a first clear (previous 0) outside daily mode. For
            // example, ep 2, st 5 reads stage table entry 84.
            if(prev_star == 0 && !Singleton<DailyQuestManager>.Instance.isDaily)
            {
                bonus = Singleton<DataManager>.Instance.stageDataList.stageDataList[(ep - 1) * 80 + (st - 1)].Bonus;
            }

            data[ep - 1].star[st - 1] = star;
        }
        else
        {
            dt = 0;
        }

        // This counts stages with at least one star, not the sum of stars.
        int totalStar = 0;

        for (int i = 0; i < data.Length; i++)
        {
            for (int j = 0; j < data[i].star.Length; j++)
            {
                if(data[i].star[j] > 0)
                {
                    totalStar++;
                }
            }
        }

        G.Platform.Game.ReportLeaderboardScore("leaderboard_player_score", totalStar);

        Singleton<GameManager>.Instance.RefreshStageSelect();
        Singleton<GameManager>.Instance.episodeUI.init();

        SaveStatus();

        return dt;
    }

    public void SaveStatus()
    {
        Singleton<DataManager>.Instance.SaveAllData();
    }
}
