/*
 * Keeps a native ad view filled and refreshed. Attach adds this component and initializes it from
 * either a cover or a banner layout; Init stores the widgets, shows the root and hides the view
 * until the first successful load. Update starts a load each time unscaled time passes
 * _nextAdsUpdateTime. The load coroutine runs on the AdsManager, fills the labels and textures
 * from the returned info, shows the view and raises OnShowAd. Failed loads raise OnShowAd with
 * IsFilled false, and retries are spaced out further after each one. They are also tried again
 * when reachability changes.
 */
using System;
using System.Collections;
using UnityEngine;

public class FbNativeAdObject : MonoBehaviour
{
    public float RefreshInterval;

    private GameObject _rootGo;
    private GameObject _viewGo;
    private UIWidget _backgroundWidget;

    private UIButton _button;

    private UILabel _buttonLabel;
    private UITexture _icon;
    private UITexture _cover;
    private UILabel _titleLabel;
    private UILabel _descLabel;
    private UIButton _adChoicesButton;
    private UITexture _adChoicesTexture;

    private string _place;

    /// <summary>
    /// Counts consecutive failed loads; a success resets it to 0. A value above 0 enables the retry
    /// on reachability changes.
    /// </summary>
    private int _retryCount;
    /// <summary>
    /// Starts at 0, so the first Update after Init loads at once.
    /// </summary>
    private float _nextAdsUpdateTime;

    private Texture2DRequest _iconTextureRequest;
    private Texture2DRequest _coverTextureRequest;

    /// <summary>
    /// The cover type is tried before the banner type. For any other type an error is logged and
    /// Init never runs, so _rootGo stays null and Update does nothing.
    /// </summary>
    public static void Attach<T>(T target, string place = "", float? interval = null) where T : MonoBehaviour
    {
        var comp = target.gameObject.AddComponent<FbNativeAdObject>();
        var cast_cover = target as FbNativeAdCover;
        if (cast_cover != null)
        {
            comp.Init(cast_cover, place, interval);
        }
        else
        {
            var cast_banner = target as FbNativeAdBanner;
            if (cast_banner != null)
            {
                comp.Init(cast_banner, place, interval);
            }
            else
            {
                Debug.LogError("FbNativeAdObject Init Failed");
            }
        }
    }

    protected void OnEnable()
    {
        G.EventSystem.RegisterListener<OnInternetReachabilityChanged>(OnInternetReachabilityChanged);
    }

    protected void OnDisable()
    {
        G.EventSystem.UnregisterListenerAll(this);
    }

    private void OnInternetReachabilityChanged(OnInternetReachabilityChanged e)
    {
        // A retry happens only after a failure and only while the shared FbNativeAd is not already
        // loading, which avoids overlapping requests across objects.
        if (_retryCount > 0 && !G.Ads.FbNativeAd.IsLoading)
        {
            UpdateAds();
        }
    }

    public void Init(FbNativeAdCover fbNativeAdCover, string place = "", float? interval = null)
    {
        Init(fbNativeAdCover.gameObject,
            fbNativeAdCover.View,
            fbNativeAdCover.BackgroundSprite,
            fbNativeAdCover.ActionButton,
            fbNativeAdCover.ActionButtonLabel,
            fbNativeAdCover.IconTexture,
            fbNativeAdCover.CoverTexture,
            fbNativeAdCover.TitleLabel,
            fbNativeAdCover.MessageLabel,
            fbNativeAdCover.AdChoicesButton,
            fbNativeAdCover.AdChoicesTexture,
            place,
            interval);
    }

    /// <summary>
    /// A banner has no cover texture, so null is passed and the cover step of each load is skipped.
    /// </summary>
    public void Init(FbNativeAdBanner fbNativeAdBanner, string place = "", float? interval = null)
    {
        Init(fbNativeAdBanner.gameObject,
            fbNativeAdBanner.View,
            fbNativeAdBanner.BackgroundSprite,
            fbNativeAdBanner.ActionButton,
            fbNativeAdBanner.ActionButtonLabel,
            fbNativeAdBanner.IconTexture,
            null,
            fbNativeAdBanner.TitleLabel,
            fbNativeAdBanner.MessageLabel,
            fbNativeAdBanner.AdChoicesButton,
            fbNativeAdBanner.AdChoicesTexture,
            place,
            interval);
    }

