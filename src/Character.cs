/// <summary>
/// 선택한 캐릭터 (PlayerPrefs "CharacterNumber").
/// </summary>
public class Character
{
    public int number;

    public Character(int characterNumber)
    {
        number = characterNumber;
    }

    /// <summary>
    /// The player's sprite; the code shows no art names, so it is "character_" + number.
    /// </summary>
    public string SpriteName
    {
        get { return "character_" + number; }
    }
}
