/*
 * Moves an item icon in a straight line from a start point to an end point over m_duration
 * seconds, then runs the end delegate and destroys its own GameObject.
 */
using UnityEngine;

/// <summary>
/// 아이템 아이콘이 시작 위치에서 목표 위치로 날아간 뒤 종료 함수를 실행하고 사라진다.
/// </summary>
public class ScriptFlyItem : MonoBehaviour
{
	public UISprite m_sprite_icon;
	public float m_duration = 0.5f;

	Vector3 m_pos_start;
	Vector3 m_pos_end;
	EventDelegate m_end_ED;
	float m_time;

	public void init_fly(MonoBehaviour _sender, Vector3 _pos_start, Vector3 _pos_end, string _item_id, EventDelegate _end_ED)
	{
		m_pos_start = _pos_start;
		m_pos_end = _pos_end;
		m_end_ED = _end_ED;
		m_time = 0;

		int _row = STM.I.Table_FindRow("item", 0, _item_id);
		// If no item row is found, the icon keeps its current atlas and sprite.
		if (_row != -1)
		{
			m_sprite_icon.atlas = Resources.Load("NguiAtlas/" + STM.I.Table_Text("item", 2, _row), typeof(UIAtlas)) as UIAtlas;
			m_sprite_icon.spriteName = STM.I.Table_Text("item", 3, _row);
		}
		m_sprite_icon.transform.position = _pos_start;
	}

	void Update()
	{
		m_time += Time.deltaTime;
		// Example: with m_duration 0.5 and m_time 0.25, the rate is 0.5, so the icon is halfway.
		float _rate = Mathf.Clamp01(m_time / m_duration);
		m_sprite_icon.transform.position = m_pos_start + (m_pos_end - m_pos_start) * _rate;
		if (_rate < 1f)
			return;

		enabled = false;
		if (m_end_ED != null)
			m_end_ED.Execute();
		Destroy(gameObject);
	}
}
