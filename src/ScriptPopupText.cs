/*
 * A text-input popup that hands the typed text back to a method the caller names. init_ok builds
 * an EventDelegate for that method and points its first parameter at this component's m_Ok_return
 * field. Button_OK adds "|" and the input value to that field, then runs the delegate. The state
 * moves from CREATED to READY_TOUCH once the shadow fade ends; Close starts the close tween, and
 * Closed destroys the object.
 */
using System;
using UnityEngine;

public class ScriptPopupText : MonoBehaviour
{
	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}
	public ScriptPopupText.UI_STATE m_UI_SATATE = ScriptPopupText.UI_STATE.CREATED;
	public UISprite m_bodyFramel;
	public GameObject m_titleLabel;
	public GameObject m_textInput;
	public UILabel m_textlabel;
	public GameObject m_sprite_shadow;
	public GameObject m_BtnOk;
	public string m_Ok_return;
	private EventDelegate eventBtn;
	public void init_ok(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _title, string _text = "", string _order = "", bool _isMultiLine = true)
	{
		if (_sender != null && _Ok_method != null)
		{
			this.m_Ok_return = _Ok_return;
			this.eventBtn = new EventDelegate(_sender, _Ok_method);
			// The target method needs at least one parameter. parameters[0] reads m_Ok_return when
			// Execute runs, so the text added in Button_OK is included.
			this.eventBtn.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupText>();
			this.eventBtn.parameters[0].field = "m_Ok_return";
		}
		this.m_titleLabel.GetComponent<UILabel>().text = _title;
		this.m_textInput.GetComponent<UIInput>().value = _text;
		this.m_textInput.GetComponent<UIInput>().defaultText = _order;
		// In NGUI, a maxLineCount of 0 means no line limit; 1 keeps the label to a single line.
		this.m_textlabel.maxLineCount = (_isMultiLine ? 0 : 1);
		this.m_bodyFramel.height = 280;
	}
	private void Start()
	{
		this.m_UI_SATATE = ScriptPopupText.UI_STATE.CREATED;
	}
	private void Update()
	{
        switch (this.m_UI_SATATE)
        {
            case ScriptPopupText.UI_STATE.CREATED:
                if (!this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
                {
                    this.m_UI_SATATE = ScriptPopupText.UI_STATE.READY_TOUCH;
                }
                break;
            case ScriptPopupText.UI_STATE.READY_TOUCH:
                break;
        }
        if (this.m_UI_SATATE == ScriptPopupText.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
        {
            this.Close();
        }
    }
	public void Button_OK()
	{
		if (this.m_UI_SATATE != ScriptPopupText.UI_STATE.READY_TOUCH)
		{
			return;
		}
		this.Close();
		// Built after Close, but Close changes only the state and the tween. For example, a return
		// value of "rename" and input "abc" gives "rename|abc".
		this.m_Ok_return = this.m_Ok_return + "|" + this.m_textInput.GetComponent<UIInput>().value;
		if (this.eventBtn != null)
		{
			this.eventBtn.Execute();
		}
	}
	public void Close()
	{
		if (this.m_UI_SATATE != ScriptPopupText.UI_STATE.READY_TOUCH)
		{
			return;
		}
		this.m_UI_SATATE = ScriptPopupText.UI_STATE.CLOSE_ANI;
		base.GetComponent<UIPlayTween>().Play(true);
		Debug.Log("텍스트팝업 닫기 요청");
	}
	public void Closed()
	{
		// Destroys the object only once the shadow has faded below 0.1 alpha.
		if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			this.m_UI_SATATE = ScriptPopupText.UI_STATE.CLOSED;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
