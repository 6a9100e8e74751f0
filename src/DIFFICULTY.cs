/// <summary>
/// 데일리 미로 난이도 (순서 = 데일리 퀘스트 번호)
/// </summary>
public enum DIFFICULTY
{
    EASY,
    NORMAL,
    HARD,
    HELL,
}
