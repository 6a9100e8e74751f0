using UnityEngine;

/// <summary>
/// 튜토리얼 안내 표시 (손가락 / 잘못된 방향).
/// </summary>
public class GuiderController : MonoBehaviour
{
    public void Show(Vector3 position)
    {
        gameObject.SetActive(true);
        transform.position = position;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
