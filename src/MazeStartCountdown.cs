using System.Collections;
using UnityEngine;

/// <summary>
/// 시작 카운트다운 : "3", "2", "1" 을 1초씩 보여준 뒤 게임을 시작한다. CountDownAdapter shows the label as
/// png/count_N, and the empty text after "1" as count_0.
/// </summary>
public class MazeStartCountdown : MonoBehaviour
{
    public UILabel count;

    /// <summary>
    /// A newer Init makes an older countdown (still hiding itself) stop.
    /// </summary>
    int run = 0;

    public void Init()
    {
        gameObject.SetActive(true);
        StartCoroutine(Count(++run));
    }

    IEnumerator Count(int id)
    {
        for (int i = 3; i > 0; i--)
        {
            count.text = i.ToString();
            yield return new WaitForSeconds(1f);
        }
        count.text = string.Empty;
        Singleton<GameManager>.Instance.gameStarted = true;

        yield return new WaitForSeconds(0.5f);
        if (id == run)
            gameObject.SetActive(false);
    }
}
