using UnityEngine;

/// <summary>
/// 획득한 별 표시 : 별 n개를 켠다.
/// </summary>
public class StarArranger : MonoBehaviour
{
    public UISprite[] stars;

    public void SetStar(int count)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(i < count);
        }
    }
}
