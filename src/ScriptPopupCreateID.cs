/*
 * Runs an account-creation popup that works in two server round trips. Click_Check sends the typed
 * ID for a lookup, and a FIND_ID reply means the ID is taken. A SERVER_MSG_NOT_FOUND_ID reply
 * marks that exact ID as checked. Click_Join validates the form and sends the join request. The
 * JOIN reply saves the new account locally, and acknowledging its popup closes this one. Clicks
 * act only in READY_TOUCH, and every server reply returns there. Closed then opens the login popup
 * before destroying this one.
 */
using UnityEngine;

public class ScriptPopupCreateID : MonoBehaviour,MonoBehaviour_Event
{
	public UI_STATE m_UI_SATATE = UI_STATE.CREATED;
	public SceneMain m_title;

	public GameObject m_sprite_shadow;
	public GameObject m_textbox_id;
	public GameObject m_textbox_pass1;
	public GameObject m_textbox_pass2;
	public GameObject m_popuplist_question;
	public GameObject m_textbox_answer;
	public GameObject m_popupLogin;
	
	string m_id = string.Empty;
	string m_pass1 = string.Empty;
	string m_pass2 = string.Empty;
	/// <summary>
	/// Holds the last ID the server reported as free; it stays null until a check succeeds.
	/// </summary>
	string m_check_id = null;

	public enum UI_STATE
	{
		CREATED,
		OPEN_ANI,
		READY_TOUCH,
		CALL_FIND_UID,
		CALL_JOIN,
		CLOSE_ANI,
		CLOSED,
	}

	// Use this for initialization
	void Start () {
		m_UI_SATATE = UI_STATE.CREATED;
	}

	public void CallBack(string _type)
	{
		Debug.Log("CallBack: " + _type);
		switch(_type)
		{
		// Only the join-success acknowledgement closes the popup; every other popup tag just
		// returns to the form.
		case "ok_가입성공":
			Close();
			break;
		default:
			break;
		}
	}

	// Update is called once per frame
	void Update () {
		switch(m_UI_SATATE)
		{
		case UI_STATE.CREATED:
			if( m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false )
				m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
		case UI_STATE.READY_TOUCH:
			
			break;
			
		}

		// The back key is handled only on Android.
		if(Application.platform == RuntimePlatform.Android)
		{
			if(m_UI_SATATE == UI_STATE.READY_TOUCH)
			{
				if(STM.I.Is_PRESS_BACK(this))
				   Close();
			}
		}
	}
	
