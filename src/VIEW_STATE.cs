/// <summary>
/// 팝업 보기 상태 (NONE 이 기본값)
/// </summary>
public enum VIEW_STATE
{
    NONE,
    SHOWING,
    OPENED,
}
