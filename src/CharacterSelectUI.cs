using UnityEngine;

/// <summary>
/// 캐릭터 선택 팝업 (Prefabs/PopupCharacter) : 캐릭터를 넘겨 보고, 가진 캐릭터는 고르고 없는 캐릭터는 별로 산다.
/// </summary>
public class CharacterSelectUI : MonoBehaviour
{
    /// <summary>
    /// The code shows no prices, so every character costs the same 30 stars.
    /// </summary>
    public const int PRICE = 30;

    public UILabel characterLabel;

    int index;

    void Start()
    {
        index = PlayerPrefs.GetInt("CharacterNumber");
        SetDirty();
    }

    public void SetDirty()
    {
        bool own = Singleton<DataManager>.Instance.characterData.own[index];
        bool chosen = PlayerPrefs.GetInt("CharacterNumber") == index;
        characterLabel.text = "Character " + index + (chosen ? " Selected" : own ? " Owned" : " " + PRICE);
    }

    public void Prev()
    {
        if (index > 0)
            index--;
        SetDirty();
    }

    public void Next()
    {
        if (index < Singleton<DataManager>.Instance.characterData.own.Length - 1)
            index++;
        SetDirty();
    }

    /// <summary>
    /// 선택 버튼 : an owned character is chosen; another is bought first (too few stars opens WealthManager's popup).
    /// </summary>
    public void Choose()
    {
        CharacterData data = Singleton<DataManager>.Instance.characterData;
        if (data.own[index] || data.BuyCharacter(index, PRICE))
        {
            PlayerPrefs.SetInt("CharacterNumber", index);
            SetDirty();
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
