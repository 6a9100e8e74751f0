/*
 * Deletes the player's account. Click_LeaveAccount passes the text box value through Net_ST.I.CPC
 * and sends a KILL_ME request. An ok reply shows a popup whose callback loads CiScene, and any
 * other reply re-enables input. While the request is waiting, the state is CALL_KILLME, which
 * blocks Close and the back button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScriptPopupLeaveAccount : MonoBehaviour, MonoBehaviour_Event
{
    public enum UI_STATE
    {
        CREATED = 0,    //생성후
        OPEN_ANI,       //오픈 요청
        READY_TOUCH,    //터치가능
        CALL_KILLME,    // 계정탈퇴 요청
        CLOSE_ANI,      //닫기 요청
        CLOSED          //닫음
    }

    //메시지
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);

        switch (_type)
        {
            case "ok_프로그램리셋":
                UnityEngine.SceneManagement.SceneManager.LoadScene("CiScene");
                Close();
                break;
        }
    }

    //  공용변수
    public UI_STATE m_UI_SATATE;

    public GameObject m_sprite_shadow;
    public UIInput m_textbox_testament;
    //  유니티함수

    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
    }

    void Update()
    {
        switch (m_UI_SATATE)
        {
            //  생성후
            case UI_STATE.CREATED:
                if (!m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }
                break;
            //  터치 받을 준비됨
            case UI_STATE.READY_TOUCH:
                break;
        }

        if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
        {
            Close();
        }
    }

    //  함수
    //  수신 메시지 처리
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.KILL_ME:
                switch (_msg.NextToken())
                {
                    case "ok":
                        STM.I.PopupOk(this, transform, "탈퇴 완료", "게임 초기화면으로 이동합니다.", "CallBack", "ok_프로그램리셋");
                        break;
                    default:
                        // Any reply other than ok returns to READY_TOUCH, so the player can try
                        // again or close the popup.
                        m_UI_SATATE = UI_STATE.READY_TOUCH;
                        break;
                }
                break;
            default:
                STM.I.Default_Event(this, transform, _msg_type, _msg);
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
        }
    }

    public void Click_LeaveAccount()
    {
        // The typed text is converted by CPC before it is sent.
        string pass = Net_ST.I.CPC(m_textbox_testament.value);
        Net_ST.I.KILL_ME(this, pass);
        // Set after sending, so the back button and Close are ignored until the reply arrives.
        m_UI_SATATE = UI_STATE.CALL_KILLME;
    }

    public void Close()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }
        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);
        Debug.Log("계정탈퇴 닫기 요청");
    }
    public void Closed()
    {
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(gameObject);
        }
    }
}
