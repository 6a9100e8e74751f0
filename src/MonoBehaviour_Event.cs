///----------
/// 서버 응답을 받는 객체 (Net_ST 의 요청마다 보낸 객체가 응답을 받는다)
///----------
public interface MonoBehaviour_Event
{
    void Event(MSG_TYPE _msg_type, MSG_paser _msg);
}
