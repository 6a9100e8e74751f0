/// <summary>
/// 서버 광고 로그 종류
/// </summary>
public enum AD_TYPE
{
    offerwall,
    movie_s,
    movie_e,
    band,
    full
}
