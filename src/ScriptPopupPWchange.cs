/*
 * Walks a user through resetting a lost password in three server round trips. First the typed id
 * is looked up, and the reply supplies a uid and a security question. Next the answer is sent as a
 * lost-password login. Finally a new password, entered twice, is sent as a hash. Each button sends
 * its request and moves to a CALL_* state that blocks further clicks. Event handles the reply and
 * returns to READY_TOUCH. After a successful change the saved credentials are updated and the
 * login reply is passed to m_title. Closing replaces this popup with a login popup.
 */
using UnityEngine;

public class ScriptPopupPWchange : MonoBehaviour, MonoBehaviour_Event
{
	public enum UI_STATE
	{
		CREATED = 0,
		OPEN_ANI,
		READY_TOUCH,
		CALL_FIND_UID,
		CALL_SET_VALUE,
		CALL_LOGIN,
		CLOSE_ANI,
		CLOSED
	}
	public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

	[Header("Reference")]
	public SceneMain m_title = null;

	public GameObject m_sprite_shadow = null;

	public GameObject m_textbox_id = null;
	public UILabel m_label_question = null;
	public GameObject m_textbox_answer = null;
	public GameObject m_button_id = null;
	public GameObject m_button_answer = null;
	public GameObject m_button_close = null;
	public GameObject m_group_answer = null;

	public GameObject m_group_newpass = null;
	public GameObject m_textbox_pass1 = null;
	public GameObject m_textbox_pass2 = null;
	
	public GameObject m_popupLogin = null;

	/// <summary>
	/// The typed id, the uid from the FIND_ID reply and the first password entry are kept so the
	/// success handler can store them.
	/// </summary>
	private string m_id = string.Empty; 
	/// <summary>
	/// Holds the LOGIN_LOSTPASS reply until the password change succeeds. It is then cast back and
	/// passed to Login_Sucess.
	/// </summary>
	private object m_myData = null;
	private string m_uid = string.Empty;
	private string m_pass1 = string.Empty; 
	private string m_pass2 = string.Empty; 

	void Start()
	{
		m_UI_SATATE = UI_STATE.CREATED;
		m_group_answer.SetActive(false);
		m_group_newpass.SetActive(false);
	}

	public void CallBack(string _type)
	{
		Debug.Log("CallBack: " + _type);

		switch (_type)
		{
		case "ok_본인확인":
			m_group_newpass.SetActive(true);
			m_button_answer.SetActive(false);
			m_button_close.SetActive(false);
			break;
		case "ok_변경성공":
			// 저장해놓은 값만 바꾸어주면 됨
			bool _is_save_id = (Net_ST.I.LOADTEXT("IS_SAVE_ID", "true") == "true");
			Net_ST.I.SAVETEXT("SAVED_UID", _is_save_id ? m_uid : string.Empty);
			Net_ST.I.SAVETEXT("SAVED_ID", _is_save_id ? m_id : string.Empty);
			Net_ST.I.SAVETEXT("SAVED_PASS", _is_save_id ? Net_ST.I.GetHash(m_pass1).ToString() : string.Empty);

			m_title.Login_Sucess((MSG_paser)m_myData);
			break;
		}
	}

