/*
 * A paged tutorial popup: each page is one animation name from m_info_ani, and m_pageNow indexes
 * that list. Start limits the requested page to the last page and shows it. Button_OK moves
 * forward, or closes on the last page; Button_BACK moves back but stops at page 0. Close starts
 * the close tween and, if Init_Callback bound a method, attaches it to the tween's onFinished with
 * m_Callback_return as its first argument.
 */
using UnityEngine;
public class ScriptPopupTutorial : MonoBehaviour, MonoBehaviour_Event
{
	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}
	public ScriptPopupTutorial.UI_STATE m_UI_SATATE = ScriptPopupTutorial.UI_STATE.CREATED;
	public SceneMain m_title;
	public GameObject m_sprite_shadow;
	public GameObject m_buttonOk;
	public GameObject m_buttonR;
	public GameObject m_buttonL;
	public UILabel m_page_info;
	public AF_SPRITE_ANI m_info_ani;
	private int m_pageNow;
	private int m_pageMax = 1;
	public string m_Callback_return;
	private EventDelegate m_Callback_Btn;
	/// <summary>
	/// _start_page only takes effect if this is called before Start, because Start reads m_pageNow
	/// and draws the first page.
	/// </summary>
	public void Init_Callback(MonoBehaviour _sender, string _Ok_method, string _Ok_return, int _start_page = 0)
	{
		if (_sender != null && _Ok_method != null)
		{
			this.m_Callback_return = _Ok_return;
			this.m_Callback_Btn = new EventDelegate(_sender, _Ok_method);
		}
		this.m_pageNow = _start_page;
	}
	private void Start()
	{
		this.m_UI_SATATE = ScriptPopupTutorial.UI_STATE.CREATED;
		this.m_pageMax = this.m_info_ani.Get_AniNAMEs().Count;
		// Caps the start page at the last page; for example, start page 7 with 4 animations gives
		// 3. With no animations the result is -1, and the index on the next lines throws.
		this.m_pageNow = System.Math.Min(this.m_pageMax - 1, this.m_pageNow);
		// The integer addition happens before the string joins, so page 0 of 4 reads "1/4".
		this.m_page_info.text = this.m_pageNow + 1 + "/" + this.m_pageMax;
		this.m_info_ani.SetAnimation(this.m_info_ani.Get_AniNAMEs()[this.m_pageNow]);
		this.InfoReset();
	}
	private void Update()
	{
        switch (this.m_UI_SATATE)
        {
            case ScriptPopupTutorial.UI_STATE.CREATED:
                if (!this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
                {
                    this.m_UI_SATATE = ScriptPopupTutorial.UI_STATE.READY_TOUCH;
                }
                break;
            case ScriptPopupTutorial.UI_STATE.READY_TOUCH:
                break;
        }
        if (this.m_UI_SATATE == ScriptPopupTutorial.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
        {
            this.Close();
        }
    }
	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
	}
	public void Button_OK()
	{
		// With 3 pages, OK on page index 2 closes the popup instead of moving forward.
		if (this.m_pageNow + 1 >= this.m_pageMax)
		{
			this.Close();
			return;
		}
		this.m_pageNow++;
		this.InfoReset();
	}
	public void Button_BACK()
	{
		if (this.m_pageNow - 1 < 0)
		{
			return;
		}
		this.m_pageNow--;
		this.InfoReset();
	}
	private void InfoReset()
	{
		// Shows the right arrow except on the last page, and the left arrow except on the first.
		this.m_buttonR.SetActive(this.m_pageNow < this.m_pageMax - 1);
		this.m_buttonL.SetActive(this.m_pageNow > 0);
		this.m_page_info.text = this.m_pageNow + 1 + "/" + this.m_pageMax;
		this.m_info_ani.SetAnimation(this.m_info_ani.Get_AniNAMEs()[this.m_pageNow]);
	}
	public void Close()
	{
		if (this.m_UI_SATATE != ScriptPopupTutorial.UI_STATE.READY_TOUCH)
		{
			return;
		}
		this.m_UI_SATATE = ScriptPopupTutorial.UI_STATE.CLOSE_ANI;
		base.GetComponent<UIPlayTween>().Play(true);
		if (this.m_Callback_Btn != null)
		{
			// The callback is attached to onFinished only here, so it runs after the close tween
			// finishes and gets m_Callback_return as its first argument.
			this.m_Callback_Btn.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupTutorial>();
			this.m_Callback_Btn.parameters[0].field = "m_Callback_return";
			EventDelegate.Add(base.GetComponent<UIPlayTween>().onFinished, this.m_Callback_Btn);
		}
		Debug.Log("튜토리얼 닫기 요청");
	}
	public void Closed()
	{
		if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			this.m_UI_SATATE = ScriptPopupTutorial.UI_STATE.CLOSED;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
