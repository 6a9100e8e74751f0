/*
 * Pages through one episode's stages and starts one. Show picks the episode, Prev and Next keep
 * the stage within 1 to 80, and Refresh and Play read the star value from DataManager, where a
 * negative value means locked.
 */
using UnityEngine;

/// <summary>
/// 스테이지 선택 : 에피소드의 스테이지를 넘겨 보고 (별 -1 잠김, 0 열림, 1~3 획득) 열린 스테이지를 시작한다.
/// </summary>
public class StageSelectUI : MonoBehaviour
{
    public UILabel stageLabel;

    int episode = 1;
    int stage = 1;

    public void Show(int ep)
    {
        episode = ep;
        gameObject.SetActive(true);
        Refresh();
    }

    public void Refresh()
    {
        // Episode and stage are 1-based, so episode 2, stage 5 reads data[1].star[4]. Show does
        // not reset stage when the episode changes.
        int star = Singleton<DataManager>.Instance.episodeData.data[episode - 1].star[stage - 1];
        stageLabel.text = episode + "-" + stage + (star < 0 ? " Locked" : " Star " + star);
    }

    public void Prev()
    {
        if (stage > 1)
            stage--;
        Refresh();
    }

    public void Next()
    {
        if (stage < 80)
            stage++;
        Refresh();
    }

    public void Play()
    {
        if (Singleton<DataManager>.Instance.episodeData.data[episode - 1].star[stage - 1] < 0)
            return;
        Singleton<GameManager>.Instance.StartStage(episode, stage);
    }

    public void Back()
    {
        gameObject.SetActive(false);
        Singleton<GameManager>.Instance.episodeUI.gameObject.SetActive(true);
    }
}
