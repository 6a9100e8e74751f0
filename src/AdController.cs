/*
 * Decides when to show interstitial ads, each time by starting G.Ads.InterstitialAd.ProcessShow on
 * this singleton. StageEnd throttles by an in-memory count and by DataManager's AdShowInterval in
 * minutes. ClearStage and OnGameSceneLoad keep their counters in PlayerPrefs, so their cadence
 * carries over restarts.
 */
using System;
using UnityEngine;

public class AdController : Singleton<AdController>
{

    string clearStage = "ad_clear_stage";
    string gameSceneLoad = "ad_game_scene_load";

    /// <summary>
    /// showedIndex keeps end's value at the last show; endShow blocks shows until AdShowInterval
    /// minutes pass since endShowTime.
    /// </summary>
    int end = 0;
    bool endShow = false;
    DateTime endShowTime = DateTime.MinValue;
    int showedIndex = 0;

    public void StageEnd()
    {
        end++;
        if (endShow)
        {
            Debug.Log("광고 시간 Ad Interval Difference - " + Math.Abs((DateTime.Now - endShowTime).TotalMinutes));
            if (Math.Abs((DateTime.Now - endShowTime).TotalMinutes) > Singleton<DataManager>.Instance.AdShowInterval)
            {
                endShow = false;
            }
        }
        if (end >= 3 && !endShow)
        {

            // The first show comes on the third call (3 > 0 + 1); after a show at end 3, the next
            // needs end 5 or more.
            if (end > showedIndex + 1)
            {
                endShow = true;
                StartCoroutine(G.Ads.InterstitialAd.ProcessShow("전면광고"));
                endShowTime = System.DateTime.Now;
                showedIndex = end;
            }
        }
    }

    public void ClearStage()
    {
        if (!PlayerPrefs.HasKey(clearStage))
        {
            PlayerPrefs.SetInt(clearStage, 1);
        }
        else
        {
            // The first clear only stores 1; the third clear shows an ad and stores 0, so ads fall
            // on every third clear.
            int playerPrefsValue = PlayerPrefs.GetInt(clearStage);
            playerPrefsValue++;
            if (playerPrefsValue == 3)
            {
                StartCoroutine(G.Ads.InterstitialAd.ProcessShow("전면광고 테스트"));
                playerPrefsValue = 0;
            }
            PlayerPrefs.SetInt(clearStage, playerPrefsValue);
        }
    }

    public void OnQuit()
    {
        // 전면광고노출
        StartCoroutine(G.Ads.InterstitialAd.ProcessShow("전면광고 테스트"));
    }

    public void OnGameSceneLoad()
    {
        if (!PlayerPrefs.HasKey(gameSceneLoad))
        {
            PlayerPrefs.SetInt(gameSceneLoad, 1);
        }
        else
        {
            // Same scheme with 10: every tenth load shows an ad and resets the counter.
            int playerPrefsValue = PlayerPrefs.GetInt(gameSceneLoad);
            playerPrefsValue++;
            if (playerPrefsValue == 10)
            {
                StartCoroutine(G.Ads.InterstitialAd.ProcessShow("전면광고 테스트"));
                playerPrefsValue = 0;
            }
            PlayerPrefs.SetInt(gameSceneLoad, playerPrefsValue);
        }
    }

}
