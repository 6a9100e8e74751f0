/*
 * Serializable ad configuration with per-platform ad unit ids, Tapjoy keys and placements, and
 * Facebook native ad timing values.
 */
using System;

[Serializable]
public class AdsSettings
{
    public string AndroidAdmobBannerAdId;
    public string IosAdmobBannerAdId;
    public string AndroidAdmobInterstitialsAdId;
    public string IosAdmobInterstitialsAdId;
    public string AndroidAdmobRewardAdId;
    public string IosAdmobRewardAdId;

    public string AndroidTapjoySdkKey;
    public string IosTapjoySdkKey;
    public string TapjoyPlacementName;

    public string AndroidTapjoyPlacementName;
    public string IosTapjoyPlacementName;

    public string AndroidFacebookNativeAdPlacementId;
    public string IosFacebookNativeAdPlacementId;

    // fb standard
    public float FacebookNativeAdRefreshInterval;
    /// <summary>
    /// FbNativeAdObject multiplies this value by the consecutive failure count to space out
    /// retries. AdsManager.Event overwrites the refresh interval and cache count at runtime.
    /// </summary>
    public float FacebookNativeAdFailRefreshInterval;
    public int FacebookNativeAdCacheCount;
    public float FacebookNativeAdMaximumRefreshInterval;
}
