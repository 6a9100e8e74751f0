/*
 * Wraps a Google Mobile Ads interstitial that is preloaded at Init and reloaded after each close.
 * ProcessShow refuses overlapping shows and waits through ProcessLoad until the load finishes. It
 * then shows the ad and waits until OnAdClosed moves State off Showing. The SDK handlers update
 * State on the main thread and raise OnShowAd and OnClickAd events tagged with Place. A show that
 * cannot run raises OnShowAd with IsFilled set to false.
 */
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public class CustomInterstitialAd
{
    public enum AdState
    {
        None,
        Initialized,
        Loading,
        FailedToLoad,
        Loaded,
        Showing,
        Shown
    }

    private InterstitialAd _interstitialAdObject;
    /// <summary>
    /// Set for the whole of one ProcessShow run, so a second call during that run is refused.
    /// </summary>
    private bool _isShowing;

    public AdState State { get; private set; }
    /// <summary>
    /// True once a load has finished either way, so callers must check State to tell success from
    /// failure.
    /// </summary>
    public bool IsReady { get { return State == AdState.Loaded || State == AdState.FailedToLoad; } }

    public bool IsInitialized { get; private set; }
    /// <summary>
    /// Set by ProcessShow and read by the handlers to tag their events.
    /// </summary>
    public string Place { get; private set; }

    public void Init()
    {
        if (IsInitialized)
        {
            return;
        }

        IsInitialized = true;

        // Initialized is set before Load, so the Loading set by Load stays and a later Load does
        // not start a second request while this one is pending.
        State = AdState.Initialized;

        Load();
    }

    private void OnAdOpening(object sender, System.EventArgs eventArgs)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            G.EventSystem.Trigger(new OnShowAd
            {
                Type = AdsType.Interstitial,
                Place = Place,
                IsFilled = true,
            });

            Debug.Log("InterstitialAd OnAdOpening");
        });
    }

    private void OnAdLoaded(object sender, System.EventArgs eventArgs)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("InterstitialAd OnAdLoaded");

            State = AdState.Loaded;
        });
    }

    private void OnAdLeavingApplication(object sender, System.EventArgs eventArgs)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("InterstitialAd OnAdLeavingApplication");

            G.EventSystem.Trigger(new OnClickAd
            {
                Type = AdsType.Interstitial,
                Place = Place,
            });
        });
    }

    private void OnadFailedToLoad(object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("InterstitialAd OnadFailedToLoad");

            State = AdState.FailedToLoad;
        });
    }

    private void OnAdClosed(object sender, System.EventArgs eventArgs)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("InterstitialAd OnAdClosed");

            State = AdState.Shown;

            // Closing sets Shown, which ends the wait in ProcessShow, and Load then starts
            // preloading the next ad.
            Load();
        });
    }

    public void Load()
    {
        // Loaded, Loading and Showing already have a usable or pending ad. From None, Initialized,
        // FailedToLoad or Shown a new InterstitialAd is created, so a failed load is retried on
        // the next call.
        if (State == AdState.Loaded ||
            State == AdState.Loading ||
            State == AdState.Showing)
        {
            return;
        }

        State = AdState.Loading;

        string interstitialId = G.AdsSettings.AndroidAdmobInterstitialsAdId;
        // Each load builds a new InterstitialAd and subscribes its handlers.
        _interstitialAdObject = new InterstitialAd(interstitialId);

        _interstitialAdObject.OnAdOpening += OnAdOpening;
        _interstitialAdObject.OnAdClosed += OnAdClosed;
        _interstitialAdObject.OnAdFailedToLoad += OnadFailedToLoad;
        _interstitialAdObject.OnAdLeavingApplication += OnAdLeavingApplication;
        _interstitialAdObject.OnAdLoaded += OnAdLoaded;

        AdRequest request = new AdRequest.Builder().Build();
        _interstitialAdObject.LoadAd(request);
    }

    public IEnumerator ProcessLoad(System.Action completeAction = null)
    {
        Load();
        // Waits one frame at a time; completeAction runs after a failure as well as after a
        // success.
        while (!IsReady)
        {
            yield return null;
        }

        if (completeAction != null)
        {
            completeAction();
        }
    }

    public void Show(string place = "")
    {
        G.Ads.StartCoroutine(ProcessShow(place));
    }

    public IEnumerator ProcessShow(string place = "")
    {
        // A second request during a show is reported as unfilled rather than queued.
        if (_isShowing)
        {
            G.EventSystem.Trigger(new OnShowAd
            {
                Type = AdsType.Interstitial,
                Place = place,
                IsFilled = false,
            });

            yield break;
        }
        _isShowing = true;

        // Loads if needed; an ad that is already Loaded returns at once.
        yield return G.Ads.StartCoroutine(ProcessLoad(null));

        if (State == AdState.FailedToLoad)
        {
            _isShowing = false;

            G.EventSystem.Trigger(new OnShowAd
            {
                Type = AdsType.Interstitial,
                Place = place,
                IsFilled = false,
            });

            yield break;
        }

        // State becomes Showing before the SDK Show call, so the wait below holds until OnAdClosed
        // changes it.
        State = AdState.Showing;
        Place = place;
        _interstitialAdObject.Show();

        while (State == AdState.Showing)
        {
            yield return null;
        }

        _isShowing = false;
    }
}
