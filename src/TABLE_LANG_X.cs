/// <summary>
/// 다국어 테이블(lang)의 언어 열 : 값 = 열 번호, 이름 = 언어 코드
/// </summary>
public enum TABLE_LANG_X
{
    KO = 0,
    EN = 1,
    JA = 2,
}
