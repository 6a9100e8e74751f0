/*
 * Shows a ranking list fetched by key. Init sets the title, stores the key and asks Net_ST for
 * that public value. The reply comes back through Event, and SetLayout turns it into rows cloned
 * from m_RowBase_item. SetLayout also sets m_tableRepaint, so the next Update repositions the
 * table and resets the scroll view. Back presses and Close work only after the shadow's TweenAlpha
 * has finished, which moves the state from CREATED to READY_TOUCH. Close plays the UIPlayTween,
 * and Closed destroys the object once the shadow alpha is below 0.1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 랭킹 팝업. 서버가 키 값으로 보관하는 랭킹(공용변수)을 받아 순위, 닉네임, 점수를 보여준다.
/// </summary>
public class ScriptPopupRanking : MonoBehaviour, MonoBehaviour_Event
{
	public enum UI_STATE
	{
		CREATED = 0,    //생성후
		READY_TOUCH,    //터치가능
		CLOSE_ANI,      //닫기 요청
		CLOSED          //닫음
	}

	//  공용변수
	public UI_STATE m_UI_SATATE;

	public GameObject m_sprite_shadow;
	public UILabel m_label_title;
	public GameObject m_item_panel;
	public GameObject m_item_table;
	public GameObject m_RowBase_item;

	private string m_rank_key = string.Empty;
	/// <summary>
	/// Set by SetLayout and cleared by the next Update, so the table is laid out once, on the frame
	/// after the rows are created.
	/// </summary>
	private bool m_tableRepaint = false;
	List<GameObject> m_list_Items = new List<GameObject>();

	public void Init(string _title, string _rank_key)
	{
		m_label_title.text = _title;
		m_rank_key = _rank_key;
		Net_ST.I.Call_PublicValue(this, m_rank_key);
	}

	void Start()
	{
		m_UI_SATATE = UI_STATE.CREATED;
		// Hides the template, so only the clones activated in SetLayout show as rows.
		m_RowBase_item.SetActive(false);
	}

	void Update()
	{
		if (m_tableRepaint)
		{
			m_tableRepaint = false;
			m_item_table.GetComponent<UITable>().Reposition();
			m_item_panel.GetComponent<UIScrollView>().ResetPosition();
		}

		switch (m_UI_SATATE)
		{
			case UI_STATE.CREATED:
				// The popup stays in CREATED while the shadow's opening fade is still enabled, so
				// back presses are ignored until the fade ends.
				if (!m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
				{
					m_UI_SATATE = UI_STATE.READY_TOUCH;
				}
				break;
			case UI_STATE.READY_TOUCH:
				break;
		}

		if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			Close();
		}
	}

	//  수신 메시지 처리 : 키, 인원수, (닉네임, 점수) x 인원수
	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
		switch (_msg_type)
		{
			case MSG_TYPE.PUBLIC_VALUE:
				// Only the part of the key before the first '|' is compared. For a key "a|b", the
				// reply's first token must be "a"; replies for other keys are skipped.
				if (_msg.NextToken() != m_rank_key.Split('|')[0])
					break;
				SetLayout(_msg);
				break;
			default:
				STM.I.Default_Event(this, transform, _msg_type, _msg);
				break;
		}
	}

	void SetLayout(MSG_paser _msg)
	{
		m_tableRepaint = true;
		// Old rows are destroyed first, so a repeated reply replaces the list instead of adding to
		// it.
		foreach (GameObject o in m_list_Items)
			Destroy(o);
		m_list_Items.Clear();

		try
		{
			// Reads the count, then two tokens per row. The rank shown is the row index plus one,
			// so the server's order is the ranking order.
			int _count = int.Parse(_msg.NextToken());
			for (int i = 0; i < _count; i++)
			{
				GameObject go = Instantiate(m_RowBase_item);
				go.transform.parent = m_item_table.transform;
				go.transform.localScale = m_item_table.transform.localScale;
				go.name = "Item_" + i;
				go.transform.Find("Label_순위").GetComponent<UILabel>().text = (i + 1).ToString();
				go.transform.Find("Label_닉네임").GetComponent<UILabel>().text = _msg.NextToken();
				go.transform.Find("Label_점수").GetComponent<UILabel>().text = _msg.NextToken();
				m_list_Items.Add(go);
				go.SetActive(true);
			}
		}
		catch (Exception e)
		{
			// A bad count or a missing token ends the loop, and the rows completed before the
			// failure stay in the list.
			Debug.LogWarning("SetLayout 에러:" + e.Message);
		}
	}

	public void Close()
	{
		// Ignored unless the popup is in READY_TOUCH, so a second close, or one during the opening
		// fade, does nothing.
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
		{
			return;
		}
		m_UI_SATATE = UI_STATE.CLOSE_ANI;
		GetComponent<UIPlayTween>().Play(true);
		Debug.Log("랭킹 닫기 요청");
	}
	public void Closed()
	{
		// Destroys the popup only when the shadow is nearly transparent; a call before that leaves
		// it in CLOSE_ANI.
		if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			m_UI_SATATE = UI_STATE.CLOSED;
			Destroy(gameObject);
		}
	}
}
