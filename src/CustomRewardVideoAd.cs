/*
 * Wraps the shared Google Mobile Ads rewarded video instance. Init subscribes its handlers once
 * and starts a preload, and each close triggers the next load. ProcessShow waits for the load,
 * shows the video and waits while State is Showing, then reports the outcome through a one-shot
 * Action<bool>. OnAdRewarded passes true and OnAdClosed passes false, and whichever runs first
 * decides the result. Handlers update State on the main thread and raise OnShowAd, OnClickAd and
 * OnRewardAd events tagged with Place.
 */
using System;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public class CustomRewardVideoAd
{
    public enum AdState
    {
        None,
        Initialized,
        Loading,
        FailedToLoad,
        Loaded,
        Showing,
        Shown,
        Rewarded,
    }

    /// <summary>
    /// Holds the pending result callback for the current show; it is cleared after being invoked so
    /// it never fires twice.
    /// </summary>
    private Action<bool> _rewardedAction;
    private RewardBasedVideoAd _rewardVideoAdObject;
    private bool _isShowing;

    public AdState State { get; private set; }
    public bool IsReady { get { return State == AdState.Loaded || State == AdState.FailedToLoad; } }

    public bool IsInitialized { get; private set; }
    public string Place { get; private set; }

    public void Init()
    {
        if (IsInitialized)
        {
            return;
        }

        IsInitialized = true;

        // This is a single shared instance, so the handlers are subscribed only here, behind the
        // IsInitialized check.
        _rewardVideoAdObject = RewardBasedVideoAd.Instance;

        _rewardVideoAdObject.OnAdClosed += OnAdClosed;
        _rewardVideoAdObject.OnAdFailedToLoad += OnAdFailedToLoad;
        _rewardVideoAdObject.OnAdLeavingApplication += OnAdLeavingApplication;
        _rewardVideoAdObject.OnAdLoaded += OnAdLoaded;
        _rewardVideoAdObject.OnAdOpening += OnAdOpening;
        _rewardVideoAdObject.OnAdRewarded += OnAdRewarded;
        _rewardVideoAdObject.OnAdStarted += OnAdStarted;

        // Set before Load, so the Loading set by Load stays and a pending load blocks another Load
        // call.
        State = AdState.Initialized;

        Load();
    }

    /// <summary>
    /// Runs directly in the SDK callback without ExecuteOnMainThread, and only logs.
    /// </summary>
    private void OnAdStarted(object sender, System.EventArgs eventArgs)
    {
        Debug.Log("RewardVideoAd OnAdStarted");
    }

    private void OnAdRewarded(object sender, Reward reward)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("RewardVideoAd OnAdRewarded");

            // Rewarded ends the wait in ProcessShow, and OnAdClosed keeps it so the show counts as
            // rewarded.
            State = AdState.Rewarded;

            if (_rewardedAction != null)
            {
                _rewardedAction(true);
                _rewardedAction = null;
            }

            G.EventSystem.Trigger(new OnRewardAd
            {
                Type = AdsType.RewardVideo,
                Place = Place,
            });
        });
    }

    private void OnAdOpening(object sender, System.EventArgs eventArgs)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("RewardVideoAd OnAdOpening");
            G.EventSystem.Trigger(new OnShowAd
            {
                Type = AdsType.RewardVideo,
                Place = Place,
                IsFilled = true,
            });
        });
    }

    private void OnAdLoaded(object sender, System.EventArgs eventArgs)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("RewardVideoAd OnAdLoaded");

            State = AdState.Loaded;
        });
    }

    private void OnAdLeavingApplication(object sender, System.EventArgs eventArgs)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("RewardVideoAd OnAdLeavingApplication");

            G.EventSystem.Trigger(new OnClickAd
            {
                Type = AdsType.RewardVideo,
                Place = Place,
            });

            // Cleared after the click event, so events raised later for the same show, such as the
            // reward event, carry an empty Place.
            Place = string.Empty;
        });
    }

    private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("RewardVideoAd OnAdFailedToLoad: " + adFailedToLoadEventArgs.Message);

            State = AdState.FailedToLoad;
        });
    }

    private void OnAdClosed(object sender, System.EventArgs eventArgs)
    {
        G.App.ExecuteOnMainThread(() =>
        {
            Debug.Log("RewardVideoAd OnAdClosed");

            // A reward that arrived first is not overwritten.
            if (State != AdState.Rewarded)
            {
                State = AdState.Shown;
            }

            // The callback is still set only when no reward came first, so the caller gets false.
            if (_rewardedAction != null)
            {
                _rewardedAction(false);
                _rewardedAction = null;
            }

            // Rewarded and Shown both pass the Load guard, so the next video starts loading and
            // State moves to Loading.
            Load();
        });
    }

    public void Load()
    {
        if (State == AdState.Loaded ||
            State == AdState.Loading ||
            State == AdState.Showing)
        {
            return;
        }

        State = AdState.Loading;

        string rewardVideoId = G.AdsSettings.AndroidAdmobRewardAdId;
        AdRequest request = new AdRequest.Builder().Build();
        // The ad unit id is passed with each request to the shared instance.
        _rewardVideoAdObject.LoadAd(request, rewardVideoId);
    }

    public IEnumerator ProcessLoad()
    {
        Load();
        while (!IsReady)
        {
            yield return null;
        }
    }

    public IEnumerator ProcessShow(Action<bool> rewardedAction, string place = "")
    {
        if (Application.isEditor)
        {
            // There is no video in the editor, so the caller is told there was no reward.
            rewardedAction(false);
            yield break;
        }

        if (_isShowing)
        {
            // Another show is in progress, so this request reports no reward at once.
            rewardedAction(false);

            G.EventSystem.Trigger(new OnShowAd
            {
                Type = AdsType.RewardVideo,
                Place = place,
                IsFilled = false,
            });

            yield break;
        }

        _isShowing = true;

        yield return G.Ads.StartCoroutine(ProcessLoad());

        // ProcessLoad ends on Loaded or FailedToLoad, and only the failure case stops here.
        if (State == AdState.FailedToLoad)
        {
            _isShowing = false;

            rewardedAction(false);

            G.EventSystem.Trigger(new OnShowAd
            {
                Type = AdsType.RewardVideo,
                Place = place,
                IsFilled = false,
            });

            yield break;
        }

        // Stored before Show so the reward or close handler can report back to this caller.
        _rewardedAction = rewardedAction;
        Place = place;
        _rewardVideoAdObject.Show();

        State = AdState.Showing;

        // Ends when OnAdRewarded or OnAdClosed replaces Showing.
        while (State == AdState.Showing)
        {
            yield return null;
        }

        _isShowing = false;
    }
}
