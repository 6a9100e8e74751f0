using UnityEngine;

/// <summary>
/// Coupon entry popup; the server's result code picks the message shown to the user.
/// </summary>
public class ScriptPopupCoupon : MonoBehaviour,MonoBehaviour_Event
{
	public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

	public GameObject m_sprite_shadow;
	public GameObject m_textbox_coupon_id;
	
	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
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

		if(m_UI_SATATE == UI_STATE.READY_TOUCH)
		{
			if(STM.I.Is_PRESS_BACK(this))
			   Close();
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
		// An unrecognised result code shows no popup at all.
		case MSG_TYPE.COUPON:
		{
			Debug.Log("[쿠폰]:" + _msg.GetText());
			string check = _msg.NextToken();
			switch(check)
			{
			// 가짜
			case "fake":
			{
				STM.I.PopupOk (this, transform, "쿠폰등록 실패", "쿠폰 번호가 올바르지 않습니다.");
				break;
			}
			// 만료
			case "dateover":
			{
				STM.I.PopupOk (this, transform, "쿠폰등록 실패", "쿠폰의 유효기간이 만료되었습니다.");
				break;
			}
			// 사용됨
			case "used":
			{
				STM.I.PopupOk (this, transform, "쿠폰등록 실패", "이미 사용된 쿠폰입니다");
				break;
			}
			// 이미 사전등록 완료
			case "already_pre":
			{
				// already_pre carries one extra token, which is placed in the message inside the
				// brackets.
				STM.I.PopupOk (this, transform, "쿠폰등록 실패", "다른 ["+_msg.NextToken() +"] 사전예약쿠폰을 이미 사용하셨습니다.");
				break;
			}
			// 이미 완료
			case "already_etc":
			{
				STM.I.PopupOk (this, transform, "쿠폰등록 실패", "같은 종류의 쿠폰을 이미 사용하셨습니다.");
				break;
			}
			case "success":
			{
				STM.I.PopupOk (this, transform, "쿠폰등록 성공", "쿠폰이 정상 등록 되었습니다.\n메일함을 확인하세요");
				break;
			}

			}

			break;
		}
		default:
			STM.I.Default_Event(this, transform, _msg_type,_msg);
			// Any other message, such as an error, returns the popup to READY_TOUCH so that input
			// is accepted again.
			m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
		}
	}

	public void Click_UseCoupon()
	{
		// The input text goes through CPC before it is sent.
		string couponID = Net_ST.I.CPC(m_textbox_coupon_id.GetComponent<UIInput>().value);
		Net_ST.I.Call_UseCoupon(this, couponID);
	}
	
	public void Close()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_UI_SATATE = UI_STATE.CLOSE_ANI;
		GetComponent<UIPlayTween>().Play(true);
		Debug.Log("쿠폰 닫기 요청");
	}
	
	public void Closed()
	{
		if(m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			m_UI_SATATE = UI_STATE.CLOSED;
			Destroy(gameObject);
		}
	}
}
