/*
 * Logs a player in with an id and password, and remembers them in saved text when the save toggle
 * is on. Start restores the saved credentials and sends a logout request. Click_LOGIN either logs
 * in directly with a remembered uid or first asks the server to find the uid for the typed id; the
 * FIND_ID reply stores the uid and calls Click_LOGIN again. A LOGIN reply saves or clears the
 * credentials, hands the message to the title scene and closes the popup. The account-creation and
 * password-change buttons open sibling popups and close this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScriptPopupLogin : MonoBehaviour, MonoBehaviour_Event
{
    public enum UI_STATE
    {
        CREATED = 0,    //생성후
        OPEN_ANI,       //오픈 요청
        READY_TOUCH,    //터치가능
        CALL_FIND_UID,  //아이디 찾기
        CALL_LOGIN,     //로그인
        CALL_LOGOUT,    //로그아웃
        CLOSE_ANI,      //닫기 요청
        CLOSED          //닫음
    }

    //  공용변수
    public UI_STATE m_UI_SATATE;

    public SceneMain m_title;
    public GameObject m_sprite_shadow;

    public GameObject m_textbox_id;
    public GameObject m_textbox_pass;
    public GameObject m_toggle_save;

    public GameObject m_popupPolicy;
    public GameObject m_popupPW_Change;

    /// <summary>
    /// Values from the latest attempt; the FIND_ID and LOGIN handlers write them to saved text.
    /// </summary>
    string m_id = string.Empty;
    string m_pass = string.Empty;
    string m_uid = string.Empty;
    string m_question = string.Empty;
    //  유니티함수

    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;

        // Saving defaults to on when nothing has been stored yet.
        bool is_save = (Net_ST.I.LOADTEXT("IS_SAVE_ID", "true") == "true");
        m_toggle_save.GetComponent<UIToggle>().value = is_save;
        if (is_save)
        {
            m_uid = Net_ST.I.LOADTEXT("SAVED_UID", string.Empty);
            m_textbox_id.GetComponent<UIInput>().value = Net_ST.I.LOADTEXT("SAVED_ID", string.Empty);
            m_textbox_pass.GetComponent<UIInput>().value = Net_ST.I.LOADTEXT("SAVED_PASS", string.Empty);
        }
        Net_ST.I.Call_Logout(this);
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

    //  수신 메시지 처리
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.FIND_ID:
                m_uid = _msg.NextToken();
                m_question = _msg.NextToken();
                Debug.Log("패스워드 질문:" + m_question);
                if (string.IsNullOrEmpty(m_uid))
                {

                }

                // Saving the id here makes the repeated Click_LOGIN match SAVED_ID, so it takes
                // the direct-login branch if the uid has at least 24 characters.
                Net_ST.I.SAVETEXT("SAVED_UID", m_uid);
                Net_ST.I.SAVETEXT("SAVED_ID", m_id);
                // Reset to READY_TOUCH first, because Click_LOGIN ignores calls in any other
                // state.
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                Click_LOGIN();
                break;
            case MSG_TYPE.LOGIN:
                bool is_save = m_toggle_save.GetComponent<UIToggle>().value;
                Net_ST.I.SAVETEXT("IS_SAVE_ID", (is_save ? "true" : "false"));
                // With saving off, the stored uid, id and password are overwritten with empty
                // strings.
                Net_ST.I.SAVETEXT("SAVED_UID", (is_save ? m_uid : string.Empty));
                Net_ST.I.SAVETEXT("SAVED_ID", (is_save ? m_id : string.Empty));
                Net_ST.I.SAVETEXT("SAVED_PASS", (is_save ? m_pass : string.Empty));
                m_title.Login_Sucess(_msg);
                // READY_TOUCH lets the Close below run.
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                Close();
                break;

            default:
                // Clearing the cached id, uid and password sends the next attempt through the
                // find-id request.
                if (_msg_type == MSG_TYPE.SERVER_MSG_NOT_FOUND_ID)
                    m_uid = m_pass = m_id = string.Empty;

                STM.I.Default_Event(this, transform, _msg_type, _msg);
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
        }
    }

    public void Click_LOGIN()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;

        m_id = m_textbox_id.GetComponent<UIInput>().value;
        m_pass = m_textbox_pass.GetComponent<UIInput>().value;
        // 저장된 패스워드는 이미 해시
        if (string.IsNullOrEmpty(m_pass) || m_pass != Net_ST.I.LOADTEXT("SAVED_PASS", string.Empty))
            m_pass = Net_ST.I.GetHash(m_pass).ToString();

        // Direct login needs a cached uid of at least 24 characters and a typed id equal to the
        // saved id.
        if (!string.IsNullOrEmpty(m_uid) && (m_uid.Length >= 24)
            && m_textbox_id.GetComponent<UIInput>().value == Net_ST.I.LOADTEXT("SAVED_ID", string.Empty))
        {            
            // 아이디 찾기 없이 로그인 완료
            Net_ST.I.Call_Login(this, m_uid, m_pass, "android_free");
            m_UI_SATATE = UI_STATE.CALL_LOGIN;            
        }
        else
        {
            // 아이디 찾기
            Net_ST.I.Call_Find_id(this, m_id);
            m_UI_SATATE = UI_STATE.CALL_FIND_UID;
         
        }
    }

    public void Click_CREAT()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        // The new popup goes under the same parent and gets the same title reference before this
        // popup closes.
        GameObject go = GameObject.Instantiate(m_popupPolicy);
        go.SetActive(true);
        go.transform.parent = transform.parent;
        go.transform.localScale = transform.localScale;
        go.GetComponent<ScriptPopupPolicy>().m_title = m_title;
        Close();
    }

    public void Click_FINDPASS()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        GameObject go = GameObject.Instantiate(m_popupPW_Change);
        go.SetActive(true);
        go.transform.parent = transform.parent;
        go.transform.localScale = transform.localScale;
        go.GetComponent<ScriptPopupPWchange>().m_title = m_title;
        Close();
    }

    public void Close()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }
        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);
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
