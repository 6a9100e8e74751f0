/*
 * Handles gem balance operations seen by the player. SpendGem checks Net_ST's INVEN_GEM and, when
 * there are enough gems, saves the reduced count through OFF_Save. When there are too few, it
 * pauses the game and shows a popup: a plain notice when offline, or a yes/no offer to open the
 * shop when connected. GainGem saves an increased count. Both write only the stored "gem" key;
 * neither assigns INVEN_GEM directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class WealthManager : Singleton<WealthManager>
{
    /// <summary>
    /// Captured once from Net_ST.I when the type is initialized.
    /// </summary>
    private static Net_ST net = Net_ST.I;

    public void ShopPopup()
    {
        GameObject par = GameObject.FindGameObjectWithTag("PopupParent");
        GameObject shop = Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupShopLite");
        // This sets the layer on the loaded prefab asset itself, so the copy created next is on UI
        // layer 5.
        shop.layer = 5;
        GameObject.Instantiate(shop, par.transform, false);
        // shopPause stays true until Unpause runs.
        Singleton<GameManager>.Instance.shopPause = true;
    }

    public void Unpause()
    {
        Singleton<GameManager>.Instance.shopPause = false;
    }

    public bool SpendGem(int amount)
    {
        if((int)net.INVEN_GEM < amount)
        {
            GameObject par = GameObject.FindGameObjectWithTag("PopupParent");
            Singleton<GameManager>.Instance.shopPause = true;
            GameObject pop = null;

            // Both popups use Unpause as their OK or No action, which clears shopPause.
            EventDelegate unpause = new EventDelegate(this, "Unpause");

            if (!Net_ST.I.IsConnect())
            {
                pop = STM.I.PopupOk(this, par.transform, "알림", STM.I.Trans("별이 부족합니다."), unpause);
                pop.layer = 5;
                // Raising depth by 100 draws the popup above panels of lower depth.
                pop.GetComponent<UIPanel>().depth = pop.GetComponent<UIPanel>().depth + 100;
                return false;
            }

            EventDelegate shopOpen = new EventDelegate(this, "ShopPopup");
            
            pop = STM.I.PopupYesNo(this, par.transform, "알림",
                STM.I.Trans("별이 부족합니다.\r\n상점으로 이동하시겠습니까?"), shopOpen, unpause);

            pop.layer = 5;
            pop.GetComponent<UIPanel>().depth = pop.GetComponent<UIPanel>().depth + 100;

            return false;
        }
        else
        {
            Dictionary<string, string> _data = new Dictionary<string, string>();
            // For example, 30 gems spending 10 saves "20". True is returned as soon as the save
            // starts, not when it finishes.
            _data.Add("gem", ((int)net.INVEN_GEM - amount).ToString());
            StartCoroutine(Net_ST.I.OFF_Save(_data, () =>
            {
                string debugString = "[SET]";
                foreach (string key in _data.Keys)
                {
                    debugString += "  [" + key + ":" + _data[key] + "]";
                }
                Debug.LogWarning(debugString);
            }));
            return true;
        }
    }

    public void GainGem(int amount)
    {
        // Negative amounts are ignored; zero still saves the unchanged count.
        if (amount < 0)
            return;

        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("gem", ((int)net.INVEN_GEM + amount).ToString());
        StartCoroutine(Net_ST.I.OFF_Save(_data, () =>
        {
            string debugString = "[SET]";
            foreach (string key in _data.Keys)
            {
                debugString += "  [" + key + ":" + _data[key] + "]";
            }
            Debug.LogWarning(debugString);
        }));
    }
}
