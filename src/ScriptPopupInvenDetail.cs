/*
 * Shows one inventory item's name, description, icon and owned count, and lets the player pick a
 * quantity with a slider and sell it. The inventory popup creates it and calls InvenDetail_Init
 * with itself, the item id, the summed count and the item's price entry. The first Click_Sell
 * reveals the quantity controls. The second sends the sale and waits in CALL_INVEN_SELL until
 * Event receives INVEN_SELL, which on success rebuilds the parent's list and closes.
 * Change_SellCount turns the slider value into a quantity and a total for each currency.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScriptPopupInvenDetail : MonoBehaviour, MonoBehaviour_Event
{
    /// <summary>
    /// CALL_INVEN_SELL blocks Close, the back button and further sells while a sale request is
    /// waiting for its reply.
    /// </summary>
    public enum UI_STATE
    {
        CREATED = 0,    //생성후
        OPEN_ANI,       //오픈 요청
        READY_TOUCH,    //터치가능
        CALL_INVEN_USE,   //아이템사용
        CALL_INVEN_SELL,   //아이템판매
        CLOSE_ANI,      //닫기 요청
        CLOSED          //닫음
    }

    //메시지
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);

        switch (_type)
        {
            case "ok_삭제":
                Close();
                break;
        }
    }

    //  공용변수
    public UI_STATE m_UI_SATATE;

    public GameObject m_sprite_shadow;

    public GameObject m_popup_inven;

    public UILabel m_label_name;
    public UILabel m_label_desc;
    public UILabel m_label_count;           //가진 갯수 표시
    public UISprite m_sprite_icon;
    public UILabel m_label_sell_count;

    public GameObject m_sell_gem;           //판매 보석 라벨
    public GameObject m_sell_gold;
    public GameObject m_sell_heart;

    public GameObject m_group_base;
    public GameObject m_group_control;
    public UISlider m_control_slider;
    public GameObject m_button_use;     //사용버튼
    public GameObject m_button_sell;    //판매버튼

    int m_item_id;
    /// <summary>
    /// Owned count, which is also the slider's step count; the sell quantity ranges from 1 up to
    /// this value.
    /// </summary>
    int m_item_max = 1;
    /// <summary>
    /// Quantity sent with the sale; it stays 1 until Change_SellCount runs.
    /// </summary>
    int m_sell_count = 1;
    public JsonData JSON_ITEM_PRICE;
    //  유니티함수

    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
        m_control_slider.value = 0;
    }

    void Update()
    {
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
    //  수신 메시지 처리
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.INVEN_SELL:
                // Input is re-enabled before the result is handled, so the Close below passes its
                // READY_TOUCH check.
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                switch (_msg.NextToken())
                {
                    case "ok":
                        // Rebuilds the parent inventory's rows from the shared inventory data.
                        m_popup_inven.GetComponent<ScriptPopupInven>().SetLayout(0);
                        Close();
                        break;
                    case "fail":
                        STM.I.PopupOk(this, transform, "아이템 판매 실패", "판매할 아이템의 수량이 부족합니다.", "CallBack", "ok_판매실패");
                        break;
                }
                break;
            default:
                STM.I.Default_Event(this, transform, _msg_type, _msg);
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
        }
    }

    //  데이터 프로처리
    public void InvenDetail_Init(GameObject _parent, int _item_id, int _item_max, JsonData _json_price_db)
    {
        try
        {
            m_popup_inven = _parent;
            JSON_ITEM_PRICE = _json_price_db;

            m_item_id = _item_id;
            m_item_max = _item_max;
            // One slider step per unit owned, so the slider can land on every quantity from 1 to
            // the owned count.
            m_control_slider.numberOfSteps = m_item_max;
            m_button_sell.SetActive((bool)JSON_ITEM_PRICE["is_sell"]);

            // The quantity controls start hidden and the background shrinks by their height;
            // Click_Sell undoes both.
            m_group_control.SetActive(false);
            m_group_base.GetComponent<UISprite>().height -= m_group_control.GetComponent<UISprite>().height;

            int item_row = STM.I.Table_FindRow("item", 0, m_item_id.ToString());
            if (item_row == -1)
            {
                Debug.LogWarning("InvenDetail_Init 에러 {서버와 클라간 아이템 테이블 불일치 [id:" + m_item_id + "]}");
                // An id unknown to the local table removes the popup rather than showing it empty;
                // the catch below does the same for any exception, such as a missing price key.
                Destroy(gameObject);
                return;
            }

            m_label_name.text = STM.I.Table_Text("item", 4, item_row);
            m_label_desc.text = STM.I.Table_Text("item", 6, item_row);
            m_label_count.text = m_item_max.ToString();

            string resourcePath = "NguiAtlas/" + STM.I.Table_Text("item", 2, item_row);
            UIAtlas curAtlas = Resources.Load(resourcePath, typeof(UIAtlas)) as UIAtlas;
            m_sprite_icon.atlas = curAtlas;
            m_sprite_icon.spriteName = STM.I.Table_Text("item", 3, item_row);
        }
        catch (Exception e)
        {
            Debug.LogWarning("InvenDetail_Init 에러:" + e.Message);
            Destroy(gameObject);
        }
    }
    public void Click_Left()
    {
        // Moves the slider by one step: with 5 owned, the steps are 1/4 = 0.25 apart.
        m_control_slider.value -= (1.0f / (m_item_max - 1));

    }
    public void Click_Right()
    {
        m_control_slider.value += (1.0f / (m_item_max - 1));
    }

    /// <summary>
    /// Converts the slider value into a quantity: with 5 owned, a value of 0.5 gives round(1 +
    /// 0.5*4) = 3. The null check skips calls made before InvenDetail_Init has stored the price
    /// entry.
    /// </summary>
    public void Change_SellCount()
    {
        if (JSON_ITEM_PRICE == null)
            return;

        m_sell_count = (int)Mathf.Round(1 + m_control_slider.value * (m_item_max - 1));
        m_label_sell_count.text = m_sell_count.ToString();

        bool is_active = false;

        // A zero unit price hides that currency and sets its sprite width to 0; otherwise the
        // label shows the unit price times the quantity, for example 30 gold times 3 gives 90.
        is_active = ((int)JSON_ITEM_PRICE["sell_gem"] != 0);
        m_sell_gem.SetActive(is_active);

        if (!is_active)
        {
            m_sell_gem.GetComponent<UISprite>().width = 0;

        }
        else
        {
            m_sell_gem.transform.FindChild("Label_금액").GetComponent<UILabel>().text =
                ((int)JSON_ITEM_PRICE["sell_gem"] * m_sell_count).ToString();
        }


        is_active = ((int)JSON_ITEM_PRICE["sell_gold"] != 0);
        m_sell_gold.SetActive(is_active);

        if (!is_active)
        {
            m_sell_gold.GetComponent<UISprite>().width = 0;

        }
        else
        {
            m_sell_gold.transform.FindChild("Label_금액").GetComponent<UILabel>().text =
                ((int)JSON_ITEM_PRICE["sell_gold"] * m_sell_count).ToString();
        }

        is_active = ((int)JSON_ITEM_PRICE["sell_heart"] != 0);
        m_sell_heart.SetActive(is_active);

        if (!is_active)
        {
            m_sell_heart.GetComponent<UISprite>().width = 0;

        }
        else
        {
            m_sell_heart.transform.FindChild("Label_금액").GetComponent<UILabel>().text =
                ((int)JSON_ITEM_PRICE["sell_heart"] * m_sell_count).ToString();
        }
    }

    public void Click_Use()
    {         

    }
    public void Click_Sell()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }
        // The first press only reveals the quantity controls, hides the use button and restores
        // the background height; the request goes out on the next press.
        if (!m_group_control.activeInHierarchy)
        {
            m_button_use.SetActive(false);
            m_group_control.SetActive(true);
            m_group_base.GetComponent<UISprite>().height += m_group_control.GetComponent<UISprite>().height;
        }
        else
        {
            // The sale is sent as "id:count", so item 7 with quantity 3 becomes "7:3".
            Net_ST.I.Call_InvenSell(this, m_item_id + ":" + m_sell_count);
            m_UI_SATATE = UI_STATE.CALL_INVEN_SELL;
        }
    }

    public void Close()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }
        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);
        Debug.Log("인벤상세 닫기 요청");
    }
    public void Closed()
    {
        // The popup is destroyed only once the shadow has faded below 0.1 alpha; earlier calls
        // leave it as it is.
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(gameObject);
        }
    }
}
