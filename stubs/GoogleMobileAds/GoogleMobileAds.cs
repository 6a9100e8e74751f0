// Stand-in for the Google Mobile Ads (AdMob) Unity plugin, namespace GoogleMobileAds.Api: banner, interstitial and
// rewarded video. An ad loads on a later frame (or fails with "No fill" while StandIns.SdkSettings.NoFill is set),
// opens, rewards and closes, raising its events as the plugin does.
using System;
using StandIns;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top
    }

    public class AdSize
    {
        /// <summary>
        /// Width and height are ignored here, whereas the plugin's AdSize keeps them as the
        /// banner's size.
        /// </summary>
        public AdSize(int width, int height)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    /// <summary>
    /// Unlike the plugin's Reward, this one carries no Type or Amount.
    /// </summary>
    public class Reward : EventArgs
    {
    }

    /// <summary>What the ad types share: loading and the load events.</summary>
    public abstract class AdBase
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected string AdUnitId;
        protected bool IsLoaded;

        protected void RequestAd(string adUnitId)
        {
            AdUnitId = adUnitId;
            IsLoaded = false;
            SdkRunner.Post(() =>
            {
                if (SdkSettings.NoFill)
                {
                    Debug.Log("[AdMob] " + GetType().Name + " " + AdUnitId + ": no fill");
                    if (OnAdFailedToLoad != null)
                        OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                    return;
                }
                IsLoaded = true;
                Debug.Log("[AdMob] " + GetType().Name + " " + AdUnitId + ": loaded");
                if (OnAdLoaded != null)
                    OnAdLoaded(this, EventArgs.Empty);
            });
        }

        protected void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected void RaiseOpening() { Raise(OnAdOpening); }
        protected void RaiseClosed() { Raise(OnAdClosed); }
    }

    public class BannerView : AdBase
    {
        /// <summary>
        /// Size and position are ignored, so the banner has no placement.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId;
        }

        /// <summary>
        /// The request is ignored, so any AdRequest loads the same way.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            RequestAd(AdUnitId);
        }

        /// <summary>
        /// This only logs, whereas the plugin's Show makes the banner view visible on screen.
        /// </summary>
        public void Show()
        {
            Debug.Log("[AdMob] banner " + AdUnitId + " shown");
        }

        /// <summary>
        /// This only clears the loaded flag and logs, and releases no view.
        /// </summary>
        public void Destroy()
        {
            IsLoaded = false;
            Debug.Log("[AdMob] banner " + AdUnitId + " destroyed");
        }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId)
        {
            AdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            RequestAd(AdUnitId);
        }

        /// <summary>Opens the loaded ad full screen on the next frame; the viewer closes it a frame later.</summary>
        public void Show()
        {
            if (!IsLoaded)
                return;
            IsLoaded = false;
            SdkRunner.Post(() =>
            {
                Debug.Log("[AdMob] interstitial " + AdUnitId + " opened");
                RaiseOpening();
                SdkRunner.Post(() =>
                {
                    Debug.Log("[AdMob] interstitial " + AdUnitId + " closed");
                    RaiseClosed();
                });
            });
        }
    }

    public class RewardBasedVideoAd : AdBase
    {
        private static RewardBasedVideoAd _instance;

        static RewardBasedVideoAd()
        {
            SdkRunner.DeviceReset += () => _instance = null;
        }

        public static RewardBasedVideoAd Instance
        {
            get { return _instance ?? (_instance = new RewardBasedVideoAd()); }
        }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            RequestAd(adUnitId);
        }

        /// <summary>Opens and starts the loaded video on the next frame; it is watched to the end (reward) and closed.</summary>
        public void Show()
        {
            if (!IsLoaded)
                return;
            IsLoaded = false;
            SdkRunner.Post(() =>
            {
                Debug.Log("[AdMob] reward video " + AdUnitId + " opened");
                RaiseOpening();
                Raise(OnAdStarted);
                SdkRunner.Post(() =>
                {
                    Debug.Log("[AdMob] reward video " + AdUnitId + " rewarded");
                    if (OnAdRewarded != null)
                        OnAdRewarded(this, new Reward());
                    SdkRunner.Post(() =>
                    {
                        Debug.Log("[AdMob] reward video " + AdUnitId + " closed");
                        RaiseClosed();
                    });
                });
            });
        }
    }
}
