using UnityEngine;

/// <summary>
/// 게임 종료 확인 팝업. EXIT 는 종료 안내를, OTHERS 는 추천 게임 안내를 보여준다.
/// 예/아니오 버튼은 닫힘 연출이 끝난 뒤에 sender 의 함수를 반환값과 함께 호출한다.
/// </summary>
public class ScriptPopupExit : MonoBehaviour
{
	public enum POPUP_TYPE
	{
		EXIT = 0,
		OTHERS
	}

	public enum UI_STATE
	{
		CREATED = 0,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}
	public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

	public GameObject m_sprite_shadow;
	public UILabel m_label_title;
	public UILabel m_label_text;
	public GameObject m_group_exit;
	public GameObject m_group_others;

	public string m_Ok_return;
	public string m_Cancel_return;
	private EventDelegate m_Ok_ED;
	private EventDelegate m_Cancel_ED;

	public void init_yes_no(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _Cancel_method, string _Cancel_return, string _title, string _text, POPUP_TYPE _view_type)
	{
		m_Ok_return = _Ok_return;
		m_Cancel_return = _Cancel_return;
		m_Ok_ED = ScriptPopupOk.Make_ED(this, _sender, _Ok_method, "m_Ok_return");
		m_Cancel_ED = ScriptPopupOk.Make_ED(this, _sender, _Cancel_method, "m_Cancel_return");

		m_label_title.text = _title;
		m_label_text.text = _text;
		m_group_exit.SetActive(_view_type == POPUP_TYPE.EXIT);
		m_group_others.SetActive(_view_type == POPUP_TYPE.OTHERS);
	}

	void Update()
	{
		switch (m_UI_SATATE)
		{
			case UI_STATE.CREATED:
				if (m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
				{
					m_UI_SATATE = UI_STATE.READY_TOUCH;
				}
				break;
			case UI_STATE.READY_TOUCH:
				break;
		}

		if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			Button_NO();
		}
	}

	public void Button_YES()
	{
		Close(m_Ok_ED);
	}

	public void Button_NO()
	{
		Close(m_Cancel_ED);
	}

	void Close(EventDelegate _ed)
	{
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_UI_SATATE = UI_STATE.CLOSE_ANI;
		GetComponent<UIPlayTween>().Play(true);

		if (_ed != null)
			EventDelegate.Add(GetComponent<UIPlayTween>().onFinished, _ed);
	}

	public void Closed()
	{
		if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			m_UI_SATATE = UI_STATE.CLOSED;
			// 뒤이어 실행되는 콜백이 새 팝업을 띄울 수 있도록 부모에서 먼저 뺀다
			transform.parent = null;
			Destroy(gameObject);
		}
	}
}
