/*
 * Shows the player's inventory as a scrolling table of item rows with a capacity gauge, and opens
 * a detail popup when a row is tapped. Once the shadow's opening fade finishes, Update switches to
 * READY_TOUCH and asks the network singleton for inventory data. Replies arrive through Event, and
 * a successful INVEN_NOW reply calls SetLayout, which rebuilds the rows from
 * Net_ST.I.JSON_INVEN_NOW. Each row object is kept in m_dic_Items with its JSON entry, so
 * ItemDetail can find out which item was tapped. Input and Close are accepted only in READY_TOUCH,
 * and Closed destroys the popup once the shadow has faded out.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScriptPopupInven : MonoBehaviour, MonoBehaviour_Event
{
    /// <summary>
    /// Lifecycle of the popup; only READY_TOUCH accepts the back button, Close and ItemDetail.
    /// </summary>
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
            // Sent back by the failure popup raised in Event, so a failed inventory load closes
            // the inventory.
            case "ok_인벤실패":
                Close();
                break;
        }
    }

    //  공용변수
    public UI_STATE m_UI_SATATE;

    public GameObject m_sprite_shadow;
    public GameObject m_item_panel;
    public GameObject m_item_table;
    public GameObject m_row_item;
    public GameObject m_gage_space;
    public GameObject m_ItemDetail;

    public UIToggle m_initTab;
    private UILabel m_Label_Gem;
    private UILabel m_Label_Gold;
    private UILabel m_Label_Heart;
    private UILabel m_Label_Heart_Sec;

    /// <summary>
    /// Maps each instantiated row to the JSON entry it shows; SetLayout rebuilds it and ItemDetail
    /// reads it by the tapped row.
    /// </summary>
    private Dictionary<GameObject, JsonData> m_dic_Items = new Dictionary<GameObject, JsonData>();
    //  유니티함수

    private bool m_tableRepaint = false;
    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
        // The template row stays hidden; SetLayout clones it once for each item.
        m_row_item.SetActive(false);
        m_initTab.startsActive = true;
    }

    void Update()
    {
        // Repositioning waits for the frame after SetLayout, because Destroy removes the old rows
        // only at the end of the current frame, and an immediate Reposition would still lay them
        // out.
        if (m_tableRepaint)
        {
            m_tableRepaint = false;
            m_item_table.GetComponent<UITable>().Reposition();
            m_item_panel.GetComponent<UIScrollView>().ResetPosition();
        }

        switch (m_UI_SATATE)
        {
            //  생성후
            case UI_STATE.CREATED:
                // The tween disables itself when it finishes, so data loading waits for the
                // opening fade.
                if (!m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                    // The state is set first, so a failure popup's callback can pass the
                    // READY_TOUCH check in Close.
                    LoadInven();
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
    //  수신 메시지 처리
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.INVEN_DB:
                // INVEN_DB only reports failure here; the list itself is built from the INVEN_NOW
                // reply.
                if (_msg.NextToken() != "ok")
                {
                    STM.I.PopupOk(this, transform, "인벤 정보 오류", "인벤토리 정보 수신을 \r\n 실패했습니다.", "CallBack", "ok_인벤실패");
                }
                break;
            case MSG_TYPE.INVEN_NOW:
                if (_msg.NextToken() == "ok")
                {
                    SetLayout(0);
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }
                else
                {
                    STM.I.PopupOk(this, transform, "인벤 정보 오류", "인벤토리 정보 수신을 \r\n 실패했습니다.", "CallBack", "ok_인벤실패");
                }
                break;
            default:
                STM.I.Default_Event(this, transform, _msg_type, _msg);
                // Any other message goes to the shared handler and re-enables input.
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
        }
    }

    //  로딩관련
    void LoadInven()
    {
        // Both requests are sent at once, with this popup receiving each reply.
        Net_ST.I.Call_InvenDB(this);
        Net_ST.I.Call_InvenNow(this);
    }


    public void Link_Label(UILabel _Label_Gem, UILabel _Label_Gold, UILabel _Label_Heart, UILabel _Label_Heart_Sec)
    {
        m_Label_Gem = _Label_Gem;
        m_Label_Gold = _Label_Gold;
        m_Label_Heart = _Label_Heart;
        m_Label_Heart_Sec = _Label_Heart_Sec;
        Debug.Log("Link:" + m_Label_Gem + ":" + m_Label_Gold + ":" + m_Label_Heart + ":" + m_Label_Heart_Sec);
    }

    // 출력관련

    //  공통부분 레이아웃화
    public void SetLayout(int _tabIndex)
    {
        m_tableRepaint = true;

        //  저장되있는 정보 파괴
        foreach (GameObject o in m_dic_Items.Keys)
        {
            // Deactivating the row first hides it right away, since Destroy takes effect only
            // after the frame ends.
            o.SetActive(false);
            Destroy(o);
        }
        m_dic_Items.Clear();

        try
        {
            //  인벤용량 적용
            int item_max = (int)Net_ST.I.JSON_INVEN_NOW["max"];
            int item_count = Net_ST.I.JSON_INVEN_NOW["item_list"].Count;
            // Integer arithmetic scales the full gauge width by how full the inventory is: a
            // 200-wide gauge with 5 of 20 slots used gives 200*5/20 = 50. A max of 0 throws here,
            // and the catch below only logs it.
            int space = m_gage_space.GetComponent<UISprite>().width * item_count / item_max;
            m_gage_space.transform.FindChild("sprite_공간_게이지").GetComponent<UISprite>().width = space;
            m_gage_space.transform.FindChild("label_공간_수치").GetComponent<UILabel>().text = (item_count + "/" + item_max);

            //  아이템아이템
            for (int i = 0; i < item_count; i++)
            {
                JsonData item = Net_ST.I.JSON_INVEN_NOW["item_list"][i];
                GameObject go = Design_AttachSlot(item);
                // Items whose id is missing from the local item table are skipped, so the gauge
                // count can be larger than the number of rows shown.
                if (go == null)
                {
                    continue;
                }
                m_dic_Items.Add(go, item);
                go.transform.parent = m_item_table.transform;
                go.transform.localScale = m_item_table.transform.localScale;
                go.SetActive(true);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("SetLayout 에러:" + e.Message);
        }
    }

    private GameObject Design_AttachSlot(JsonData _obj)
    {
        // Looks up the server id in column 0 of the local item table; columns 2, 3 and 4 of that
        // row give the atlas name, sprite name and display name.
        int group_id = (int)_obj["id"];
        int row = STM.I.Table_FindRow("item", 0, group_id.ToString());

        if (row == -1)
        {
            Debug.LogWarning("Design_AttachSlot 에러 {서버와 클라간 아이템 테이블 불일치 [id:" + group_id + "]}");
            return null;
        }

        GameObject go = Instantiate(m_row_item);

        string item_name = STM.I.Table_Text("item", 4, row);
        string item_txr = STM.I.Table_Text("item", 3, row);

        go.name = "Item_" + item_name;                    //클리시엔트, 서버 데이터 불일치 방지 위해 이름으로 찾아감
        go.transform.FindChild("Label_갯수").GetComponent<UILabel>().text = _obj["count"].ToString();
        string resourcePath = "NguiAtlas/" + STM.I.Table_Text("item", 2, row);
        UIAtlas curAtlas = Resources.Load(resourcePath, typeof(UIAtlas)) as UIAtlas;
        go.transform.FindChild("Sprite_아이콘").GetComponent<UISprite>().atlas = curAtlas;
        go.transform.FindChild("Sprite_아이콘").GetComponent<UISprite>().spriteName = item_txr;
        
        return go;
    }

    /// <summary>
    /// Opens the detail popup for a tapped row. It passes the item's price entry and the total
    /// count of every row that shares the row's item id; for example, two rows of id 7 with counts
    /// 3 and 4 give 7.
    /// </summary>
    public void ItemDetail(GameObject _obj)
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }

        //  데이터베이스 없을때 처리 종료
        if (Net_ST.I.DIC_JSON_PRICE_DB == null)
        {
            return;
        }

        int item_id = (int)m_dic_Items[_obj]["id"];
        int item_count = 0;

        foreach (JsonData nowItem in m_dic_Items.Values)
        {
            if (item_id == (int)nowItem["id"])
                item_count += (int)nowItem["count"];
        }
        
        GameObject new_inven = Instantiate(m_ItemDetail);
        new_inven.SetActive(true);
        new_inven.transform.parent = transform;
        new_inven.transform.localScale = transform.localScale;
        new_inven.GetComponent<ScriptPopupInvenDetail>().
            InvenDetail_Init(gameObject, item_id, item_count, Net_ST.I.DIC_JSON_PRICE_DB[item_id]);
    }

    public void Test()
    {
        SetLayout(0);
    }

    public void Close()
    {
        // Ignored while loading, closing or closed, so a repeated tap or back press plays the
        // close tween only once.
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }
        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);
        Debug.Log("인벤 닫기 요청");
    }
    public void Closed()
    {
        // The popup is destroyed only after the shadow's alpha drops below 0.1; calls before then
        // do nothing.
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(gameObject);
        }
    }
}
