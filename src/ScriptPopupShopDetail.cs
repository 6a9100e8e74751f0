/*
 * Shows one package from a JSON record and buys it through the server. InvenDetail_Init fills the
 * labels and the price icon from JSON_PAKAGE. Click_Buy opens a yes/no popup, and its answer
 * returns through CallBack, which sends Call_PakageBuy with the package's pid and moves the popup
 * to CALL_PAKAGE_BUY. The server's PAKAGE_BUY reply reaches Event, which sets READY_TOUCH again
 * and shows a result popup; the success popup's answer closes this one. Touch, back key and Close
 * are accepted only in READY_TOUCH, which starts once the shadow's opening fade ends.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ScriptPopupShopDetail : MonoBehaviour, MonoBehaviour_Event
{
    public enum UI_STATE
    {
        CREATED = 0,    //생성후
        READY_TOUCH,    //터치가능
        CALL_PAKAGE_BUY,   //패키지구입
        CLOSE_ANI,      //닫기 요청
        CLOSED          //닫음
    }

    //메시지
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);

        switch (_type)
        {
            // Reached from the yes/no popup opened by Click_Buy. Leaving READY_TOUCH blocks
            // Click_Buy and Close until Event handles the reply.
            case "ok_패키지구입":
                Net_ST.I.Call_PakageBuy(this, (string)JSON_PAKAGE["pid"]);
                m_UI_SATATE = UI_STATE.CALL_PAKAGE_BUY;
                break;
            // Only the success popup passes this value. The failure popup's "ok_구입실패" matches no
            // case, so the detail popup stays open.
            case "ok_구입완료":
                Close();
                break;
        }
    }

    //  공용변수
    public UI_STATE m_UI_SATATE;

    public GameObject m_sprite_shadow;

    public UILabel m_label_name;
    public UILabel m_label_date;
    public UILabel m_label_percent;
    public UILabel m_label_price;
    public UISprite m_sprite_price_icon;
    public UITexture m_texture_pakage;

    public JsonData JSON_PAKAGE;
    //  유니티함수

    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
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

    //  수신 메시지 처리
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.PAKAGE_BUY:
                // Touch is enabled again for any buy reply, success or not, before the result
                // popup is shown.
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                string _result = _msg.NextToken();
                // Any token other than "ok" is taken as the failure reason and shown in the
                // message.
                if (_result == "ok")
                    STM.I.PopupOk(this, transform, "패키지 구입", m_label_name.text + " 구입 완료", "CallBack", "ok_구입완료");
                else
                    STM.I.PopupOk(this, transform, "패키지 구입 실패", _result + "로 패키지 구입을 \r\n 실패했습니다.", "CallBack", "ok_구입실패");
                break;
            default:
                STM.I.Default_Event(this, transform, _msg_type, _msg);
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
        }
    }

    //  데이터 프로처리 (가격과 이름은 패키지 JSON 에 다 있어 _parent, _dic_price_db 는 쓰지 않는다)
    public void InvenDetail_Init(GameObject _parent, JsonData _json_pakage, Dictionary<int, JsonData> _dic_price_db)
    {
        try
        {
            JSON_PAKAGE = _json_pakage;

            int price_row = 0;
            int price = 0;
            // Price order is gem, then gold, then heart, and price_row selects the icon name (gem
            // 1, gold 0, heart 2). For example, buy_gem 0 and buy_gold 500 give price 500 and row
            // 0. When neither gem nor gold is positive, heart is used even if it is zero.
            if ((int)JSON_PAKAGE["buy_gem"] > 0) { price = (int)JSON_PAKAGE["buy_gem"]; price_row = 1; }
            else if ((int)JSON_PAKAGE["buy_gold"] > 0) { price = (int)JSON_PAKAGE["buy_gold"]; price_row = 0; }
            else { price = (int)JSON_PAKAGE["buy_heart"]; price_row = 2; }

            // Brackets are not format specifiers, so they must appear literally around the hour in
            // date_limite; the hour is parsed, but only month and day are shown.
            DateTime dateTime = DateTime.ParseExact((string)JSON_PAKAGE["date_limite"], "yyyy-MM-dd[HH]", CultureInfo.InvariantCulture, DateTimeStyles.None);
            m_label_name.text = (string)JSON_PAKAGE["name"];
            m_label_date.text = dateTime.ToString("MM월 dd일 ") + "까지\r\n한정 판매 !!";
            m_label_percent.text = ((int)JSON_PAKAGE["cost_per"]).ToString() + "%";
            m_label_price.text = price.ToString();
            m_sprite_price_icon.spriteName = STM.I.Table_Text("item", 3, price_row);

            string url = (string)JSON_PAKAGE["img_url"];
            // The picture is used only if Net_ST already holds it in eventImage; otherwise the
            // texture keeps its current image.
            if (url != null && Net_ST.I.eventImage.ContainsKey(url))
                m_texture_pakage.mainTexture = Net_ST.I.eventImage[url];
        }
        catch (Exception e)
        {
            Debug.LogWarning("ShopDetail_Init 에러:" + e.Message);
            Destroy(gameObject);
        }
    }

    public void Click_Buy()
    {
        // Clicks are ignored during the opening fade, while a buy is pending and while closing.
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        STM.I.PopupYesNo(this, transform, "패키지 구매", m_label_name.text + " 상품을\n구매 하시겠습니까?", "CallBack", "ok_패키지구입");
    }

    public void Close()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }
        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);
        Debug.Log("패키지상세 닫기 요청");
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