    public void Init(GameObject root, GameObject view, UIWidget backgroundWidget, UIButton button, UILabel buttonLabel, UITexture icon, UITexture cover, UILabel title, UILabel desc, UIButton adChoicesButton, UITexture adChoicesTexture, string place = "", float? interval = null)
    {
        _rootGo = root;
        _viewGo = view;
        _backgroundWidget = backgroundWidget;
        _button = button;
        _buttonLabel = buttonLabel;
        _icon = icon;
        _cover = cover;
        _titleLabel = title;
        _descLabel = desc;
        _adChoicesButton = adChoicesButton;
        _adChoicesTexture = adChoicesTexture;
        _place = place;

        _retryCount = 0;

        // Without an explicit interval, the setting is read once here. A later change from the
        // server's reply does not reach objects that are already initialized.
        if (!interval.HasValue)
        {
            interval = G.AdsSettings.FacebookNativeAdRefreshInterval;
        }
        RefreshInterval = interval.Value;

        _rootGo.SetActive(true);
        _viewGo.SetActive(false);
    }

    private void Update()
    {
        // Unscaled time keeps refreshes running while Time.timeScale is 0.
        if (_rootGo != null && _nextAdsUpdateTime < Time.unscaledTime)
        {
            // The next refresh is scheduled before the load starts, so a slow load is not started
            // twice; the coroutine overwrites this time when it finishes.
            _nextAdsUpdateTime = Time.unscaledTime + RefreshInterval;
            UpdateAds();
        }
    }

    private void UpdateAds()
    {
        // The coroutine is hosted on the AdsManager rather than on this component.
        G.Ads.StartCoroutine(ProcessUpdateAds());
    }

    private IEnumerator ProcessUpdateAds()
    {
        // In the editor nothing loads and no event is raised, but Update has already pushed the
        // next attempt one interval ahead.
        if (Application.isEditor)
        {
            yield break;
        }

        Debug.Log("Refresh Ads");
        CustomFbNativeAd.Info info = null;
        // info stays null unless the load reports success, and that single check drives both
        // branches below.
        yield return G.Ads.StartCoroutine(G.Ads.FbNativeAd.Load(_rootGo, _backgroundWidget, new[] { _button }, (isSucceeded, infoResult) => { info = isSucceeded ? infoResult : null; }, false, _place));

        if (info == null)
        {
            _retryCount++;
            // The back-off grows linearly: with a fail interval of 10 s, waits are 10, 20, then 30
            // s after the first three consecutive failures.
            _nextAdsUpdateTime = Time.unscaledTime + G.AdsSettings.FacebookNativeAdFailRefreshInterval * _retryCount;
            G.EventSystem.Trigger(new OnShowAd { Type = AdsType.Native, Place = _place, IsFilled = false });
            yield break;
        }

        if (_titleLabel != null)
        {
            _titleLabel.text = info.Title;
        }

        if (_buttonLabel != null)
        {
            _buttonLabel.text = info.ButtonLabel;
        }

        if (_descLabel != null)
        {
            _descLabel.text = info.SocialContext;
        }

        if (_icon != null)
        {
            _icon.mainTexture = info.IconTexture;
        }

        if (_cover != null)
        {
            _cover.mainTexture = info.CoverTexture;
        }

        if (_adChoicesButton != null)
        {
            // Clearing before adding stops refreshes from stacking click handlers. The closure
            // captures this load's info, so the link always matches the ad on screen.
            _adChoicesButton.onClick.Clear();
            _adChoicesButton.onClick.Add(new EventDelegate(delegate
            {
                G.EventSystem.Trigger(new OnClickAd { Type = AdsType.AdChoices, Place = _place });
                Debug.Log(string.Format("AdChoicesLink Clicked: {0}", info.AdChoicesLink));
                Application.OpenURL(info.AdChoicesLink);
            }));
        }

        if (_adChoicesTexture != null)
        {
            _adChoicesTexture.mainTexture = info.AdChoicesTexture;
        }

        // The view is shown on the first success; later failures never hide it, so the previous ad
        // stays visible.
        if (!_viewGo.activeSelf)
        {
            _viewGo.gameObject.SetActive(true);
        }

        G.EventSystem.Trigger(new OnShowAd { Type = AdsType.Native, Place = _place, IsFilled = true });

        // After a success the normal interval is counted from when the load finished.
        _nextAdsUpdateTime = Time.unscaledTime + RefreshInterval;
        _retryCount = 0;
    }
}
