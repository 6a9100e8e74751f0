/// <summary>
/// Kinds of ad placement, from banner and native to reward video.
/// </summary>
public enum AdsType
{
    Banner,
    Native,
    Interstitial,
    RewardVideo,
    AdChoices
}
