/*
 * Sets up every ad wrapper and logs ad activity to the server. Init creates all seven wrappers but
 * initializes the banner, interstitial and reward video ones on every platform and the other four
 * only on mobile. It then starts a coroutine that waits for the socket to reach MSGREADY and
 * requests the "facebook_ad" public value. Event parses the reply into G.AdsSettings. While
 * enabled, the component listens for Tapjoy spend, ad show, reward and click events and forwards
 * some of them to Call_PayAdLog.
 */
using System.Collections;
using UnityEngine;

public class AdsManager : MonoBehaviour, MonoBehaviour_Event
{
    public CustomBannerAd BannerAd { get; private set; }
    public CustomInterstitialAd InterstitialAd { get; private set; }
    public CustomRewardVideoAd RewardVideoAd { get; private set; }
    public CustomFbNativeAd FbNativeAd { get; private set; }
    public CustomUnityAds UnityAds { get; private set; }
    public CustomVungleAd VungleAd { get; private set; }
    public CustomAdColonyAd AdColonyAd { get; private set; }

    private bool _isFbAdSettingLoaded;

    public void Init()
    {
        BannerAd = new CustomBannerAd();
        InterstitialAd = new CustomInterstitialAd();
        RewardVideoAd = new CustomRewardVideoAd();
        FbNativeAd = new CustomFbNativeAd();
        UnityAds = new CustomUnityAds();
        VungleAd = new CustomVungleAd();
        AdColonyAd = new CustomAdColonyAd();

        BannerAd.Init();
        InterstitialAd.Init();
        RewardVideoAd.Init();

        if (Application.isMobilePlatform)
        {
            FbNativeAd.Init();
            UnityAds.Init();
            VungleAd.Init();
            AdColonyAd.Init();
        }

        // The settings request runs as a coroutine so Init returns at once, even when the socket
        // is not ready yet.
        StartCoroutine(ProcessLoadFacebookAdSettings());
    }

    private IEnumerator ProcessLoadFacebookAdSettings()
    {
        // Both branches send the same request; the else branch first polls the socket state once
        // per frame until it reaches MSGREADY.
        if (Net_ST.I.Get_State() == SOCKET_STATE.MSGREADY)
        {
            Net_ST.I.Call_PublicValue(G.Ads, "facebook_ad");
        }
        else
        {
            while (Net_ST.I.Get_State() != SOCKET_STATE.MSGREADY)
            {
                yield return null;
            }
            Net_ST.I.Call_PublicValue(G.Ads, "facebook_ad");
        }
        
    }

    private void OnEnable()
    {
        G.EventSystem.RegisterListener<OnSpendTapjoyCurrency>(OnSpendTapjoyCurrency);
        G.EventSystem.RegisterListener<OnShowAd>(OnShowAd);
        G.EventSystem.RegisterListener<OnRewardAd>(OnRewardAd);
        G.EventSystem.RegisterListener<OnClickAd>(OnClickAd);
    }

    private void OnDisable()
    {
        // This clears all four registrations from OnEnable in one call, because each handler is an
        // instance method whose delegate Target is this component.
        G.EventSystem.UnregisterListenerAll(this);
    }

    private void OnSpendTapjoyCurrency(OnSpendTapjoyCurrency args)
    {
        // Every Tapjoy spend is logged as an offerwall entry with the placement name and remaining
        // balance.
        Net_ST.I.Call_PayAdLog(this, AD_TYPE.offerwall, args.PlacementName, args.Balance);
    }

    private void OnShowAd(OnShowAd args)
    {
        // Only reward video starts are logged; native and interstitial shows fall through,
        // including the IsFilled=false events from failed native loads.
        switch (args.Type)
        {
            case AdsType.Native:
                break;
            case AdsType.Interstitial:
                break; 
            case AdsType.RewardVideo:
                // server log
                Net_ST.I.Call_PayAdLog(this, AD_TYPE.movie_s, args.Place, 1); // 무료보상광고 시작로그
                break; 
        }
    }

    private void OnRewardAd(OnRewardAd args)
    {
        switch (args.Type)
        {
            case AdsType.Native:
                break;
            case AdsType.Interstitial:
                break;
            case AdsType.RewardVideo:
                // server log
                Net_ST.I.Call_PayAdLog(this, AD_TYPE.movie_e, args.Place, 1); // 무료보상광고 끝로그
                break;
        }
    }

    private void OnClickAd(OnClickAd args)
    {
        // Clicks are logged only for Native (band) and Interstitial (full); any other type, such
        // as AdChoices, matches no case and is not logged.
        switch (args.Type)
        {
            case AdsType.Native:
                Net_ST.I.Call_PayAdLog(this, AD_TYPE.band, args.Place, 1);// 상시배너 클릭 로그
                break;
            case AdsType.Interstitial:
                Net_ST.I.Call_PayAdLog(this, AD_TYPE.full, args.Place, 1);// 단순클릭 로그
                break;
            case AdsType.RewardVideo:
                break;
                 
        }
    }

    public void Event(MSG_TYPE msgType, MSG_paser msg)
    { 
        // Event receives every socket message; only PUBLIC_VALUE replies are handled, and any
        // PUBLIC_VALUE message is parsed the same way.
        if (msgType != MSG_TYPE.PUBLIC_VALUE)
            return;

        try
        {
            // Skips the first token; the next one is expected as "seconds:count", so "30:5" sets a
            // 30-second refresh interval and a cache count of 5.
            msg.Skip(1);
            var value = msg.NextToken();
            var result = value.Split(char.Parse(":"));
            var time = float.Parse(result[0]);
            var count = int.Parse(result[1]);
            G.AdsSettings.FacebookNativeAdRefreshInterval = time; //모바일 페북 상시 배너 광고 초단위 리로드 타임
            G.AdsSettings.FacebookNativeAdCacheCount = count; //모바일 페북 상시 배너 광고 캐시  
            return;
        }
        catch
        {
            return;
        }
    }
}
