using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Full-screen event banners shown one at a time; a banner the user hides for the day is skipped
/// until the saved date changes.
/// </summary>
public class ScriptPopupBannerBig : MonoBehaviour,MonoBehaviour_Event
{
	public UI_STATE m_UI_SATATE = UI_STATE.CREATED;
	
	public UIToggle m_toggle;
	public UILabel m_label_title;
	
	public GameObject m_texture_poster;
	/// <summary>
	/// shadow
	/// </summary>
	public GameObject m_sprite_shadow;

	class Obj_banner
	{
		public string m_link_img;
		public string m_link_move;
		public string m_link_title;
		
		public Texture2D m_banner;	// 배너
	}
	Dictionary<string,Obj_banner> eventImage = new Dictionary<string, Obj_banner>();
	int m_showNum = 0;

	public string m_Callback_return = null;
	EventDelegate	m_Callback_Btn = null;
	
	// 배너 중단할 이미지 리스트
	List<string> m_ignoreList = new List<string>();
	List<string> m_dicProduct = new List<string>();


	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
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

	void OnDestroy()
	{
		// Restores the ad banner that Start hid, on every exit path, including destruction before
		// Close runs.
		G.Ads.BannerAd.SetViewStateRef(true);
	}

	// Use this for initialization
	void Start () {
		G.Ads.BannerAd.SetViewStateRef(false);

		string platform = string.Empty;
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			{
				platform = "big_apple";
			}
			break;
		case RuntimePlatform.Android:
		default:
			{
				platform = "big_google";
			}
			break;
		}

		Net_ST.I.Call_PublicValue(this,"event_urls"+"|"+platform);

		string day_now = System.DateTime.Now.ToString("yyyyMMdd");
		string day_stop = Net_ST.I.LOADTEXT("BIG_BANNER_OFFTIME","0");
		// The hide list only applies on the same calendar day it was saved; on any other day it
		// stays empty and every banner shows again.
		if(day_now == day_stop)
			m_ignoreList = new List<string>(Net_ST.I.LOADTEXT("BIG_BANNER_OFFLIST",string.Empty).Split(','));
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

		// Textures arrive asynchronously, so the poster is assigned whenever the current banner's
		// texture has loaded and differs from the one shown.
		if(m_dicProduct.Count > m_showNum)
		{
			m_label_title.text = eventImage[m_dicProduct[m_showNum]].m_link_title;
			UITexture texture = m_texture_poster.GetComponent<UITexture>();

			string key = m_dicProduct[m_showNum];
			if(eventImage[key].m_banner == null)
				return;
			if(texture.mainTexture == eventImage[key].m_banner)
				return;

			texture.mainTexture = eventImage[key].m_banner;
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
			Debug.Log("[URLs]:" + _msg.GetText());
			string type = _msg.NextToken();
			if(!type.Equals("event_urls"))
			{
				Debug.LogWarning("네트워크 에러 event_urls: 원하지않는값 전달");
			}
				
			int count_url = int.Parse (_msg.NextToken ());
			for(int i = 0 ; i < count_url ; i++)
			{
				Obj_banner obj_banner = new Obj_banner();
				obj_banner.m_link_title = _msg.NextToken();
				obj_banner.m_link_img = _msg.NextToken();
				obj_banner.m_link_move = _msg.NextToken();

				// Hidden banners are dropped before they are added to the dictionary, and so is an
				// image link that repeats, as it would throw on Add.
				if(m_ignoreList.Contains(obj_banner.m_link_img) || eventImage.ContainsKey(obj_banner.m_link_img))
					continue;

				m_dicProduct.Add(obj_banner.m_link_img);
				eventImage.Add(obj_banner.m_link_img,obj_banner);

				StartCoroutine(ImageLoad(obj_banner.m_link_img));
			}

			// With nothing to show, the state is forced to READY_TOUCH so that Close is not
			// rejected, and the popup closes at once.
			if(m_dicProduct.Count == 0)
			{
				m_UI_SATATE = UI_STATE.READY_TOUCH;
				Close();
			}
		}
			break;
		default:
			STM.I.Default_Event(this, transform, _msg_type,_msg);
			// Other messages are handled by the shared handler, and touch is re-enabled so the
			// popup cannot be stuck waiting.
			m_UI_SATATE = UI_STATE.READY_TOUCH;
			break;
		}
	}
	IEnumerator ImageLoad(string url)
	{
		if(url != null)
		{
			yield return STM.I.Load_Texture (url, (result) => {

				if(result.m_texture != null)
					eventImage[url].m_banner = result.m_texture;
			});

			yield return new WaitForEndOfFrame ();
		}
	}
	
	public void Click_URL()
	{
		string link = eventImage [m_dicProduct [m_showNum]].m_link_move;

		if(string.IsNullOrEmpty(link))
			return;

		Application.OpenURL(link);
	}

	public void Click_OffView()
	{
		string key = eventImage[m_dicProduct[m_showNum]].m_link_img;
		if(m_ignoreList.Contains(key) == false)
			m_ignoreList.Add(key);

		// The whole list is rewritten with today's date, so banners hidden earlier on the same day
		// stay hidden.
		Net_ST.I.SAVETEXT("BIG_BANNER_OFFLIST",string.Join(",",m_ignoreList.ToArray()));
		Net_ST.I.SAVETEXT("BIG_BANNER_OFFTIME",System.DateTime.Now.ToString("yyyyMMdd"));
		StartCoroutine(Close_delay());
	}
	IEnumerator Close_delay()
	{
		// The short delay lets the toggle's visual change play before the popup advances or
		// closes.
		yield return new WaitForSeconds(0.3f);
		Close();
	}

	public void Close()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;
		
		// Close first moves on to the next banner and resets the toggle; only the last banner
		// plays the close tween.
		if(m_dicProduct.Count > m_showNum + 1)
		{
			m_toggle.value = false;
			m_showNum++;
			return;
		}

		m_UI_SATATE = UI_STATE.CLOSE_ANI;
		GetComponent<UIPlayTween>().Play(true);

		
		if(m_Callback_Btn != null)
		{
			m_Callback_Btn.parameters[0].obj = gameObject.GetComponent<ScriptPopupBannerBig>();
			m_Callback_Btn.parameters[0].field = "m_Callback_return";
			
			EventDelegate.Add(GetComponent<UIPlayTween>().onFinished,m_Callback_Btn);	
		}
		
		Debug.Log("빅배너 닫기 요청");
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
