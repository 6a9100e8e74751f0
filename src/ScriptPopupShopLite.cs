/*
 * Runs a shop popup: it fills its lists from server data, takes purchases and grants the rewards,
 * moving through the states of UI_STATE as it goes. Start hides the row templates, prefixes the
 * star labels, registers for OnSpendTapjoyCurrency and sends the package and inventory requests
 * through Net_ST. Event handles the PAKAGE_DB, PAKAGE_BUY and INVEN_* messages; it rebuilds the
 * package rows and sets the state back to READY_TOUCH. SetLayout and SetLayout_pakage clone
 * template rows into the shared item table and store each row's JSON in m_dic_Items or
 * m_dic_Package, which ShopDetail, CallBack and ShopDetail_Pakage later look up by the clicked
 * row. Update checks the state every frame, and Close and Closed run the close tween before the
 * object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ScriptPopupShopLite : MonoBehaviour, MonoBehaviour_Event
{
    /// <summary>
    /// CREATED lasts until the shadow fade-in tween stops. READY_TOUCH is the only state in which
    /// clicks and the back key are accepted. CLOSE_ANI is set once Close starts the tween, and
    /// CLOSED is set just before Closed destroys the object.
    /// </summary>
    public enum UI_STATE
    {
        CREATED,
        READY_TOUCH,
        CLOSE_ANI,
        CLOSED
    }

    public ScriptPopupShopLite.UI_STATE m_UI_SATATE = ScriptPopupShopLite.UI_STATE.CREATED;
    public GameObject m_sprite_shadow;
    public GameObject m_shop_0_item_panel;
    public GameObject m_shop_0_item_table;
    public GameObject m_RowBase_item;
    public GameObject m_RowBase_event;
    public GameObject m_ShopDetail;
    public GameObject m_ShopDetail_Pakage;
    public UILabel m_Label_Gem;
    private Vector3 m_Fly_item_target;
    /// <summary>
    /// The row picked in ShopDetail. CallBack later reads its uid from m_dic_Items, so it must be a
    /// row built by SetLayout, or the dictionary lookup throws KeyNotFoundException.
    /// </summary>
    private GameObject m_Buy_Target;
    /// <summary>
    /// Set by both layout builders and by image loads. Update clears it and repositions once, so
    /// many changes in one frame cost only one Reposition and one scroll reset.
    /// </summary>
    private bool m_tableRepaint;
    /// <summary>
    /// Maps each cloned item row to its price JSON entry. The whole map is destroyed and cleared at
    /// the start of every SetLayout.
    /// </summary>
    private Dictionary<GameObject, LitJson.JsonData> m_dic_Items = new Dictionary<GameObject, LitJson.JsonData>();
    private Dictionary<GameObject, LitJson.JsonData> m_dic_Package = new Dictionary<GameObject, LitJson.JsonData>();
    /// <summary>
    /// Package JSON keyed by pid. Start creates it empty, and the PAKAGE_DB "db" reply clears it
    /// and fills it again.
    /// </summary>
    public Dictionary<string, LitJson.JsonData> DIC_JSON_PAKAGE_DB;
    public Transform grid;
    public UILabel[] prices;
    public UILabel[] starCount;
    private GameObject restorePopup;

    private void Start()
    {
        // Puts the translated text and a space in front of each label's text from the scene. Start
        // runs once per component, so the prefix is added only once.
        foreach (var starLabel in starCount)
        {
            starLabel.text = STM.I.Trans("별 구매") + " " +
                             starLabel.text;
        }
        // Removed again by UnregisterListenerAll in both OnDestroy and Closed.
        G.EventSystem.RegisterListener<OnSpendTapjoyCurrency>(OnSpendTapjoyCurrency);
        this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.CREATED;
        // The templates stay inactive; each clone is activated only after its fields are filled.
        this.m_RowBase_item.SetActive(false);
        this.m_RowBase_event.SetActive(false);
        // The dictionary must exist before a PAKAGE_DB reply reaches Event, which clears it and
        // adds to it.
        this.DIC_JSON_PAKAGE_DB = new Dictionary<string, LitJson.JsonData>();
        Net_ST.I.Call_PakageDB(this);
        this.LoadInven();
    }

    public void RestoreButton()
    {
        // FindGameObjectWithTag returns null when no object carries the tag, and then .transform
        // throws.
        restorePopup = STM.I.PopupLoading(GameObject.FindGameObjectWithTag("PopupParent").transform);
        restorePopup.layer = 5;
        // Invoke finds DestroyPopup by its name string, so renaming that method breaks the timer
        // without any compile error.
        Invoke("DestroyPopup", 0.5f);
    }

    public void DestroyPopup()
    {
        // Protects against a second call, and against the popup having been destroyed already.
        if (restorePopup == null)
        {
            return;
        }

        Destroy(restorePopup);
        restorePopup = null;
    }

    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);
        switch (_type)
        {
            // The tag that ShopDetail passes to PopupYesNo. The request is the row's uid followed
            // by ":1"; for example, uid 37 sends "37:1".
            case "ok_아이템구입":

                Net_ST.I.Call_InvenBuy(this,
                    this.m_dic_Items[this.m_Buy_Target]["uid"] + ":1");
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        // Handles the repaint flag once per frame, after all of that frame's row changes.
        if (this.m_tableRepaint)
        {
            this.m_tableRepaint = false;
            this.m_shop_0_item_table.GetComponent<UITable>().Reposition();
            this.m_shop_0_item_panel.GetComponent<UIScrollView>().ResetPosition();
        }
        switch (this.m_UI_SATATE)
        {
            case ScriptPopupShopLite.UI_STATE.CREATED:
                // Touches stay blocked until the shadow's TweenAlpha is no longer both active and
                // enabled.
                if (!this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
                {
                    this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
                }
                break;
            case ScriptPopupShopLite.UI_STATE.READY_TOUCH:
                break;
        }

        // Rewritten every frame, so the gem label follows INVEN_GEM without any change
        // notification.
        this.m_Label_Gem.text = Net_ST.I.INVEN_GEM.ToString();
        // The back key closes the shop only after the fade-in has finished.
        if (this.m_UI_SATATE == ScriptPopupShopLite.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
        {
            this.Close();
        }
    }

    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.PAKAGE_DB:
                // The first token selects the outcome; after "db" comes a token holding a JSON
                // array.
                switch (_msg.NextToken())
                {
                    case "db":
                        string json = _msg.NextToken();
                        LitJson.JsonData packages = LitJson.JsonMapper.ToObject(json);
                        this.DIC_JSON_PAKAGE_DB.Clear();
                        // Each element must carry a string "pid". A repeated pid makes Add throw,
                        // and Event does not catch it.
                        for (int i = 0; i < packages.Count; i++)
                        {
                            this.DIC_JSON_PAKAGE_DB.Add((string)packages[i]["pid"], packages[i]);
                        }

                        this.SetLayout_pakage();
                        break;

                    default:
                        GameObject popup = STM.I.PopupOk(this, base.transform, "패키지상품 정보 오류",
                            "패키지 정보 수신을 \r\n 실패했습니다.", "CallBack", "ok_패키지실패");
                        popup.layer = 5;
                        break;
                }

                // Every PAKAGE_DB reply, whether it succeeded or failed, unblocks touches.
                this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
                break;
            case MSG_TYPE.PAKAGE_BUY:
                this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
                break;
            case MSG_TYPE.INVEN_DB:
                if (_msg.NextToken() != "ok")
                {
                    STM.I.PopupOk(this, base.transform, "인벤 정보 오류", "인벤토리 정보 수신을 \r\n 실패했습니다.",
                        "CallBack", "ok_인벤실패");
                }

                this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
                break;
            case MSG_TYPE.INVEN_NOW:
                // A success needs no action here; only a failure shows a popup.
                if (_msg.NextToken() == "ok")
                {
                }
                else
                {
                    STM.I.PopupOk(this, base.transform, "인벤 정보 오류", "인벤토리 정보 수신을 \r\n 실패했습니다.", "CallBack",
                        "ok_인벤실패");
                }

                this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
                break;
            case MSG_TYPE.INVEN_BUY:
                // Any token other than "ok" is placed into the failure message text.
                string result = _msg.NextToken();
                if (result != "ok")
                {
                    STM.I.PopupOk(this, base.transform, "아이템 구입 실패", result + "로 아이템 구입을 \r\n 실패했습니다.", "CallBack",
                        "ok_구입실패");
                }

                this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
                break;
            default:
                STM.I.Default_Event(this, base.transform, _msg_type, _msg);
                break;
        }
    }

    public void OnItemClick(GameObject sender)
    {
        // The key stays empty when sender is not a direct child of grid, and the purchase
        // coroutine still starts with that empty key.
        var key = String.Empty;
        for (int i = 0; i < this.grid.childCount; i++)
        {
            var item = this.grid.GetChild(i);
            if (sender == item.gameObject)
            {
                // The order of grid's children must match GameSettings.puchase_item_ids; for
                // example, the third child buys puchase_item_ids[2].
                key = GameSettings.puchase_item_ids[i];
                break;
            }
        }

        StartCoroutine(ProcessPurchase(key));

    }

    private IEnumerator ProcessPurchase(string productKey)
    {

        // When purchasing is disabled, the coroutine stops after the notice popup and no buy is
        // attempted.
        if (!G.Pay.IsPurchaseEnabled())
        {
            var popup = STM.I.PopupOk(this, GameObject.FindWithTag("PopupParent").transform, "알림",
                "인앱결제 기능이 비활성화 되어있습니다.");
            popup.layer = 5;
            yield break;
        }
        // Waits for the ProcessBuyItem coroutine. Its callback always shows a result popup with
        // its panel depth raised by 500, so it draws above the shop. The reward is granted only
        // when IsSuccess is true.
        yield return StartCoroutine(G.Pay.ProcessBuyItem(productKey, this.transform, string.Empty,
            delegate(PaymentResult result)
            {
                // UnpuaseShopLite is handed to the popup as its delegate; that method clears
                // GameManager.isPaused.
                var myDelegate = new EventDelegate(this, "UnpuaseShopLite");

                var popup = STM.I.PopupOk(this, GameObject.FindWithTag("PopupParent").transform, "알림",
                    (result.IsSuccess ? "성공" : "실패"), myDelegate);
                popup.GetComponent<UIPanel>().depth += 500;
                popup.layer = 5;
                if (result.IsSuccess) {
                	PurchasedAction( productKey);
                }
            }));
    }


    private void PurchasedAction(string inAppProductKey)
    {
        var item = G.GameSettings.InAppProductTable[inAppProductKey];

        // rewards and puchase_item_ids are parallel arrays. Index i grants rewards[i] gems when
        // the product's Key equals puchase_item_ids[i]; for example, a match at index 1 grants
        // rewards[1]. Every matching index adds its gems.
        for(int i=0;i<GameSettings.rewards.Length;i++)
        {
            int gem = GameSettings.rewards[i];
            if (item.Key == GameSettings.puchase_item_ids[i])
            {
                Singleton<WealthManager>.Instance.GainGem(gem);
                Debug.Log("재화 증가");
            }
        }

    }

    public void ToggleChange(GameObject _go)
    {
        // Requests the package data only when "Tab 2" is switched on and the package dictionary is
        // still null.
        if (_go.name == "Tab 2" && this.DIC_JSON_PAKAGE_DB == null && _go.GetComponent<UIToggle>().value)
        {
            this.DIC_JSON_PAKAGE_DB = new Dictionary<string, LitJson.JsonData>();
            Net_ST.I.Call_PakageDB(this);
        }
    }

    private void LoadInven()
    {
        // Two separate requests; each reply reaches Event under its own message type and unblocks
        // touches on its own.
        Net_ST.I.Call_InvenDB(this);
        Net_ST.I.Call_InvenNow(this);
    }


    private void OnDestroy()
    {
        G.EventSystem.UnregisterListenerAll(this);
        // OnDestroy runs however the object is destroyed, so shopPause is cleared on every exit
        // path.
        Singleton<GameManager>.Instance.shopPause = false;
    }
    public void SetLayout()
    {
        this.m_tableRepaint = true;
        // Destroy takes effect at the end of the frame, so SetActive(false) hides the old rows at
        // once.
        foreach (GameObject row in this.m_dic_Items.Keys)
        {
            row.SetActive(false);
            UnityEngine.Object.Destroy(row);
        }

        this.m_dic_Items.Clear();
        List<string> itemTypes = new List<string>();
        itemTypes.AddRange(new string[]
        {
            "normal"
        });
        // Any exception stops the whole loop with only a warning; rows built before it stay in
        // place.
        try
        {
            foreach (int itemId in Net_ST.I.DIC_JSON_PRICE_DB.Keys)
            {
                // Looks up the id in column 0 of the "item" table; -1 means the item has no row on
                // this side.
                int itemRow = STM.I.Table_FindRow("item", 0, itemId.ToString());
                if (!(bool)Net_ST.I.DIC_JSON_PRICE_DB[itemId]["is_buy"])
                {
                    continue;
                }

                if (itemRow == -1)
                {
                    Debug.LogWarning("Design_AttachSlot 에러 {서버와 클라간 아이템 테이블 불일치 [id:" + itemId + "]}");
                    continue;
                }

                int priceRow = 0;
                int price = 0;
                // Picks the currency in this order: gem, gold, heart; the first positive price
                // wins. priceRow selects which "item" row supplies the currency icon: gold 0, gem
                // 1, heart 2. For example, buy_gem 0 and buy_gold 500 shows 500 with row 0's icon.
                // An item with no positive price is skipped.
                if ((int)Net_ST.I.DIC_JSON_PRICE_DB[itemId]["buy_gem"] > 0)
                {
                    price = (int)Net_ST.I.DIC_JSON_PRICE_DB[itemId]["buy_gem"];
                    priceRow = 1;
                }
                else if ((int)Net_ST.I.DIC_JSON_PRICE_DB[itemId]["buy_gold"] > 0)
                {
                    price = (int)Net_ST.I.DIC_JSON_PRICE_DB[itemId]["buy_gold"];
                    priceRow = 0;
                }
                else if ((int)Net_ST.I.DIC_JSON_PRICE_DB[itemId]["buy_heart"] > 0)
                {
                    price = (int)Net_ST.I.DIC_JSON_PRICE_DB[itemId]["buy_heart"];
                    priceRow = 2;
                }
                else
                {
                    continue;
                }
                GameObject go;
                if (itemTypes.Contains(STM.I.Table_Text("item", 1, itemRow)))
                {
                    go = UnityEngine.Object.Instantiate(this.m_RowBase_item);
                    go.transform.parent = this.m_shop_0_item_table.transform;
                    go.transform.localScale = this.m_shop_0_item_table.transform.localScale;
                }
                else
                {
                    go = UnityEngine.Object.Instantiate(this.m_RowBase_item);
                    go.transform.parent = this.m_shop_0_item_table.transform;
                    go.transform.localScale = this.m_shop_0_item_table.transform.localScale;
                }

                // Columns 2, 3 and 4 of the item's row hold the atlas name, the sprite name and
                // the display name.
                string itemName = STM.I.Table_Text("item", 4, itemRow);
                string resourcePath = "NguiAtlas/" + STM.I.Table_Text("item", 2, itemRow);
                go.name = "Item_" + itemName;
                int ownedCount = 0;
                int j = 0;
                // Adds up the counts of every inventory entry with this id; for example, entries
                // holding 2 and 3 give 5.
                int count = Net_ST.I.JSON_INVEN_NOW["item_list"].Count;
                while (j < count)
                {
                    if ((int)Net_ST.I.JSON_INVEN_NOW["item_list"][j]["id"] == itemId)
                    {
                        ownedCount += (int)Net_ST.I.JSON_INVEN_NOW["item_list"][j]["count"];
                    }

                    j++;
                }

                // The owned-count badge is shown only when ownedCount is greater than 0.
                go.transform.FindChild("Sprite_보유백판").gameObject.SetActive(ownedCount > 0);
                go.transform.FindChild("Sprite_보유백판").FindChild("Label_개수").GetComponent<UILabel>().text =
                    ownedCount.ToString();
                go.transform.FindChild("Sprite_아이콘").GetComponent<UISprite>().atlas =
                    (Resources.Load(resourcePath, typeof(UIAtlas)) as UIAtlas);
                go.transform.FindChild("Sprite_아이콘").GetComponent<UISprite>().spriteName =
                    STM.I.Table_Text("item", 3, itemRow);
                go.transform.FindChild("Sprite_정보백판").FindChild("Label_아이템이름")
                    .GetComponent<UILabel>().text = STM.I.Table_Text("item", 4, itemRow);
                go.transform.FindChild("Sprite_금액백판").FindChild("Sprite_아이콘").GetComponent<UISprite>().
                    spriteName = STM.I.Table_Text("item", 3, priceRow);
                go.transform.FindChild("Sprite_금액백판").FindChild("Label_금액").GetComponent<UILabel>().text =
                    price.ToString();
                // This link lets ShopDetail and CallBack find the row's uid later.
                this.m_dic_Items.Add(go, Net_ST.I.DIC_JSON_PRICE_DB[itemId]);
                go.SetActive(true);
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning("SetLayout 에러:" + ex.Message);
        }
    }

    public void SetLayout_pakage()
    {
        this.m_tableRepaint = true;
        foreach (GameObject row in this.m_dic_Package.Keys)
        {
            row.SetActive(false);
            UnityEngine.Object.Destroy(row);
        }

        this.m_dic_Package.Clear();
        try
        {
            // Uses the same currency order and icon rows as SetLayout.
            foreach (string pid in this.DIC_JSON_PAKAGE_DB.Keys)
            {
                int priceRow = 0;
                int price = 0;
                if ((int)this.DIC_JSON_PAKAGE_DB[pid]["buy_gem"] > 0)
                {
                    price = (int)this.DIC_JSON_PAKAGE_DB[pid]["buy_gem"];
                    priceRow = 1;
                }
                else if ((int)this.DIC_JSON_PAKAGE_DB[pid]["buy_gold"] > 0)
                {
                    price = (int)this.DIC_JSON_PAKAGE_DB[pid]["buy_gold"];
                    priceRow = 0;
                }
                else if ((int)this.DIC_JSON_PAKAGE_DB[pid]["buy_heart"] > 0)
                {
                    price = (int)this.DIC_JSON_PAKAGE_DB[pid]["buy_heart"];
                    priceRow = 2;
                }
                else
                {
                    continue;
                }

                // Package rows share the item table with item rows, and each builder clears only
                // the rows in its own dictionary.
                GameObject go = UnityEngine.Object.Instantiate(this.m_RowBase_event);
                go.transform.parent = this.m_shop_0_item_table.transform;
                go.transform.localScale = this.m_shop_0_item_table.transform.localScale;
                go.name = "Item_" + pid;
                // The text must match the pattern exactly, including the literal brackets around
                // the hour. A mismatch throws FormatException, and the catch below then stops the
                // loop.
                DateTime dateTime = DateTime.ParseExact((string)this.DIC_JSON_PAKAGE_DB[pid]["date_limite"],
                    "yyyy-MM-dd[HH]", CultureInfo.InvariantCulture, DateTimeStyles.None);
                go.transform.FindChild("Sprite_정보백판").FindChild("Label_상품이름").GetComponent<UILabel>().text
                    = (string)this.DIC_JSON_PAKAGE_DB[pid]["name"];
                go.transform.FindChild("Sprite_정보백판").FindChild("Label_마감날짜").GetComponent<UILabel>().text
                    = dateTime.ToString("MM월 dd일 ") + "까지\r\n한정 판매 !!";
                go.transform.FindChild("Sprite_할인률").FindChild("Label_퍼센트").GetComponent<UILabel>().text =
                    ((int)this.DIC_JSON_PAKAGE_DB[pid]["cost_per"]).ToString() + "%";
                go.transform.FindChild("Sprite_정보백판").FindChild("Label_상품이름").GetComponent<UILabel>().text
                    = (string)this.DIC_JSON_PAKAGE_DB[pid]["name"];
                go.transform.FindChild("Sprite_금액백판").FindChild("Sprite_아이콘").GetComponent<UISprite>().
                    spriteName = STM.I.Table_Text("item", 3, priceRow);
                go.transform.FindChild("Sprite_금액백판").FindChild("Label_금액").GetComponent<UILabel>().text =
                    price.ToString();
                // The image loads in the background, so the row is registered and activated before
                // its texture arrives.
                base.StartCoroutine(this.TextureLoad(go.GetComponent<UITexture>(),
                    (string)this.DIC_JSON_PAKAGE_DB[pid]["img_url"]));
                this.m_dic_Package.Add(go, this.DIC_JSON_PAKAGE_DB[pid]);
                go.SetActive(true);
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning("SetLayout 에러:" + ex.Message);
        }
    }


    public void Link_Label(GameObject _target)
    {
        this.m_Fly_item_target = _target.gameObject.transform.position;
    }

    public void ShopDetail(GameObject _obj)
    {
        if (this.m_UI_SATATE != ScriptPopupShopLite.UI_STATE.READY_TOUCH)
        {
            return;
        }

        // Remembered so that CallBack can look up the uid when the yes/no popup reports its tag.
        this.m_Buy_Target = _obj;
        STM.I.PopupYesNo(this, base.transform, "상품 구매",
            _obj.transform.FindChild("Sprite_정보백판").FindChild("Label_아이템이름").GetComponent<UILabel>().text + " 상품을\n구매 하시겠습니까?",
            "CallBack", "ok_아이템구입");
    }

    public void ShopDetail_Cash_Remove_AD()
    {
        // If the non-consumable product is already purchased, only a notice is shown and no buy
        // starts.
        if (G.Pay.CheckPurchased("InAppProductNonConsumableTest"))
        {
            STM.I.PopupOk(this,base.transform,"광고 제거","이미 구입함");
            return;
        }
        G.Pay.BuyItem("InAppProductNonConsumableTest",base.transform);
    }


    public void UnpuaseShopLite()
    {
        Singleton<GameManager>.Instance.isPaused = false;
    }

    public void ShopDetail_Cash_Buy_Gem_0()
    {
       G.Pay.BuyItem("InAppProductConsumableTest", transform, string.Empty, delegate(PaymentResult result)
            {
                var myDelegate = new EventDelegate(this, "UnpuaseShopLite");

                var popup = STM.I.PopupOk(this, transform, "별 구매",
                    (result.IsSuccess ? "성공" : "실패"), myDelegate);
                popup.layer = 5;
            });
    }


    public void Cash_RESTORE()
    {
        // Shows one popup for each purchased key, naming the product from InAppProductTable.
        var purchasedKeys = G.Pay.GetPurchasedKeys();
        foreach (var key in purchasedKeys)
        {
            STM.I.PopupOk(this, transform, "결제 복구",
                string.Format("{0} RESTORE", G.GameSettings.InAppProductTable[key].Name));
        }
    }

    public void ShopDetail_Pakage(GameObject _obj)
    {
        if (this.m_UI_SATATE != ScriptPopupShopLite.UI_STATE.READY_TOUCH)
        {
            return;
        }

        // Nothing opens until the price data exists, because it is passed to the detail popup.
        if (Net_ST.I.DIC_JSON_PRICE_DB == null)
        {
            return;
        }

        // The popup is parented under this shop and receives the shop object, the clicked
        // package's JSON and the price data. _obj must be a row built by SetLayout_pakage, or the
        // dictionary lookup throws.
        GameObject go = UnityEngine.Object.Instantiate(this.m_ShopDetail_Pakage);
        go.SetActive(true);
        go.transform.parent = base.transform;
        go.transform.localScale = base.transform.localScale;
        go.GetComponent<ScriptPopupShopDetail>().InvenDetail_Init(base.gameObject,
            this.m_dic_Package[_obj], Net_ST.I.DIC_JSON_PRICE_DB);
    }

    public IEnumerator TextureLoad(UITexture target, string url)
    {
        yield return StartCoroutine(this.ImageLoad(target, url));
    }
    private IEnumerator ImageLoad(UITexture texture, string url)
    {
        // A null url leaves the texture unchanged.
        if (url != null)
        {
            // Net_ST.I.eventImage caches textures by URL, so each image is downloaded only until
            // one download succeeds.
            if (Net_ST.I.eventImage.ContainsKey(url))
            {
                texture.mainTexture = Net_ST.I.eventImage[url];
                this.m_tableRepaint = true;
                yield break;
            }

            using (WWW www = new WWW(url))
            {
                while (!www.isDone)
                {
                    yield return www;
                }

                // On error the texture stays unchanged and nothing is cached, so a later call with
                // the same URL tries again.
                if (www.error != null)
                {
                    yield break;
                }

                Texture2D _texture = www.texture;
                texture.mainTexture = _texture;
                this.m_tableRepaint = true;
                Net_ST.I.eventImage[url] = _texture;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public void Show_VideoAd()
    {
        // The loading popup is destroyed at the end of the callback, whichever branch runs.
        GameObject _loading = STM.I.PopupLoading(this.transform);
        Debug.Log("OnRewardVideoAdButtonClicked");
        this.StartCoroutine(G.Ads.RewardVideoAd.ProcessShow(delegate(bool isSuccess)
        {
            if (isSuccess)
            {
                int gem = 10;
                Singleton<WealthManager>.Instance.GainGem(gem);

                string bodyText = STM.I.Trans("리워드 동영상 광고\r\n보상: ★10");
                // Replaces "()" in the translated text with the amount. If the translation has no
                // "()", the text stays as it is.
                bodyText =  bodyText.Replace("()",gem.ToString());


                var myDelegate = new EventDelegate(this, "UnpuaseShopLite");

                var popup2 = STM.I.PopupOk(this, GameObject.FindGameObjectWithTag("PopupParent").transform, "알림",
                    (	bodyText), myDelegate);
                popup2.layer = 5;
                popup2.GetComponent<UIPanel>().depth += 500;
                Net_ST.I.Call_InvenMoney(this);
            }
            else
            {
                var myDelegate = new EventDelegate(this, "UnpuaseShopLite");

                var popup2 = STM.I.PopupOk(this, GameObject.FindGameObjectWithTag("PopupParent").transform, "알림",
                    (STM.I.Trans("리워드 동영상 광고\r\n시청 실패")), myDelegate);
                popup2.layer = 5;
                popup2.GetComponent<UIPanel>().depth += 500;
                popup2.transform.localScale = new Vector3(1f, 1f, 1f);
                Debug.Log("광고 실패");
            }
            Destroy(_loading);
        }, "동영상 광고 - 상점"));
    }

    public void Show_Tapjoy()
    {
        Debug.Log("탭조이 오퍼월 호출");
        StartCoroutine(G.TapjoyManager.ProcessShowPlacement(this.transform));
    }

    void OnSpendTapjoyCurrency(OnSpendTapjoyCurrency e)
    {
        var title = "알림";
        var bodyText = STM.I.Trans("별");
        Debug.Log(title + " :: " + bodyText + " " + e.Balance);
        // Adds the reported Balance as gems and saves all data before the popup is shown.
        Singleton<WealthManager>.Instance.GainGem(e.Balance);
        Singleton<DataManager>.Instance.SaveAllData();
        var myDelegate = new EventDelegate(this, "UnpuaseShopLite");

        var popup = STM.I.PopupOk(this, GameObject.FindGameObjectWithTag("PopupParent").transform, title, (bodyText + " " + e.Balance), myDelegate);
        popup.layer = 5;
        popup.GetComponent<UIPanel>().depth += 500;
    }

    public void Close()
    {
        if (this.m_UI_SATATE != ScriptPopupShopLite.UI_STATE.READY_TOUCH)
        {
            return;
        }

        // Closed destroys the object only once the shadow's alpha drops below 0.1, so a call made
        // before the tween ends does nothing.
        this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.CLOSE_ANI;
        base.GetComponent<UIPlayTween>().Play(true);
        Debug.Log("상점라이트 닫기 요청");
    }

    public void Closed()
    {
        if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            G.EventSystem.UnregisterListenerAll(this);
            this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.CLOSED;
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }
}
