/*
 * Builds the game's global services once, the first time G is touched. The static constructor
 * calls Init, which points Json.NET's default settings at JsonHelper's shared converters and
 * creates the event system. It then deserializes three JSON settings files from Resources, creates
 * one persistent GameObject per manager component, and starts the ads and payment managers. The
 * rest of the program reaches these shared instances through G's read-only properties. Test builds
 * on a device also get an on-screen log canvas and a networked log server, both loaded through the
 * resource manager.
 */
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

public static class G
{
    private static JsonSerializer _jsonSerializer;

    public static bool IsInitialized { get; private set; }

    private static EventSystem _eventSystem;

    private static ApplicationObject _applicationObject;
    private static ResourceManager _resourceManager;
    private static PaymentManager _paymentManager;
    private static PlatformManager _platformManager;
    private static AdsManager _adsManager;
    private static TapjoyManager _tapjoyManager;
    private static AndroidNativeObject _androidNativeObject;

    private static BuildSettings _buildSettings;
    private static AdsSettings _adsSettings;
    private static GameSettings _gameSettings;

    /// <summary>
    /// Runs before the first access to any member of G, so callers never have to call Init
    /// themselves.
    /// </summary>
    static G()
    {
        Init();
    }

    public static void Init()
    {
        if (IsInitialized)
        {
            return;
        }
        // The flag is set before any work so that a call to Init made while setup is still running
        // returns at once rather than building a second set of objects.
        IsInitialized = true;
        
        if (!Application.isEditor)
        {
            Application.targetFrameRate = 50;//默认手机刷新率为60fps
        }
        
        // Installed before LoadSettings so that the JsonConvert.DeserializeObject calls there pick
        // up the Vector2, Vector3, Color and Rect converters and the type-name rules.
        JsonConvert.DefaultSettings = delegate
        {
            // 返回JSON解析元素的默认配置
            return JsonHelper.JsonSerializerSettings;
        };
        
        _jsonSerializer = JsonSerializer.Create(JsonHelper.JsonSerializerSettings);

        _eventSystem = new EventSystem();
        // 加载配置数据
        LoadSettings();
        
        //生成游戏管理器GameObject
        var goApplication = new GameObject("_ApplicationObject");
        // Settings are already loaded at this point, so the managers created from here on and the
        // test-build check below can read BuildSettings, AdsSettings and GameSettings.
        _applicationObject = goApplication.AddComponent<ApplicationObject>();
        // DontDestroyOnLoad keeps each manager object alive across scene loads, so the references
        // cached in these fields stay valid for the session.
        Object.DontDestroyOnLoad(goApplication);
        
        //资源管理器
        var goResourceManger = new GameObject("_ResourceManger");
        _resourceManager = goResourceManger.AddComponent<ResourceManager>();
        Object.DontDestroyOnLoad(goResourceManger);
        
        //支付管理器
        var goPaymentManager = new GameObject("_PaymentManager");
        _paymentManager = goPaymentManager.AddComponent<PaymentManager>();
        Object.DontDestroyOnLoad(goPaymentManager);
        
        //平台管理器
        var goPlatformManager = new GameObject("_PlatformManager");
        _platformManager = goPlatformManager.AddComponent<PlatformManager>();
        Object.DontDestroyOnLoad(goPlatformManager);
        
        //广告管理器
        var goAdManager = new GameObject("_AdManager");
        _adsManager = goAdManager.AddComponent<AdsManager>();
        Object.DontDestroyOnLoad(goAdManager);
        
        //Tapjoy
        var goTapjoyManager = new GameObject("_TapjoyManager");
        _tapjoyManager = goTapjoyManager.AddComponent<TapjoyManager>();
        Object.DontDestroyOnLoad(goTapjoyManager);
        
        //通知管理器
        var goAndroidNativeObject = new GameObject("_AndroidNativeObject");
        _androidNativeObject = goAndroidNativeObject.AddComponent<AndroidNativeObject>();
        Object.DontDestroyOnLoad(goAndroidNativeObject);

        // Ads and Pay are G's own properties, so the managers are started only after every manager
        // object above exists.
        Ads.Init();
        Pay.Init();
        
        //日志测试模块
        if (!Application.isEditor && BuildSettings.Build == BuildType.Test)
        {
            //悬浮日志模块
            AttachLogCanvas();
            //联网日志模块
            AttachCudlrServer();
        }
    }

    public static JsonSerializer JsonSerializer => _jsonSerializer;

    public static EventSystem EventSystem => _eventSystem;

    public static ApplicationObject App
    {
        get { return _applicationObject; }
    }

    public static ResourceManager ResourceManager
    {
        get { return _resourceManager; }
    }

    public static PaymentManager Pay
    {
        get { return _paymentManager; }
    }

    public static PlatformManager Platform
    {
        get { return _platformManager; }
    }

    public static AdsManager Ads
    {
        get { return _adsManager; }
    }
    
    public static TapjoyManager TapjoyManager
    {
        get { return _tapjoyManager; }
    }

    public static AndroidNativeObject AndroidNativeObject
    {
        get { return _androidNativeObject; }
    }

    public static BuildSettings BuildSettings => _buildSettings;

    public static AdsSettings AdsSettings => _adsSettings;

    public static GameSettings GameSettings => _gameSettings;

    /// <summary>
    /// 加载配置数据
    /// </summary>
    public static void LoadSettings()
    {
        LoadSetting(ref _buildSettings, "ClientSettings/BuildSettings.json");
        LoadSetting(ref _adsSettings, "ClientSettings/AdsSettings.json");
        LoadSetting(ref _gameSettings, "ClientSettings/GameSettings.json");

        // Runs only after all three files are deserialized, and runs again whenever LoadSettings
        // is called again.
        GameSettings.Init();
    }

    private static void LoadSetting<T>(ref T setting, string path)
    {
        // Resources.Load returns null when no asset exists at the path, so a missing settings file
        // throws here and stops the rest of initialisation.
        var text = Resources.Load<TextAsset>(path).text;
        setting = JsonConvert.DeserializeObject<T>(text);
    }

    /// <summary>
    /// 悬浮日志模块 (测试专用)
    /// </summary>
    private static void AttachLogCanvas()
    {
        // Depends on _resourceManager, which is why both test attachments run at the end of Init.
        var prefabLog = ResourceManager.LoadPrefab("Prefabs/LogCanvas");
        var goLogCanvas = Object.Instantiate(prefabLog);
        goLogCanvas.name = "_LogCanvas";
        Object.DontDestroyOnLoad(goLogCanvas);
    }

    /// <summary>
    /// 联网日志模块 (测试专用)
    /// </summary>
    private static void AttachCudlrServer()
    {
        var prefabCudlr = ResourceManager.LoadPrefab("Prefabs/CUDLR_Server");
        var goCudlrServer = Object.Instantiate(prefabCudlr);
        goCudlrServer.name = "_CudlrServer";
        Object.DontDestroyOnLoad(goCudlrServer);
    }

    /// <summary>
    /// 显示系统通知对话框
    /// </summary>
    /// <param name="title">标题</param>
    /// <param name="message">内容</param>
    public static void ShowNativeDialog(string title, string message)
    {
        // Inside the editor the native popup is replaced by an editor notification carrying the
        // same title and message.
        if (Application.isEditor)
        {
            SA_EditorNotifications.ShowNotification(title, message);
        }
        else
        {
            //Native Android(iOS)Dialog
            MNPopup pop = new MNPopup(title, message);
            pop.Show();
        }
    }
}
