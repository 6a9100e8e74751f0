/*
 * Serializable build configuration. It holds localized app names, company and product names,
 * bundle ids, Android keystore signing values, app version and build numbers, per-store APK
 * versions and patch URLs, test and live server URLs, the port and a chunk setting. Build is not
 * stored; it is worked out from Unity's debug-build flag.
 */
using System;
using Newtonsoft.Json;
/// <summary>
/// BuildSettings Data 
/// </summary>
[Serializable]
public class BuildSettings
{
    public LocalizeAppName DefaultLocalizedAppName;
    public LocalizeAppName[] LocalizedAppNames;

    public string CompanyName;
    public string ProductName;
    public string AndroidBundleId;
    public string IosBundleId;

    //Signing : Android
    public string KeyStoreName;
    public string KeyStorePass;
    public string KeyAliasName;
    public string KeyAliasPass;

    //ApplicationPersion
    public string AndroidAppVersion;
    public int AndroidBundleVersionCode;
    public string IosAppVersion;
    public string IosBuildNumber;
    public string AppleId;
    public string FacebookAppId;

    public int ApkVersion_GOOGLE;
    public int ApkVersion_APPLE;

    public string PatchUrl_GOOGLE;
    public string PatchUrl_APPLE;

    public string ServerUrl_TEST;
    public string ServerUrl_LIVE;
    public int ServerPort;

    public int ServerChunk;

    /// <summary>
    /// Build is computed on every read (DEBUG when Debug.isDebugBuild is true, else RELEASE), and
    /// JsonIgnore keeps it out of the JSON.
    /// </summary>
    [JsonIgnore]
    public static BuildType Build
    {
        get
        {
            return UnityEngine.Debug.isDebugBuild ? BuildType.DEBUG : BuildType.RELEASE;
        }
    }
}
