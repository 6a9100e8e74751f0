using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 화면 전환 가림막. 페이드인은 가림막이 걷히고 스스로 사라지며,
/// 페이드아웃은 화면을 덮은 뒤 지정한 씬으로 이동한다.
/// </summary>
public class ScriptPopupEyeCatch : MonoBehaviour
{
	public UISprite m_sprite_cover;
	public float m_duration = 0.5f;

	bool m_isFadeOut;
	string m_moveScene;
	float m_time;

	public void Init(bool _isFadeOut, string _moveScene)
	{
		m_isFadeOut = _isFadeOut;
		m_moveScene = _moveScene;
		m_time = 0;
		m_sprite_cover.alpha = (_isFadeOut ? 0f : 1f);
	}

	void Update()
	{
		m_time += Time.deltaTime;
		float _rate = Mathf.Clamp01(m_time / m_duration);
		m_sprite_cover.alpha = (m_isFadeOut ? _rate : 1f - _rate);
		if (_rate < 1f)
			return;

		enabled = false;
		if (!m_isFadeOut)
			Destroy(gameObject);
		else if (!string.IsNullOrEmpty(m_moveScene))
			SceneManager.LoadScene(m_moveScene);
	}
}
