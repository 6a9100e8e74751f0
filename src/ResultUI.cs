using UnityEngine;

/// <summary>
/// 클리어 결과 화면 : 별(StarArranger), 시간(ClearTime), 이동 수(ClearMove), 보너스.
/// </summary>
public class ResultUI : MonoBehaviour
{
    public UILabel bonusLabel;

    public void Show(int bonus)
    {
        gameObject.SetActive(true);
        bonusLabel.text = "+" + bonus;
    }

    /// <summary>
    /// 다음 스테이지 버튼 : after a daily run or the last stage it goes back to the selection.
    /// </summary>
    public void Next()
    {
        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr.stageData == null || mgr.Stage == 80)
        {
            Home();
            return;
        }
        mgr.StartStage(mgr.Episode, mgr.Stage + 1);
    }

    public void Home()
    {
        gameObject.SetActive(false);
        Singleton<GameManager>.Instance.episodeUI.gameObject.SetActive(true);
    }
}
