/*
 * Lists one row per TABLE_LANG_X value, each labelled from the lang table, and restarts the game
 * in the language the player taps. Start builds the rows straight away. Update keeps the list's
 * panel above the popup's panel and repositions the table after a rebuild. ClickLang stores the
 * choice and shows a confirmation popup whose callback loads CiScene. The popup sends no requests,
 * so Event does nothing with incoming messages.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScriptPopupLanguage : MonoBehaviour, MonoBehaviour_Event
{
    public enum UI_STATE
    {
        CREATED = 0,    //생성후
        READY_TOUCH,    //터치가능
        CLOSE_ANI,      //닫기 요청
        CLOSED          //닫음
    }

    //메시지
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);

        switch (_type)
        {
            case "ok_CI페이지로이동":
                SceneManager.LoadScene("CiScene");
                break;
        }
    }

    //  공용변수
    public UI_STATE m_UI_SATATE;

    public GameObject m_sprite_shadow;
    public GameObject m_lang_item_panel;
    public GameObject m_lang_item_table;
    public GameObject m_RowBase_item;

    private bool m_tableRepaint = false;

    /// <summary>
    /// Maps each row to its language label, which becomes the confirmation popup's title.
    /// </summary>
    Dictionary<GameObject, string> m_dic_Items = new Dictionary<GameObject, string>();
    /// <summary>
    /// Maps each row to its enum member's name, which becomes the stored language code.
    /// </summary>
    Dictionary<GameObject, string> m_dic_ids = new Dictionary<GameObject, string>();
    //  유니티함수

    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
        m_RowBase_item.SetActive(false);

        SetLayout();
    }

    void Update()
    {
        // Keeps the list panel drawn above this popup's panel: if this panel's depth is 5 and the
        // list's depth is 5 or lower, the list's depth becomes 6.
        if (GetComponent<UIPanel>().depth >= m_lang_item_panel.GetComponent<UIPanel>().depth)
        {
            m_lang_item_panel.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
        }

        if (m_tableRepaint)
        {
            m_tableRepaint = false;
            // Runs one frame after SetLayout, so rows destroyed there are already gone when the
            // table is repositioned.
            m_lang_item_table.GetComponent<UITable>().Reposition();
            m_lang_item_panel.GetComponent<UIScrollView>().ResetPosition();
        }

        switch (m_UI_SATATE)
        {
            //  생성후
            case UI_STATE.CREATED:
                if (!m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }
                break;

            //  터치 받을 준비됨
            case UI_STATE.READY_TOUCH:
                break;
        }

        if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
        {
            Close();
        }
    }

    //  함수

    public void SetLayout()
    {
        m_tableRepaint = true;

        //  저장되있는 정보 파괴
        foreach (GameObject o in m_dic_Items.Keys)
        {
            o.SetActive(false);
            Destroy(o);
        }
        m_dic_Items.Clear();
        m_dic_ids.Clear();

        try
        {
            foreach (TABLE_LANG_X lang in Enum.GetValues(typeof(TABLE_LANG_X)))
            {
                // The label text comes from the lang table at column (int)lang, row 0.
                string txt = STM.I.Table_Text("lang", (int)lang, 0);

                GameObject go = Instantiate(m_RowBase_item);

                go.transform.parent = m_lang_item_table.transform;
                go.transform.localScale = m_lang_item_table.transform.localScale;
                go.name = "Item_" + (int)lang;
                go.transform.FindChild("Label_언어명").GetComponent<UILabel>().text = txt;

                m_dic_Items.Add(go, txt);
                m_dic_ids.Add(go, lang.ToString());
                go.SetActive(true);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("SetLayout 에러:" + e.Message);
        }
    }

    public void ClickLang(GameObject _select)
    {
        // Lang_X is set to -1 before the restart; m_LANG gets the lowercased enum name, which is
        // also saved under SELECT_LANG.
        STM.I.Lang_X = -1;
        Net_ST.I.m_LANG = m_dic_ids[_select].ToLower();
        Net_ST.I.SAVETEXT("SELECT_LANG", Net_ST.I.m_LANG);
        STM.I.PopupOk(this, transform, m_dic_Items[_select], STM.I.Trans("게임을 재시작 합니다."), "CallBack", "ok_CI페이지로이동");
    }

    //  수신 메시지 처리
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
    }

    public void Close()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }
        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);
        Debug.Log("상점라이트 닫기 요청");
    }
    public void Closed()
    {
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(gameObject);
        }
    }
}