	void Update()
	{
		switch (m_UI_SATATE)
		{
			case UI_STATE.CREATED:
				if(m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
				{
					m_UI_SATATE = UI_STATE.READY_TOUCH;
				}
			break;
			case UI_STATE.READY_TOUCH:
			break;
		}

		if(m_UI_SATATE== UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			Close();
		}
	}

	/// <summary>
	/// Every reply, errors included through the default branch, returns the state to READY_TOUCH so
	/// the buttons work again.
	/// </summary>
	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
		switch (_msg_type)
		{
			case MSG_TYPE.FIND_ID:
				// The FIND_ID reply carries the uid first and then the security question text, and
				// they must be read in that order.
				m_uid = _msg.NextToken();
				m_label_question.text = _msg.NextToken();
				m_group_answer.SetActive(true);
				m_button_id.SetActive(false);
				m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
			case MSG_TYPE.LOGIN_LOSTPASS:
				STM.I.PopupOk(this, this.transform, "안내", "본인확인이 되었습니다. \r\n변경하실 패스워드를 입력해주세요", "CallBack", "ok_본인확인");
				m_myData = _msg;
				m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
			case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
				STM.I.PopupOk(this, this.transform, "안내", "해당 아이디를 찾을 수 없습니다.", "CallBack", "ok_없는아이디");
				m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
			case MSG_TYPE.VALUE_SET:
				STM.I.PopupOk(this, this.transform, "안내", "패스워드 변경 성공\r\n메인메뉴로 이동합니다.", "CallBack", "ok_변경성공");
				m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
			default:
				STM.I.Default_Event(this, this.transform, _msg_type, _msg);
				m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
		}
	}

	public void Click_Check()
	{
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_id = m_textbox_id.GetComponent<UIInput>().value;
		// Ids shorter than 4 characters, such as "abc", are rejected locally and no request is
		// sent.
		if (m_id == null || m_id.Length < 4)
		{
			STM.I.PopupOk(this, this.transform, "안내", "ID 는 4글자 이상을 입력해주세요", "CallBack", "ok_아이디누락");
			return;
		}

		Net_ST.I.Call_Find_id(this, m_id);

		m_UI_SATATE = UI_STATE.CALL_FIND_UID;
	}

	public void Click_Answer()
	{
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		string _answer = m_textbox_answer.GetComponent<UIInput>().value;
		if (string.IsNullOrEmpty(_answer))
		{
			STM.I.PopupOk(this, this.transform, "안내", "비밀번호 분실질문에 대한\r\n답변을 입력해주세요", "CallBack", "ok_질문답없음");
			return;
		}

		Net_ST.I.Call_LostPassLogin(this, m_uid, _answer, "android_free");

		m_UI_SATATE = UI_STATE.CALL_LOGIN;
	}

	public void Click_PWchange()
	{
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_pass1 = m_textbox_pass1.GetComponent<UIInput>().value;
		m_pass2 = m_textbox_pass2.GetComponent<UIInput>().value;
		// The length check runs before the match check. Only the hash of the password is sent,
		// never the typed text.
		if (m_pass1 == null || m_pass1.Length < 4)
		{
			STM.I.PopupOk(this, this.transform, "안내", "비밀번호는 4글자 이상을 입력해주세요", "CallBack", "ok_자릿수부족");
			return;
		}
		if (m_pass1 != m_pass2)
		{
			STM.I.PopupOk(this, this.transform, "안내", "비밀번호가 다릅니다.", "CallBack", "ok_비번체크");
			return;
		}

		Net_ST.I.Call_PrivateValSet(this, "password", Net_ST.I.GetHash(m_pass1).ToString());

		m_UI_SATATE = UI_STATE.CALL_SET_VALUE;
	}

	public void Close_Back()
	{
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		Close();
	}

	public void Close()
	{
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_UI_SATATE = UI_STATE.CLOSE_ANI;

		this.GetComponent<UIPlayTween>().Play(true);

		Debug.Log("비번변경 닫기 요청");
	}

	/// <summary>
	/// Once the shadow has faded below 0.1 alpha, a login popup is spawned under the same parent,
	/// with the same scale and title reference, before this one is destroyed.
	/// </summary>
	public void Closed()
	{
		if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			GameObject _login = Object.Instantiate(m_popupLogin);
			_login.SetActive(true);
			_login.transform.parent = this.transform.parent;
			_login.transform.localScale = this.transform.localScale;
			_login.GetComponent<ScriptPopupLogin>().m_title = m_title;

			m_UI_SATATE = UI_STATE.CLOSED;
			Destroy(gameObject);
		}
	}
}
