/*
 * Shows the terms-agreement popup, whose OK button is visible only while both agreement toggles
 * are checked. Apply opens the create-ID popup when a title scene is set, and back cancels; both
 * then close. The popup uses the same CREATED to READY_TOUCH to CLOSE_ANI phases, driven by the
 * shadow tween, as the other popups. An optional callback set through Init_Callback is hooked to
 * the closing tween's onFinished. Its first parameter is bound to m_Callback_return, so the caller
 * receives the ok or cancel value.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ScriptPopupPolicy : MonoBehaviour, MonoBehaviour_Event
{
	public enum UI_STATE
	{
		CREATED = 0,
		OPEN_ANI,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}
	public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

	[Header("Reference")]
	public SceneMain m_title;
	public GameObject m_sprite_shadow = null;
	
	public GameObject m_toggle_apply1;
	public GameObject m_toggle_apply2;

	public GameObject m_buttonOk;

	public GameObject m_popupLogin;

	public GameObject m_popupCreateID;

	private string m_Callback_return_ok;
	private string m_Callback_return_cancel;
	private EventDelegate m_Callback_Btn;
	public string m_Callback_return = string.Empty;
	/// <summary>
	/// Stores the callback only when both the sender and the method name are non-null. Otherwise
	/// nothing is reported on close.
	/// </summary>
	public void Init_Callback(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _Cancel_return)
	{
		if (_sender != null && _Ok_method != null)
		{
			m_Callback_return_ok = _Ok_return;
			m_Callback_return_cancel = _Cancel_return;
			m_Callback_Btn = new EventDelegate(_sender, _Ok_method);
		}
	}

	void Start()
	{
		m_UI_SATATE = UI_STATE.CREATED;
		m_Callback_return = string.Empty;
	}

	void Update()
	{
		// Re-evaluated every frame, so unchecking either toggle hides the OK button again.
		m_buttonOk.SetActive(m_toggle_apply1.GetComponent<UIToggle>().value && m_toggle_apply2.GetComponent<UIToggle>().value);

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

		if(m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			Close_Back();
		}
	}

	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
		switch (_msg_type)
		{
			default:
				break;
		}
	}

	public void Click_Apply()
	{
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		// Set before Close so the bound callback later reads the ok value instead of the cancel
		// one.
		m_Callback_return = m_Callback_return_ok;
		if (m_title != null)
		{
			GameObject _create = Instantiate(m_popupCreateID);
			_create.SetActive(true);
			_create.transform.parent = transform.parent;
			_create.transform.localScale = transform.localScale;
			_create.GetComponent<ScriptPopupCreateID>().m_title = m_title;
		}
		Close();
	}

	public void Close_Back()
	{
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_Callback_return = m_Callback_return_cancel;

		Close();
	}

	void Close()
	{
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_UI_SATATE = UI_STATE.CLOSE_ANI;

		this.GetComponent<UIPlayTween>().Play(true);

		if (m_Callback_Btn != null)
		{
			// Binding parameter 0 to this component's m_Callback_return field makes the value be
			// read when the tween finishes. The target method must take at least one parameter.
			m_Callback_Btn.parameters[0].obj = gameObject.GetComponent<ScriptPopupPolicy>();
			m_Callback_Btn.parameters[0].field = "m_Callback_return";
			EventDelegate.Add(this.GetComponent<UIPlayTween>().onFinished, m_Callback_Btn);
		}

		Debug.Log("약관동의 닫기 요청");
	}

	public void Closed()
	{
		// Destroys the popup only once the shadow alpha is below 0.1; earlier calls have no
		// effect.
		if(m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			m_UI_SATATE = UI_STATE.CLOSED;
			Destroy(gameObject);
		}
	}
}
