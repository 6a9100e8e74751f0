using UnityEngine;

/// <summary>
/// 게임 종료 확인 팝업. EXIT 는 종료 안내를, OTHERS 는 추천 게임 안내를 보여준다.
/// 예/아니오 버튼과 닫힘은 ScriptPopupOk 의 예/아니오 팝업과 같다.
/// </summary>
public class ScriptPopupExit : ScriptPopupOk
{
	public enum POPUP_TYPE
	{
		EXIT = 0,
		OTHERS
	}

	public GameObject m_group_exit;
	public GameObject m_group_others;

	public void init_yes_no(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _Cancel_method, string _Cancel_return, string _title, string _text, POPUP_TYPE _view_type)
	{
		init_yes_no(_sender, _Ok_method, _Ok_return, _Cancel_method, _Cancel_return, _title, _text);
		m_group_exit.SetActive(_view_type == POPUP_TYPE.EXIT);
		m_group_others.SetActive(_view_type == POPUP_TYPE.OTHERS);
	}
}
