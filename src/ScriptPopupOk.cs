/*
 * Drives a shared OK or yes/no popup through the UI_STATE steps. Input is ignored until the
 * shadow's TweenAlpha finishes; a press, or the back button, then starts the close tween and
 * queues the chosen callback on its onFinished. Closed destroys the popup once the shadow has
 * faded.
 */
using UnityEngine;

/// <summary>
/// 확인 / 예,아니오 공용 팝업. init_ok 는 확인 버튼만, init_yes_no 는 예/아니오 버튼을 보여준다.
/// 버튼을 누르면 닫힘 연출이 끝난 뒤에 sender 의 함수가 반환값과 함께 호출된다. 함수가 null 이면 닫기만 한다.
/// </summary>
public class ScriptPopupOk : MonoBehaviour
{
	public enum UI_STATE
	{
		CREATED = 0,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}
	/// <summary>
	/// CREATED until the intro fade ends, READY_TOUCH while presses count, then CLOSE_ANI and
	/// CLOSED.
	/// </summary>
	public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

	public GameObject m_sprite_shadow;
	public UILabel m_label_title;
	public UILabel m_label_text;
	public GameObject m_button_ok;
	public GameObject m_button_yes;
	public GameObject m_button_no;

	public string m_Ok_return;
	public string m_Cancel_return;
	private EventDelegate m_Ok_ED;
	private EventDelegate m_Cancel_ED;
	private bool m_isYesNo;

	public void init_ok(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _title, string _text)
	{
		m_Ok_return = _Ok_return;
		init_ok(_sender, Make_ED(this, _sender, _Ok_method, "m_Ok_return"), _title, _text);
	}

	public void init_ok(MonoBehaviour _sender, EventDelegate _ok_ED, string _title, string _text)
	{
		m_Ok_ED = _ok_ED;
		SetView(false, _title, _text);
	}

	public void init_yes_no(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _Cancel_method, string _Cancel_return, string _title, string _text)
	{
		m_Ok_return = _Ok_return;
		m_Cancel_return = _Cancel_return;
		init_yes_no(_sender, Make_ED(this, _sender, _Ok_method, "m_Ok_return"), Make_ED(this, _sender, _Cancel_method, "m_Cancel_return"), _title, _text);
	}

	public void init_yes_no(MonoBehaviour _sender, EventDelegate _yes, EventDelegate _no, string _title, string _text)
	{
		m_Ok_ED = _yes;
		m_Cancel_ED = _no;
		SetView(true, _title, _text);
	}

	// 반환값은 팝업(_popup)의 필드에 묶어서 넘긴다
	public static EventDelegate Make_ED(MonoBehaviour _popup, MonoBehaviour _sender, string _method, string _field)
	{
		if (_sender == null || _method == null)
			return null;

		EventDelegate _ed = new EventDelegate(_sender, _method);
		// NGUI reads the callback's first argument from this field on the popup when the delegate
		// runs, so the method gets m_Ok_return or m_Cancel_return.
		_ed.parameters[0].obj = _popup;
		_ed.parameters[0].field = _field;
		return _ed;
	}

	void SetView(bool _isYesNo, string _title, string _text)
	{
		m_isYesNo = _isYesNo;
		m_label_title.text = _title;
		m_label_text.text = _text;
		m_button_ok.SetActive(!_isYesNo);
		m_button_yes.SetActive(_isYesNo);
		m_button_no.SetActive(_isYesNo);
	}

	void Update()
	{
		switch (m_UI_SATATE)
		{
			case UI_STATE.CREATED:
				// Touch is only enabled after the shadow's fade-in tween has disabled itself.
				if (m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
				{
					m_UI_SATATE = UI_STATE.READY_TOUCH;
				}
				break;
			case UI_STATE.READY_TOUCH:
				break;
		}

		// 뒤로가기는 예/아니오 에서는 아니오, 확인창에서는 확인
		if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			if (m_isYesNo)	Button_NO();
			else			Button_OK();
		}
	}

	public void Button_OK()
	{
		Close(m_Ok_ED);
	}

	public void Button_NO()
	{
		Close(m_Cancel_ED);
	}

	void Close(EventDelegate _ed)
	{
		// Presses outside READY_TOUCH are ignored, so repeated taps close the popup only once.
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_UI_SATATE = UI_STATE.CLOSE_ANI;
		GetComponent<UIPlayTween>().Play(true);

		if (_ed != null)
			EventDelegate.Add(GetComponent<UIPlayTween>().onFinished, _ed);
	}

	public void Closed()
	{
		// Destroys the popup only once the shadow is nearly transparent; calls made earlier leave
		// it in place.
		if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			m_UI_SATATE = UI_STATE.CLOSED;
			// 뒤이어 실행되는 콜백이 새 팝업을 띄울 수 있도록 부모에서 먼저 뺀다
			transform.parent = null;
			Destroy(gameObject);
		}
	}
}