	//msg_routine 에 등록을 해야하는 이유는 네트워크는 비동기식 구조이고
	//이벤트를 기다리는 객체는 받은 메시지중 자기와 관련된 메시지가 어떤건지 필터링 처리를 안해주면
	//내가 보낸 메시지만 내가 받아서 처리하는게 아니라 다른 객체가 보낸 메시지도 받기 때문에
	//예를 들어 아이템 획득요청에 의한 응답메시지를 받아볼 객체가 필터링 처리가 없으면
	//스킬 사용 요청을 보낸 객체도 그게 자기가 보낸 요청에 의한 응답인지 판단 할 수 있는 조건이 없기 때문에
	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
		switch (_msg_type) {
		case MSG_TYPE.FIND_ID:
			STM.I.PopupOk (this, transform, "안내", "[ " + m_id + " ] 아이디는\r\n이미 사용중입니다.", "CallBack" ,"ok_중복아이디");
			m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
			
		case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
			// Remembers the exact ID that passed, so Click_Join can tell whether the text box
			// still holds it.
			m_check_id = m_id;
			STM.I.PopupOk (this, transform, "안내", "사용 가능한 아이디 입니다.", "CallBack" ,"ok_가능아이디");
			m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
			
		case MSG_TYPE.JOIN:
			// The first token is the new uid, which is saved with the ID. The saved password and
			// attendance values are reset to empty.
			string uid = _msg.NextToken();
			Net_ST.I.SAVETEXT("SAVED_UID",uid);
			Net_ST.I.SAVETEXT("SAVED_ID",m_id);
			Net_ST.I.SAVETEXT("SAVED_PASS",string.Empty);
			Net_ST.I.SAVETEXT("ATTENDANCE",string.Empty);
			
			STM.I.PopupOk (this, transform, "안내", "회원가입 성공\r\n로그인 페이지로 이동합니다.", "CallBack" ,"ok_가입성공");
			m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
		// Any other reply, including server errors, goes to the shared default handler and unlocks
		// the form so the user can retry.
		default:
			STM.I.Default_Event(this, transform, _msg_type,_msg);
			m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
		}
	}

	public void Click_Check()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_id = m_textbox_id.GetComponent<UIInput>().value;

		// IsNullOrEmpty is checked first, so Length is never read on null: "abc" is rejected and
		// "abcd" is sent.
		if(string.IsNullOrEmpty(m_id)|| m_id.Length < 4 )
		{
			STM.I.PopupOk (this, transform, "안내", "ID 는 4글자 이상을 입력해주세요","CallBack" ,"ok_아이디누락");
			return;
		}

		Net_ST.I.Call_Find_id(this,m_id);
		m_UI_SATATE = UI_STATE.CALL_FIND_UID;
	}
	
	public void Click_Join()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_id = m_textbox_id.GetComponent<UIInput>().value;
		m_pass1 = m_textbox_pass1.GetComponent<UIInput>().value;
		m_pass2 = m_textbox_pass2.GetComponent<UIInput>().value;
		string question = m_popuplist_question.GetComponent<UIPopupList>().value;
		string answer = m_textbox_answer.GetComponent<UIInput>().value;

		// If the user edits the ID after checking it, for example from "abcd" to "abcde", the join
		// is refused until the new ID is checked.
		if(m_check_id == null || m_check_id != m_id)
		{
			STM.I.PopupOk (this, transform, "안내", "ID 중복체크를 먼저 해주세요","CallBack" ,"ok_중복체크안함");
			return;
		}

		if(string.IsNullOrEmpty(m_pass1)|| m_pass1.Length < 4 )
		{
			STM.I.PopupOk (this, transform, "안내", "비밀번호는 4글자 이상을 입력해주세요","CallBack" ,"ok_자릿수부족");
			return;
		}

		if(string.IsNullOrEmpty(answer))
		{
			STM.I.PopupOk (this, transform, "안내", "비밀번호 분실질문에 대한\r\n답변을 입력해주세요","CallBack" ,"ok_질문답없음");
			return;
		}

		// The checks run in order (checked ID, password length, answer, matching passwords), and
		// only the first failure is shown.
		if(m_pass1 != m_pass2)
		{
			STM.I.PopupOk (this, transform, "안내", "비밀번호가 다릅니다.","CallBack" ,"ok_비번체크");
			return;
		}
		
		// The password is sent as the string form of GetHash, with "google" and an empty string as
		// fixed last arguments; state CALL_JOIN blocks further clicks until a reply.
		Net_ST.I.Call_Join(this,m_id,Net_ST.I.GetHash(m_pass1).ToString(),question,answer,"google",string.Empty);		
		m_UI_SATATE = UI_STATE.CALL_JOIN;
	}

	public void Close()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_UI_SATATE = UI_STATE.CLOSE_ANI;
		GetComponent<UIPlayTween>().Play(true);
		Debug.Log("계정생성 닫기 요청");
	}
	
	public void Closed()
	{
		if(m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			// The login popup is created under the same parent, with the same scale and the same
			// m_title, before this object is destroyed.
			GameObject login = Instantiate(m_popupLogin);
			login.SetActive(true);
			login.transform.parent = transform.parent;
			login.transform.localScale = transform.localScale;
			login.GetComponent<ScriptPopupLogin>().m_title = m_title;

			m_UI_SATATE = UI_STATE.CLOSED;
			Destroy(gameObject);
		}
	}
}
