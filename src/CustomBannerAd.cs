/*
 * Shows a Google Mobile Ads banner at the top of the screen and hides it on demand. Show starts
 * the ProcessShow coroutine on G.Ads, which loads a fresh BannerView through Load and then waits
 * on State. Meanwhile the SDK handlers move State on the main thread and raise the shared OnShowAd
 * and OnClickAd events. Hide destroys the view, so each later show loads a new banner. Init sets
 * State to Initialized, which ProcessShow needs before it will load, and subscribes to native ad
 * events that hide the banner whenever a native ad fills.
 */
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public class CustomBannerAd
{
    public enum AdState
    {
        None,
        Initialized,
        Loading,
        FailedToLoad,
        Loaded,
        Showing,
        Hide
    }

    public readonly AdPosition DefaultAdPosition = AdPosition.Top;
    private BannerView _bannerAdObject;
    /// <summary>
    /// Null until a view state is chosen. SetViewStateRef always overwrites it, while
    /// SetViewStateInternal acts only while it is still null, so an explicit choice wins over
    /// default showing.
    /// </summary>
    private bool? _isDefaultShowing;
    /// <summary>
    /// Set by Start; the first successful load reads it to decide whether to apply default showing.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// Makes sure the first-load default show in OnAdLoaded happens only once.
    /// </summary>
    private bool _isFirstLoaded;

    public AdState State { get; private set; }

    public bool IsInitialized { get; private set; }
    public string Place { get; private set; }

    /// <summary>
    /// Applies default showing only on the first call; later calls just keep the flag set.
    /// </summary>
    public void Start()
    {
        if (!_isActive)
        {
            SetViewStateInternal(true);
        }

        _isActive = true;
    }

    /// <summary>
    /// Records the caller's choice and acts on it at once, overriding any default.
    /// </summary>
    public void SetViewStateRef(bool viewState)
    {
        if (viewState)
        {
            _isDefaultShowing = true;
            Show();
        }
        else
        {
            _isDefaultShowing = false;
            Hide();
        }
    }

    private void SetViewStateInternal(bool viewState)
    {
        if (_isDefaultShowing == null)
        {
            if (viewState)
            {
                _isDefaultShowing = true;
                Show();
            }
            else
            {
                _isDefaultShowing = false;
                Hide();
            }
        }
    }

    public void Init()
    {
        if (IsInitialized)
        {
            return;
        }

        IsInitialized = true;
        State = AdState.Initialized;

        _isActive = false;
        _isFirstLoaded = false;

        G.EventSystem.RegisterListener<OnShowAd>(OnShowAd);
    }

    /// <summary>
    /// When a native ad reports no fill, the banner falls back to showing unless a view state was
    /// already chosen. A filled native ad hides the banner.
    /// </summary>
    void OnShowAd(OnShowAd e)
    {
        if (e.Type == AdsType.Native)
        {
            if (!e.IsFilled)
            {
                SetViewStateInternal(true);
            }
            else
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// Builds a new BannerView sized by CalculateBannerWidth and CalculateBannerHeight and requests
    /// an ad. The result arrives through OnAdLoaded or OnAdFailedToLoad, which end the Loading
    /// state that ProcessShow waits on.
    /// </summary>
    private void Load()
    {

        // A second call while a request is pending would replace _bannerAdObject with another
        // view, so it is skipped.
        if (State == AdState.Loading)
        {
            Debug.Log("Skip loading, BannerAd is already loading");
            return;
        }

        State = AdState.Loading;

        string bannerId = G.AdsSettings.AndroidAdmobBannerAdId;
        var adSize = new AdSize(CalculateBannerWidth(), CalculateBannerHeight());
        _bannerAdObject = new BannerView(bannerId, adSize, DefaultAdPosition);
        Debug.Log(bannerId + "애드몹 배너 로드");

        _bannerAdObject.OnAdLoaded += OnAdLoaded;
        _bannerAdObject.OnAdFailedToLoad += OnAdFailedToLoad;
        _bannerAdObject.OnAdOpening += OnAdOpening;
        _bannerAdObject.OnAdClosed += OnAdClosed;
        _bannerAdObject.OnAdLeavingApplication += OnAdLeavingApplication;

        AdRequest request = new AdRequest.Builder().Build();
        
        _bannerAdObject.LoadAd(request);

        if (BuildSettings.Build == BuildType.Test)
        {
              Debug.Log("ASNDLK2nklsad: Load");
        }
    }

    int CalculateBannerWidth()
    {
        if (BuildSettings.Build == BuildType.Test)
        {
            Debug.Log($"ASNDLK2nklsad: width: {Screen.width}");
            Debug.Log($"ASNDLK2nklsad: dpi: {Screen.dpi}");
        }
        // Converts pixels to density-independent units by dividing by dpi/160, rounded. For 1080
        // px at 480 dpi the divisor is 3, giving 360. Max(1, ...) keeps the divisor at 1 when
        // dpi/160 rounds to 0, as for an unknown dpi of 0.
        return Screen.width / Mathf.Max(1, Mathf.RoundToInt(Screen.dpi / 160));
    }

    int CalculateBannerHeight()
    {
        if (BuildSettings.Build == BuildType.Test)
        {
            Debug.Log($"ASNDLK2nklsad: dpi: {Screen.dpi}");
        }

        // Uses the same scaling as the width. For 1920 px at 480 dpi the height is 640, which
        // falls in the 401 to 720 band and returns 50.
        int height = Screen.height / Mathf.Max(1, Mathf.RoundToInt(Screen.dpi / 160));
        if (height <= 400)
        {
            // Mobile
            return 32;
        }
        else if (height <= 720)
        {
            // Large Mobile
            return 50;
        }
        else
        {
            // Tablet
            return 90;
        }
    }

    private void OnAdLoaded(object sender, System.EventArgs e)
    {
        // The SDK callbacks hand their work to G.App.ExecuteOnMainThread, so State changes happen
        // there rather than in the callback itself.
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("BannerAd OnAdLoaded");

            State = AdState.Loaded;

            // Only the first load shows the banner by default, and only if Start has already run.
            // Later loads are shown by ProcessShow itself.
            if (!_isFirstLoaded)
            {
                if (_isActive)
                {
                    SetViewStateInternal(true);
                }

                _isFirstLoaded = true;
            }

            if (BuildSettings.Build == BuildType.Test)
            {
                   Debug.Log("ASNDLK2nklsad: OnAdLoaded");
            }
        });
    }

    private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("BannerAd OnadFailedToLoad");

            State = AdState.FailedToLoad;
        });
    }

    private void OnAdOpening(object sender, System.EventArgs e)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            // Reports the banner as shown and filled through the shared event system, tagged with
            // the Place property.
            G.EventSystem.Trigger(new OnShowAd
            {
                Type = AdsType.Banner,
                Place = Place,
                IsFilled = true,
            });

            Debug.Log("BannerAd OnAdOpening");
        });
    }

    private void OnAdClosed(object sender, System.EventArgs e)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("BannerAd OnAdClosed");

            // Returns to Initialized, so the next ProcessShow loads a new banner.
            State = AdState.Initialized;
        });
    }

    private void OnAdLeavingApplication(object sender, System.EventArgs e)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            G.EventSystem.Trigger(new OnClickAd
            {
                Type = AdsType.Banner,
                Place = Place,
            });

            Debug.Log("BannerAd OnAdLeavingApplication");
        });
    }

    private void Show()
    {
        // While the native ad cache holds any ad, the banner stays off.
        if (G.Ads.FbNativeAd.LoadedAdCount > 0)
        {
            return;
        }

        G.Ads.StartCoroutine(ProcessShow());
    }

    private IEnumerator ProcessShow()
    {
        if (BuildSettings.Build == BuildType.Test)
        {
               Debug.Log("ASNDLK2nklsad: StartShow()");
        }
        // Blocks a second ProcessShow from running at the same time; Hide clears the flag.
        if (_isShowing)
        {
            yield break;
        }
        _isShowing = true;

        // A banner already on screen is destroyed so that a fresh one is loaded below.
        if (State == AdState.Showing)
        {
            _bannerAdObject.Destroy();
        }

        if (State == AdState.Initialized ||
            State == AdState.Showing ||
            State == AdState.Hide)
        {
            Load();

            // Yields one frame at a time until a load handler or Hide changes State.
            while (State == AdState.Loading)
            {
                yield return null;
            }

            if (State == AdState.FailedToLoad)
            {
                yield break;
            }
        }
        else if (State == AdState.Loading)
        {
            while (State == AdState.Loading)
            {
                yield return null;
            }
        }

        if (BuildSettings.Build == BuildType.Test)
        {
              Debug.Log("ASNDLK2nklsad: Show()");
        }

        // Hide may have run during loading and cleared _isShowing; in that case the new banner is
        // destroyed instead of shown.
        if (_isShowing)
        {
            _bannerAdObject.Show();
            State = AdState.Showing;
        }
        else
        {
            _bannerAdObject.Destroy();
            State = AdState.Hide;
        }
    }

    private bool _isShowing;

    private void Hide()
    {
        // There is nothing to hide unless a show is active or pending.
        if (!_isShowing)
        {
            return;
        }

        if (BuildSettings.Build == BuildType.Test)
        {
              Debug.Log("ASNDLK2nklsad: Hide()");
        }

        if (_bannerAdObject != null)
        {
            // Destroying the view rather than hiding it means the next show starts again from
            // Load, since Hide is one of the states ProcessShow reloads from.
            _bannerAdObject.Destroy();
            State = AdState.Hide;

            _isShowing = false;
        }
    }
}
