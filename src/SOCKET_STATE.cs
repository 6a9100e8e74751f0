///----------
/// 소켓 상태 (Net_ST.Get_State)
///----------
public enum SOCKET_STATE
{
    /// <summary>
    /// 소켓 없음 / 접속중
    /// </summary>
    INVALIDATE,
    /// <summary>
    /// 접속 실패 / 끊김
    /// </summary>
    DISCONNECT,
    /// <summary>
    /// 접속됨, 요청 가능
    /// </summary>
    MSGREADY,
}
