using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneGame : MonoBehaviour, MonoBehaviour_Event
{
    /// <summary>
    /// 팝업 부모
    /// </summary>
    public GameObject m_PopupParent;
    public UILabel m_Label_Gem;
    /// <summary>
    /// Starts at -1 so the first UpdateMoney always differs from the shared count and fills the
    /// label.
    /// </summary>
    int INVEN_GEM = -1;
    /// <summary>
    /// 시작
    /// </summary>
    void Start()
    {
        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("nick", string.Empty);
        _data.Add("gem", "0");
        StartCoroutine(Net_ST.I.OFF_Load(_data, () =>
        {
            STD.I.m_myNick = _data["nick"];
            // Throws if the stored gem value is not an integer. The count lands in Net_ST and
            // reaches the label through UpdateMoney.
            Net_ST.I.INVEN_GEM =int.Parse( _data["gem"]);
        }));
    }
    /// <summary>
    /// 팝업 콜백
    /// </summary>
    /// <param name="_type"></param>
    public void CallBack(string _type)
    {
      
    }
    /// <summary>
    /// Net_ST 이벤트 콜백 - Net_ST.QueueObj.m_event
    /// </summary>
    /// <param name="_msg_type"></param>
    /// <param name="_msg"></param>
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        return;
    }
    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        UpdateMoney();
    }
    /// <summary>
    /// 보석 10개 추가
    /// </summary>
    public void AddGem_10()
    {
        Dictionary<string, string> _data = new Dictionary<string, string>();
        // The new total comes from the shared count, so presses before the label's next refresh
        // add up.
        _data.Add("gem", (Net_ST.I.INVEN_GEM + 10).ToString());
        // OFF_Save of "gem" also sets the shared Net_ST.I.INVEN_GEM, so the label shows the new
        // count on the next Update.
        StartCoroutine(Net_ST.I.OFF_Save(_data, () =>
        {
            string _msg = "[SET]";
            foreach (var item in _data.Keys)
            {
                _msg += "  [" + item + ":" + _data[item]+"]";
            }
            Debug.LogWarning(_msg);
        }));
    }
    public void UpdateMoney()
    {
        // The label is rewritten only when the count changes, not every frame.
        if (INVEN_GEM != Net_ST.I.INVEN_GEM)
        {
            INVEN_GEM = Net_ST.I.INVEN_GEM;
            m_Label_Gem.text = Net_ST.I.INVEN_GEM.ToString();
        }
    }
}
