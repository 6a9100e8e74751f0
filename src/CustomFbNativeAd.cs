/*
 * Keeps a small cache of Audience Network native ads, each stored as an Info with its text and
 * downloaded textures, and hands them to a caller's action. Load is a coroutine that fills the
 * cache with new ads through LoadInternal until FacebookNativeAdCacheCount is reached. After that
 * it rotates the cached ads, reusing the oldest unless it has outlived
 * FacebookNativeAdMaximumRefreshInterval. LoadInternal waits on the SDK callbacks, then downloads
 * the icon, cover and AdChoices textures and caches the ad only when all three exist. Dispose and
 * DisposeAll release the SDK ads and destroy their textures, and the banner reads LoadedAdCount to
 * stay hidden while ads are cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AudienceNetwork;
using UnityEngine;

public class CustomFbNativeAd
{
    /// <summary>
    /// Holds one loaded native ad with its display data; Dispose nulls its SDK ad and its textures.
    /// </summary>
    public class Info
    {
        public AudienceNetwork.NativeAd NativeAd;

        public string Title;
        public string Subtitle;
        public string SocialContext;
        public string ButtonLabel;

        /// <summary>
        /// Time.realtimeSinceStartup, taken right after the load request; Load uses it to expire
        /// cached ads.
        /// </summary>
        public float LoadTime;

        public Texture2D IconTexture;
        public Texture2D CoverTexture;
        public Texture2D AdChoicesTexture;

        public string AdChoicesLink;
    }

    public int LoadedAdCount
    { get { return _loadedAdList.Count; } }

    /// <summary>
    /// True while a Load runs, unless Load was started with skipLoading. Each exit path of Load
    /// sets it back to false.
    /// </summary>
    public bool IsLoading;

    /// <summary>
    /// Cached ads in age order, oldest first. Load takes from the front and appends at the back.
    /// </summary>
    private readonly List<Info> _loadedAdList = new List<Info>();

    public void Init()
    {
        // Registers a test device only in test builds.
        if (BuildSettings.Build == BuildType.Test)
        {
            AdSettings.AddTestDevice("YOUR_TEST_DEVICE_HASH");
        }
    }

    public IEnumerator Load(GameObject gameObject, UIWidget backgroundWidget, UIButton[] buttons, Action<bool, Info> loadedAction, bool skipLoading, string place = "")
    {
        if (!skipLoading)
        {
            IsLoading = true;
        }

        // In the editor no ad is requested, and the caller gets a failure after half a second.
        if (Application.isEditor)
        {
            yield return new WaitForSeconds(0.5f);
            if (loadedAction != null)
                loadedAction(false, null);
            IsLoading = false;
            yield break;
        }

        // A cache count of zero or less disables native ads, and the action is not called in that
        // case.
        if (G.AdsSettings.FacebookNativeAdCacheCount <= 0)
        {
            IsLoading = false;
            yield break;
        }

        // Below the cache limit, a new ad is loaded and LoadInternal appends it.
        if (_loadedAdList.Count < G.AdsSettings.FacebookNativeAdCacheCount)
        {
            yield return G.Ads.StartCoroutine(LoadInternal(gameObject, backgroundWidget, buttons, loadedAction, place));
            IsLoading = false;
        }
        else
        {
            // At the limit the oldest ad is taken out. With a limit of 2 and a cache of [A, B], A
            // is reused and put back, leaving [B, A], so the cached ads are handed out in turn.
            Info adInfo = _loadedAdList[0];
            _loadedAdList.RemoveAt(0);

            if (adInfo.LoadTime + G.AdsSettings.FacebookNativeAdMaximumRefreshInterval < Time.realtimeSinceStartup) // 캐싱된 광고가 만료된 경우
            {
                // An expired ad is disposed and replaced by a new load, which appends only on
                // success. If that load fails, the cache shrinks by one.
                Dispose(adInfo);
                yield return G.Ads.StartCoroutine(LoadInternal(gameObject, backgroundWidget, buttons, loadedAction, place));
                IsLoading = false;
            }
            else // 기존에 로드된 광고가 존재하는 경우
            {
                // Registers the cached ad for impressions on the caller's new game object and
                // buttons before handing it out.
                adInfo.NativeAd.RegisterGameObjectForImpression(gameObject, buttons, backgroundWidget, UICamera.mainCamera);

                if (loadedAction != null)
                    loadedAction(true, adInfo);
                _loadedAdList.Add(adInfo);
                IsLoading = false;
            }
        }
    }

    private IEnumerator LoadInternal(GameObject gameObject, UIWidget backgroundWidget, UIButton[] buttons, Action<bool, Info> loadedAction, string place = "")
    {
        // Has three states: null while pending, true on load and false on error. The loop below
        // waits on it.
        bool? isLoaded = null;
        string facebookNativeAdPlacementId = G.AdsSettings.AndroidFacebookNativeAdPlacementId;

        var fbNativeAd = new AudienceNetwork.NativeAd(facebookNativeAdPlacementId);
        fbNativeAd.RegisterGameObjectForImpression(gameObject, buttons, backgroundWidget, UICamera.mainCamera);

        fbNativeAd.NativeAdDidLoad = delegate()
        {
            if (BuildSettings.Build == BuildType.Test)
            {
                Debug.Log("Native ad loaded.");
            }

            isLoaded = true;
        };

        fbNativeAd.NativeAdDidFailWithError = delegate(string error)
        {
            if (BuildSettings.Build == BuildType.Test)
            {
                Debug.Log("Native ad failed to load with error: " + error);
            }

            isLoaded = false;
        };

        fbNativeAd.NativeAdWillLogImpression = delegate()
        {
            if (BuildSettings.Build == BuildType.Test)
            {
                Debug.Log("Native ad logged impression.");
            }
        };

        fbNativeAd.NativeAdDidClick = delegate()
        {
            if (BuildSettings.Build == BuildType.Test)
            {
                Debug.Log("Native ad clicked.");
            }

            // Clicks are reported through the shared event system with the place passed to Load.
            G.EventSystem.Trigger(new OnClickAd
            {
                Type = AdsType.Native,
                Place = place,
            });
        };

        fbNativeAd.LoadAd();

        var loadTime = Time.realtimeSinceStartup;

        if (BuildSettings.Build == BuildType.Test)
        {
            Debug.Log("Native ad start load");
        }

        // Gives up when the load fails or after 10 seconds of game time, and disposes the request.
        // Time.time is scaled, so a paused time scale never times out.
        var timeout = Time.time + 10f;

        // Polls every frame until a callback sets isLoaded.
        while (isLoaded != true)
        {
            if (timeout <= Time.time || isLoaded == false)
            {
                if (loadedAction != null)
                    loadedAction(false, null);

                fbNativeAd.Dispose();
                yield break;
            }

            yield return null;
        }

        if (BuildSettings.Build == BuildType.Test)
        {
            Debug.Log(string.Format("Native ad loaded: {0}", isLoaded));
        }

        // The three textures are downloaded one after another, and each request's Texture2D is
        // read after its coroutine finishes.
        Texture2DRequest iconTextureRequest = new Texture2DRequest(fbNativeAd.IconImageURL);
        yield return G.Ads.StartCoroutine(G.ResourceManager.ProcessLoadTextureFromUrl(iconTextureRequest));

        Texture2DRequest coverTextureRequest = new Texture2DRequest(fbNativeAd.CoverImageURL);
        yield return G.Ads.StartCoroutine(G.ResourceManager.ProcessLoadTextureFromUrl(coverTextureRequest));

        Texture2DRequest adChoicesTextureRequest = new Texture2DRequest(fbNativeAd.AdChoicesImageURL);
        yield return G.Ads.StartCoroutine(G.ResourceManager.ProcessLoadTextureFromUrl(adChoicesTextureRequest));

        var info = new Info
        {
            NativeAd = fbNativeAd,

            Title = fbNativeAd.Title,
            Subtitle = fbNativeAd.Subtitle,
            SocialContext = fbNativeAd.SocialContext,
            ButtonLabel = fbNativeAd.CallToAction,

            IconTexture = iconTextureRequest.Texture2D,
            CoverTexture = coverTextureRequest.Texture2D,
            AdChoicesTexture = adChoicesTextureRequest.Texture2D,

            AdChoicesLink = fbNativeAd.AdChoicesLinkURL,

            LoadTime = loadTime,
        };

        // An ad missing any texture counts as a failure and is fully disposed, including the
        // textures that did download.
        if (iconTextureRequest.Texture2D == null ||
            coverTextureRequest.Texture2D == null ||
            adChoicesTextureRequest.Texture2D == null)
        {
            if (loadedAction != null)
                loadedAction(false, null);

            Dispose(info);
            yield break;
        }

        // Only ads with all three textures enter the cache.
        _loadedAdList.Add(info);

        // Only a loaded ad gets this far, so isLoaded is true here.
        if (loadedAction != null)
            loadedAction(isLoaded.Value, info);
    }

    public void DisposeAll()
    {
        // Skips null entries and ads already disposed, whose NativeAd is null.
        foreach (var item in _loadedAdList)
        {
            if (item == null || item.NativeAd == null)
            {
                continue;
            }

            Dispose(item);
        }

        _loadedAdList.Clear();
    }

    /// <summary>
    /// A null info is ignored, and each field is nulled after release, so a second call on the same
    /// Info does nothing.
    /// </summary>
    public void Dispose(Info info)
    {
        if (info == null)
        {
            return;
        }

        if (info.NativeAd != null)
        {
            info.NativeAd.Dispose();
            info.NativeAd = null;
        }

        if (info.IconTexture != null)
        {
            // DestroyImmediate frees each texture at once rather than at the end of the frame.
            UnityEngine.Object.DestroyImmediate(info.IconTexture);
            info.IconTexture = null;
        }

        if (info.CoverTexture != null)
        {
            UnityEngine.Object.DestroyImmediate(info.CoverTexture);
            info.CoverTexture = null;
        }

        if (info.AdChoicesTexture != null)
        {
            UnityEngine.Object.DestroyImmediate(info.AdChoicesTexture);
            info.AdChoicesTexture = null;
        }
    }
}
