/// <summary>
/// 빌드 종류 : 디버그 빌드가 곧 테스트 빌드
/// </summary>
public enum BuildType
{
    DEBUG,
    RELEASE,
    Test = DEBUG,
}
