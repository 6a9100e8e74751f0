using System.Collections;
using UnityEngine;

/// <summary>
/// 에피소드 선택 : 열린 에피소드를 넘겨 보고 고른다.
/// </summary>
public class EpisodeSelectUI : MonoBehaviour
{
    public UILabel episodeLabel;
    public GameObject dailyPanel;

    int episode = 1;

    /// <summary>
    /// Started before GameManagerHelper opens the scene's eyecatch (which closes itself as it fades); fills the
    /// list on the next frame, once the scene's data is handed over.
    /// </summary>
    public IEnumerator EyecatchClose(Transform popupParent)
    {
        yield return null;
        init();
    }

    public void init()
    {
        EpisodeInfo info = Singleton<DataManager>.Instance.episodeData.data[episode - 1];
        int cleared = 0;
        for (int i = 0; i < info.star.Length; i++)
        {
            if (info.star[i] > 0)
                cleared++;
        }
        episodeLabel.text = "Episode " + episode + " : " + cleared + "/80" + (info.Cleared() ? " Clear" : "");
    }

    public void Prev()
    {
        Move(-1);
    }

    public void Next()
    {
        Move(1);
    }

    void Move(int d)
    {
        EpisodeData data = Singleton<DataManager>.Instance.episodeData;
        int ep = episode + d;
        if (ep >= 1 && ep <= data.data.Length && data.data[ep - 1].opened)
        {
            episode = ep;
            init();
        }
    }

    public void Select()
    {
        gameObject.SetActive(false);
        Singleton<GameManager>.Instance.stageSelectUI.Show(episode);
    }

    public void Daily()
    {
        dailyPanel.SetActive(true);
    }
}
