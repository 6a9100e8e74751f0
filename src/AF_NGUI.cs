using UnityEngine;

/// <summary>
/// 제네시스 ANI 를 NGUI 출력 순서에 맞추는 컴포넌트
/// </summary>
public class AF_NGUI : MonoBehaviour
{
    /// <summary>
    /// NGUI 출력 순서
    /// </summary>
    public int depth = 0;
}
