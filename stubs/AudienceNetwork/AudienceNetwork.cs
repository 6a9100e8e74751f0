// Stand-in for the Facebook Audience Network Unity SDK (the project's NGUI-bound copy), namespace AudienceNetwork:
// a native ad that loads on a later frame (or fails with "No fill" while StandIns.SdkSettings.NoFill is set), logs its
// impression once registered and loaded, and reports a click when one of its registered NGUI buttons is clicked.
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBNativeAdBridgeCallback();

    public delegate void FBNativeAdBridgeErrorCallback(string error);

    public static class AdSettings
    {
        // Every device gets the same ads here, test device or not.
        public static void AddTestDevice(string deviceIdHash)
        {
        }
    }

    public class NativeAd
    {
        private static int _adCount;
        // A button registered again belongs to the ad registered last, as the SDK unregisters the previous one.
        private static readonly Dictionary<UIButton, NativeAd> ButtonOwners = new Dictionary<UIButton, NativeAd>();

        private readonly string _placementId;
        private bool _isLoaded;
        private bool _isDisposed;
        private GameObject _registeredGameObject;

        public FBNativeAdBridgeCallback NativeAdDidLoad { internal get; set; }
        public FBNativeAdBridgeErrorCallback NativeAdDidFailWithError { internal get; set; }
        public FBNativeAdBridgeCallback NativeAdWillLogImpression { internal get; set; }
        public FBNativeAdBridgeCallback NativeAdDidClick { internal get; set; }

        public string Title { get; private set; }
        public string Subtitle { get; private set; }
        public string SocialContext { get; private set; }
        public string CallToAction { get; private set; }
        public string IconImageURL { get; private set; }
        public string CoverImageURL { get; private set; }
        public string AdChoicesImageURL { get; private set; }
        public string AdChoicesLinkURL { get; private set; }

        public NativeAd(string placementId)
        {
            _placementId = placementId;
        }

        public void LoadAd()
        {
            // This stub never contacts a network: it answers on a later frame with fixed texts and
            // a local blank picture. The SDK instead fills these fields from the ad it is served.
            SdkRunner.Post(() =>
            {
                if (_isDisposed)
                    return;
                if (SdkSettings.NoFill)
                {
                    Debug.Log("[AudienceNetwork] native ad " + _placementId + ": no fill");
                    if (NativeAdDidFailWithError != null)
                        NativeAdDidFailWithError("No fill");
                    return;
                }
                _adCount++;
                Title = "Native ad " + _adCount;
                Subtitle = "Sponsored";
                SocialContext = "Played by your friends";
                CallToAction = "Install Now";
                IconImageURL = SdkSettings.PictureUrl();
                CoverImageURL = SdkSettings.PictureUrl();
                AdChoicesImageURL = SdkSettings.PictureUrl();
                AdChoicesLinkURL = "https://m.facebook.com/ads/ad_choices";
                _isLoaded = true;
                Debug.Log("[AudienceNetwork] native ad " + _placementId + ": loaded \"" + Title + "\"");
                if (NativeAdDidLoad != null)
                    NativeAdDidLoad();
                LogImpression();
            });
        }

        public void RegisterGameObjectForImpression(GameObject gameObject, UIButton[] clickableButtons, UIWidget backgroundWidget, Camera camera)
        {
            _registeredGameObject = gameObject;
            if (clickableButtons != null)
            {
                foreach (var button in clickableButtons)
                {
                    if (button == null)
                        continue;
                    if (!ButtonOwners.ContainsKey(button))
                    {
                        var clicked = button;
                        button.onClick.Add(new EventDelegate(() => ButtonOwners[clicked].OnButtonClick()));
                    }
                    ButtonOwners[button] = this;
                }
            }
            LogImpression();
        }

        public void Dispose()
        {
            _isDisposed = true;
            _isLoaded = false;
        }

        private void LogImpression()
        {
            if (_isLoaded && !_isDisposed && _registeredGameObject != null && NativeAdWillLogImpression != null)
                NativeAdWillLogImpression();
        }

        private void OnButtonClick()
        {
            if (!_isLoaded || _isDisposed)
                return;
            Debug.Log("[AudienceNetwork] native ad " + _placementId + " clicked");
            if (NativeAdDidClick != null)
                NativeAdDidClick();
        }
    }
}
