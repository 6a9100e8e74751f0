/*
 * Shows the daily attendance reward board, driven by two server replies in a fixed order. Start
 * hides the check mark and requests the "login_goods" public value. Its PUBLIC_VALUE reply is
 * handed to Parse, which fills each day slot's item icon and count. Only after that is
 * "login_combo" requested, and its VALUE_GET reply stores the attendance count, ticks the earlier
 * days and moves the check mark onto the current day. Input waits until the shadow's opening fade
 * ends, and Close and Closed then fade the popup out and destroy it.
 */
using UnityEngine;

public class ScriptPopupAttendance : MonoBehaviour,MonoBehaviour_Event
{
	public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

	public GameObject m_sprite_shadow;
	public GameObject m_panel;
	public GameObject m_check;
	public string m_Callback_return = null;
	/// <summary>
	/// Set only by Init_Callback, and only when both sender and method are non-null; Close binds
	/// its first parameter to the m_Callback_return field and runs it when the closing tween
	/// finishes.
	/// </summary>
	EventDelegate	m_Callback_Btn = null;

	public enum UI_STATE
	{
		CREATED,
		OPEN_ANI,
		READY_TOUCH,
		CALL_REWARD,
		CLOSE_ANI,
		CLOSED,
	}

	public void Init_Callback(MonoBehaviour _sender, string _Ok_method, string _Ok_return)
	{
		if(_sender != null && _Ok_method != null)
		{
			m_Callback_return = _Ok_return;
			m_Callback_Btn = new EventDelegate(_sender,_Ok_method);
		}
	}

	// Use this for initialization
	void Start () {
		m_check.SetActive(false);
		Net_ST.I.Call_PublicValue(this,"login_goods");
		Debug.Log("[로그인 굿즈 콜]");
		m_UI_SATATE = UI_STATE.CREATED;
	}

	// Update is called once per frame
	void Update () {
		switch(m_UI_SATATE)
		{
		case UI_STATE.CREATED:
			// A disabled TweenAlpha on the shadow means the opening fade is over; until then the
			// state stays CREATED, so Close and the back key are ignored.
			if( m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false )
				m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
		case UI_STATE.READY_TOUCH:
			
			break;
			
		}

		// Whenever the check animation pauses, it is set to loop and switched to animation 40003,
		// so after its first run it keeps replaying.
		if( m_check.GetComponent<AF_SPRITE_ANI>().m_isPause == true )
		{
			m_check.GetComponent<AF_SPRITE_ANI>().m_isLoop = true;
			m_check.GetComponent<AF_SPRITE_ANI>().SetAnimation(40003);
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
		case MSG_TYPE.PUBLIC_VALUE:
		{
			Debug.Log("[login_goods]:" + _msg.GetText());
			Parse(_msg);
			// Requested here rather than in Start so the day slots are filled before the check
			// mark is placed on them.
			Net_ST.I.Call_PrivateValGet(this,"login_combo");
		}
		break;
		case MSG_TYPE.VALUE_GET:
			int count = int.Parse(_msg.NextToken());
			STD.I.m_attendanceCount = count;
			// The loop runs count + 1 times: with count 3, days 0, 1 and 2 get their "Sprite
			// check" child shown and day 3 gets m_check moved onto it.
			for(int i = 0 ; i <= count ; i++)
			{
				Transform sprite_da = m_panel.transform.Find("Sprite day"+i);
				if(i == count)
				{
					m_check.SetActive(true);
					m_check.transform.position = sprite_da.position;
				}
				else
				{
					if(sprite_da.Find ("Sprite check").gameObject != null)
						sprite_da.Find ("Sprite check").gameObject.SetActive(true);
				}
			}
			break;
		default:
			STM.I.Default_Event(this, transform.parent, _msg_type,_msg);
			break;
		}
	}

	void Parse(MSG_paser _msg)
	{
		string type = _msg.NextToken();
		if(!type.Equals("login_goods"))
		{
			Debug.LogWarning("네트워크 에러 login_goods: 원하지않는값 전달");
		}
		
		// Layout after the type token: the entry count, then pairs of a day token like "Lo2" and
		// an "item:count" token like "A:5". That pair fills "Sprite day2" from the item row keyed
		// "A" and labels it "x5". An empty day token ends the loop early. A failing entry is
		// logged and skipped, and the rest are still processed.
		int max = int.Parse(_msg.NextToken ());

		for(int i = 0 ; i < max ; i++)
		{
			try
			{
				string day = _msg.NextToken ();
				string spri_item = _msg.NextToken ();
				if(string.IsNullOrEmpty(day)) break;
				
				int item_index = STM.I.Table_FindRow("item", 0, spri_item.Split(':')[0]);
				int index = int.Parse(day.Replace("Lo",string.Empty));

				Transform sprite_item = m_panel.transform.Find("Sprite day"+index).transform.Find ("Sprite item");
				Transform label_count = m_panel.transform.Find("Sprite day"+index).transform.Find ("Label count");

				UISprite r_sprite = sprite_item.GetComponent<UISprite>();
				UILabel r_count = label_count.GetComponent<UILabel>();
				int total = int.Parse(spri_item.Split(':')[1]);

				// Column 2 of the item row names the atlas under NguiAtlas and column 3 names the
				// sprite; a count of 1 hides the label.
				string root = "NguiAtlas/" + STM.I.Table_Text("item",2,item_index);
				r_sprite.atlas = Resources.Load(root, typeof(UIAtlas)) as UIAtlas;
				r_sprite.spriteName = STM.I.Table_Text("item",3,item_index);
				r_count.enabled = total > 1;
				r_count.text = "x"+total;
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("출석보상 에러:" + e.Message);
			}
		}
	}

	public void Close()
	{
		// Close works only from READY_TOUCH, so pressing again during the closing animation does
		// not replay the tween or add the callback twice.
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_UI_SATATE = UI_STATE.CLOSE_ANI;
		GetComponent<UIPlayTween>().Play(true);
		
		if(m_Callback_Btn != null)
		{
			m_Callback_Btn.parameters[0].obj = gameObject.GetComponent<ScriptPopupAttendance>();
			m_Callback_Btn.parameters[0].field = "m_Callback_return";
			
			EventDelegate.Add(GetComponent<UIPlayTween>().onFinished,m_Callback_Btn);	
		}

		Debug.Log("출석보상 닫기 요청");
	}
	
	public void Closed()
	{
		// Does nothing unless the shadow has faded below 0.1 alpha, so the popup is destroyed only
		// at the end of the fade-out.
		if(m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			m_UI_SATATE = UI_STATE.CLOSED;
			Destroy(gameObject);
		}
	}
}
