using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using SA.Common.Pattern;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// 로그인 & 업적 & 리더보드
/// </summary>
public class PlatformManager : MonoBehaviour
{
    private bool _isLoginProcessing;
    public GoogleService Google { get; private set; }
    public GameCenterService GameCenter { get; private set; }
    public FacebookService Facebook { get; private set; }
    public GameSupportBase Game { get; private set; }
    public ServiceType GameType { get; private set; }
    public String StoreType { get; private set; }

    private Dictionary<ServiceType, IPlatformService> _serviceMap = new Dictionary<ServiceType, IPlatformService>();
    private Dictionary<ServiceType, IAuthBase> _authMap = new Dictionary<ServiceType, IAuthBase>();

    void Awake()
    {
        Facebook = AddPlatformService<FacebookService>();

#if DEV || UNITY_EDITOR
        Google = AddPlatformService<GoogleService>();
        Game = Google;
        GameType = ServiceType.Google;
        StoreType = "google";
#else
#if !UNITY_IPHONE
        Google = AddPlatformService<GoogleService>();
        Game = Google;
        GameType = ServiceType.Google;
        StoreType = "google";
#else
        GameCenter = AddPlatformService<GameCenterService>();
        Game = GameCenter;
        GameType = ServiceType.GameCenter;
        StoreType = "apple";
#endif
#endif

        Game.Load();
    }

    private T AddPlatformService<T>() where T : IPlatformService, new()
    {
        var platformService = new T();
        platformService.Init();

        _serviceMap.Add(platformService.GetServiceType(), platformService);
        if(platformService is IAuthBase)
            _authMap.Add(platformService.GetServiceType(), platformService as IAuthBase);

        return platformService;
    }

    public bool IsAuth(ServiceType serviceType)
    {
        return _authMap[serviceType].IsAuth();
    }

    public string GetId(ServiceType serviceType)
    {
        return _authMap[serviceType].GetId();
    }

    public IEnumerator ProcessAuth(ServiceType serviceType, AuthResult authResult)
    {
        while (_isLoginProcessing)
            yield return null;

        _isLoginProcessing = true;

        var auth = _authMap[serviceType];
        yield return StartCoroutine(auth.ProcessAuth(authResult));

        _isLoginProcessing = false;
    }

    public IEnumerator ProcessGetSocialInfo(ServiceType serviceType, SocialInfo socialInfo)
    {
        var auth = _authMap[serviceType];
        yield return StartCoroutine(auth.ProcessGetSocialInfo(socialInfo));
    }

    public void LogoutAuth(ServiceType serviceType)
    {
        var auth = _authMap[serviceType];
        auth.LogoutAuth();
    }

    public void CheckSubmit(ServiceType serviceType, Action<bool> resultAction)
    {
        if (resultAction != null)
            resultAction(IsAuth(serviceType));
    }

    public void CheckLogin(ServiceType serviceType, Action<bool> resultAction)
    {
        StartCoroutine(ProcessCheckLogin(serviceType, resultAction));
    }

    public IEnumerator ProcessCheckLogin(ServiceType serviceType, Action<bool> resultAction)
    {
        while (_isLoginProcessing)
            yield return null;

        if (G.Platform.IsAuth(serviceType))
        {
            if (resultAction != null)
                resultAction(true);
        }
        else
        {
            var authResult = new AuthResult();
            yield return StartCoroutine(ProcessAuth(serviceType, authResult));

            if (resultAction != null)
                resultAction(authResult.IsSuccess);
        }
    }
}

public class AchievementTemplate
{
    public string Key;
    public string GoogleId;
    public string GameCenterId;
    public int StepCount;
}

public class AchievementValue
{
    public string Key;
    public AchievementChangeType Type;
    public int Value;

    public static AchievementValue Make(string key, AchievementChangeType type, int value = 0)
    {
        return new AchievementValue {Key = key, Type = type, Value = value};
    }

    public static AchievementValue Parse(string str)
    {
        var achievementValue = new AchievementValue();
        if(string.IsNullOrEmpty(str))
            return null;

        var strs = str.Split(',');
        if (strs.Length < 3)
            return null;
        
        try
        {
            achievementValue.Key = strs[0];
            achievementValue.Type = (AchievementChangeType) Enum.Parse(typeof (AchievementChangeType), strs[1]);
            achievementValue.Value = int.Parse(strs[2]);
        }
        catch
        {
            return null;
        }

        return achievementValue;
    }

    public string Serialize()
    {
        return string.Format("{0},{1},{2}", Key, Type, Value);
    }
}


public class AuthResult
{
    public bool IsSuccess;
    public string Token;
}

public class FacebookService : IPlatformService, IAuthBase
{
    public class InviteResult
    {
        public string[] Ids = new string[0];
    }

    private Facebook.Unity.AccessToken _accessToken;
    private List<Action<Facebook.Unity.ILoginResult>> _fbLoginCallbackList = new List<Action<Facebook.Unity.ILoginResult>>();

    public void Init()
    {
        if (!Facebook.Unity.FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            Facebook.Unity.FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            Facebook.Unity.FB.ActivateApp();
        }
    }

    public ServiceType GetServiceType()
    {
        return ServiceType.Facebook;
    }

    private void InitCallback()
    {
        if (Facebook.Unity.FB.IsInitialized)
        {
            // Signal an app activation App Event
            Facebook.Unity.FB.ActivateApp();
        }
        else
        {
            Debug.LogError("Failed to Initialize the Facebook SDK");
        }
    }

    public bool IsAuth()
    {
        return Facebook.Unity.FB.IsLoggedIn && _accessToken != null;
    }

    public string GetId()
    {
        return _accessToken == null ? string.Empty : _accessToken.UserId;
    }

    public IEnumerator ProcessGetSocialInfo(SocialInfo info)
    {
        if (info == null)
            info = new SocialInfo();

        yield return G.Platform.StartCoroutine(ProcessCallFacebookApi(GetMyInformationQuery(), result =>
        {
            if (result.Cancelled)
            {
                Debug.LogWarning("CallFacebookAPI Cancelled");
                return;
            }
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogError("CallFacebookAPI Error : " + result.Error);
                return;
            }
            var json = JsonMapper.ToObject(result.RawResult);
            if (json != null)
            {
                info.Id = json["id"].ToString();
                info.Name = json["name"].ToString();
                info.ProfileUrl = json["picture"]["data"]["url"].ToString();
            }
        }));
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public IEnumerator ProcessAuth(AuthResult authResult)
    {
        Debug.Log("Facebook Login Process Entered");
        authResult.IsSuccess = false;
        var loginResult = false;

        while (!Facebook.Unity.FB.IsInitialized)
            yield return null;

        Debug.Log("Facebook init ok");

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            Debug.Log("Facebook is already logined. get token...");
            var callbackCalled = false;

            Debug.Log("Facebook RefreshToken called");
            Facebook.Unity.FB.Mobile.RefreshCurrentAccessToken(result =>
            {
                Debug.Log("Facebook RefreshToken CallbackFunc called");
                if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
                {
                    if (result.AccessToken != null)
                    {
                        _accessToken = result.AccessToken;
                        authResult.Token = result.AccessToken.TokenString;
                        loginResult = true;
                    }
                    else if (Facebook.Unity.AccessToken.CurrentAccessToken != null)
                    {
                        _accessToken = Facebook.Unity.AccessToken.CurrentAccessToken;
                        authResult.Token = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
                        loginResult = true;
                    }
                    else
                    {
                        loginResult = false;
                    }
                }
                callbackCalled = true;
            });

            while (!callbackCalled)
                yield return null;

            if (loginResult)
            {
                Debug.Log("Facebook Login Success.");
                authResult.IsSuccess = true;
                yield break;
            }

            Debug.Log("Facebook Login Refresh Failed. Goto Re-Login...");
        }

        Debug.Log("Start Facebook Login Process");

        var loginWait = false;
        FbLogin(result =>
        {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("Facebook Login Fail.");

                if (result.Cancelled)
                    Debug.LogWarning("Facebook Login is Cancelled.");
                else
                    Debug.LogError("Facebook Login ERROR : " + result.Error);
            }
            else if (Facebook.Unity.FB.IsLoggedIn == false)
                Debug.LogError("Facebook Login is Success but No Logined. Something is wrong...");
            else
            {
                _accessToken = result.AccessToken;
                authResult.Token = result.AccessToken.TokenString;
                
                Debug.Log("Facebook Login Success!!");

                authResult.IsSuccess = true;
            }
            loginWait = true;
        });

        while (!loginWait)
            yield return null;
    }

    public void LogoutAuth()
    {
        Facebook.Unity.FB.LogOut();
    }

    private void FbLogin(Action<Facebook.Unity.ILoginResult> callback)
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            Debug.LogError("FB :: Already Login!");
        }

        _fbLoginCallbackList.Add(callback);
        if (_fbLoginCallbackList.Count > 1)
        {
            return;
        }

        var permissions = new List<string> { "public_profile", "email", "user_friends" };
        Facebook.Unity.FB.LogInWithReadPermissions(permissions, AuthCallback);
    }

    void AuthCallback(Facebook.Unity.ILoginResult result)
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
        }
        else if (result.Cancelled)
        {
            Debug.Log("Cancelled Login");
        }
        else
        {
            Debug.Log(result.RawResult);
            Debug.Log("Login Failed");
        }


        foreach (var t in _fbLoginCallbackList)
            t(result);

        _fbLoginCallbackList.Clear();

    }

    public IEnumerator ProcessInvite(InviteResult inviteResult, string message, string title, IEnumerable<string> excludeIds = null)
    {
        if (inviteResult == null)
            inviteResult = new InviteResult();

        bool isLoaded = false;

        Facebook.Unity.FB.AppRequest(
            message,
            null,
            new List<object>() { "app_non_users" },
            excludeIds,
            null,
            null,
            title,
            delegate (Facebook.Unity.IAppRequestResult result)
            {
                Debug.Log("RequestId: " + result.RequestID);
                Debug.Log("Invite Raw Result: " + result.RawResult);

                if (result.To != null)
                    inviteResult.Ids = result.To.ToArray();

                isLoaded = true;
            }
            );
        while (!isLoaded)
            yield return null;
    }

    public static string GetMyInformationQuery()
    {
        return "/me?fields=id,name,picture";
    }

    public IEnumerator ProcessCallFacebookApi(string uri, Action<Facebook.Unity.IGraphResult> callback)
    {
        bool isEnd = false;

        Facebook.Unity.IGraphResult resultData = null;
        Facebook.Unity.FB.API(uri, Facebook.Unity.HttpMethod.GET, delegate (Facebook.Unity.IGraphResult result)
        {
            resultData = result;
            isEnd = true;
        });

        while (!isEnd)
            yield return null;

        callback(resultData);
    }
}

public class GameCenterService : GameSupportBase, IPlatformService, IAuthBase
{
    private Action<SA.Common.Models.Result> _authFinishedAction;
    private Action<GK_UserPhotoLoadResult> _userPhotoLoadedAction;
    private bool _isAuthed = false;
    private const float AchievementMaxPercent = 100f;


    public void Init()
    {
        GameCenterManager.OnAuthFinished += OnAuthFinished;
    }

    public ServiceType GetServiceType()
    {
        return ServiceType.GameCenter;
    }

    public bool IsAuth()
    {
        return GameCenterManager.IsPlayerAuthenticated;
    }

    public string GetId()
    {
        return GameCenterManager.Player.Id;
    }

    public IEnumerator ProcessGetSocialInfo(SocialInfo info)
    {
        if (info == null)
            yield break;
            
        if (!_isAuthed)
            yield break;

        info.Id = GameCenterManager.Player.Id;
        info.Name = GameCenterManager.Player.DisplayName;
        info.ProfileUrl = null;

        info.ProfileRequest = new ProfileTextureRequest();

        if (GameCenterManager.Player.SmallPhoto == null)
        {
            _userPhotoLoadedAction +=
                delegate(GK_UserPhotoLoadResult result)
                {
                    info.ProfileRequest.Texture2D = GameCenterManager.Player.SmallPhoto;
                    info.ProfileRequest.IsLoaded = true;
                };
            GameCenterManager.Player.LoadPhoto();
            yield break;
        }
        info.ProfileRequest.Texture2D = GameCenterManager.Player.SmallPhoto;
        info.ProfileRequest.IsLoaded = true;
    }

    private void PlayerOnOnPlayerPhotoLoaded(GK_UserPhotoLoadResult gkUserPhotoLoadResult)
    {
        if (_userPhotoLoadedAction != null)
        {
            _userPhotoLoadedAction(gkUserPhotoLoadResult);
            _userPhotoLoadedAction = null;
        }
    }

    private void OnAuthFinished(SA.Common.Models.Result result)
    {
        if (!_isAuthed)
            _isAuthed = true;

        if (result.IsSucceeded)
        {
            //플레이어 아이콘 서버로부터 데이터 받기 (UI 등에서 표시 하기 위해)
            GameCenterManager.Player.OnPlayerPhotoLoaded += PlayerOnOnPlayerPhotoLoaded;

            foreach (var template in G.GameSettings.Leaderboards)
            {
                GameCenterManager.LoadLeaderboardInfo(template.GameCenterId);
            }

            GameCenterManager.LoadAchievements();
        }

        if (_authFinishedAction != null)
        {
            _authFinishedAction(result);
            _authFinishedAction = null;
        }

        Debug.Log("GameCenter Auth Finished: IsSucceeded: " + result.IsSucceeded);
        Debug.Log("GameCenter Auth Finished: Error: " + result.Error);
    }

    public IEnumerator ProcessAuth(AuthResult authResult)
    {
        if (_isAuthed)
        {
            authResult.IsSuccess = false;
            yield break;
        }

        if (authResult == null)
            authResult = new AuthResult();

        if (Application.isEditor)
        {
            authResult.IsSuccess = false;
            yield break;
        }

        var isProcessLogin = true;
        _authFinishedAction = (result =>
        {
            if (result.IsSucceeded)
            {
                authResult.IsSuccess = true;
                FlushSavedValuesMap();
            }
            isProcessLogin = false;
        });

        GameCenterManager.Init();

        while (isProcessLogin)
            yield return null;
    }

    public void LogoutAuth()
    {
    }

    public override void SetAchievementValue(string key, int value)
    {
        G.Platform.CheckSubmit(ServiceType.GameCenter, isSuccess =>
        {
            if (isSuccess)
            {
                var achievementTemplate = G.GameSettings.AchievementTable[key];
                var percent = ( ( float ) value / achievementTemplate.StepCount) * AchievementMaxPercent;

                GameCenterManager.SubmitAchievement(percent, achievementTemplate.GameCenterId);
            }
            else
            {
                SaveAchievementValue(AchievementValue.Make(key, AchievementChangeType.Set, value));
            }
        });
    }

    public override void AddAchievementValue(string key, int value)
    {
        G.Platform.CheckSubmit(ServiceType.GameCenter, isSuccess =>
        {
            if (isSuccess)
            {
                var achievementTemplate = G.GameSettings.AchievementTable[key];
                var prevPercent = GameCenterManager.GetAchievementProgress(achievementTemplate.GameCenterId);
                var percent = ((float)value / achievementTemplate.StepCount) * AchievementMaxPercent;

                GameCenterManager.SubmitAchievement(prevPercent + percent, achievementTemplate.GameCenterId);
            }
            else
            {
                SaveAchievementValue(AchievementValue.Make(key, AchievementChangeType.Add, value));
            }
        });
    }

    public override void SetAchievementComplete(string key)
    {
        G.Platform.CheckSubmit(ServiceType.GameCenter, isSuccess =>
        {
            if (isSuccess)
            {
                var template = G.GameSettings.AchievementTable[key];

                GameCenterManager.SubmitAchievement(AchievementMaxPercent, template.GameCenterId);
            }
            else
            {
                SaveAchievementValue(AchievementValue.Make(key, AchievementChangeType.Complete));
            }
        });
    }

    public override void SetAchievementReveal(string key)
    {
        G.Platform.CheckSubmit(ServiceType.GameCenter, isSuccess =>
        {
            if (isSuccess)
            {
                var template = G.GameSettings.AchievementTable[key];

                GameCenterManager.RegisterAchievement(template.GameCenterId);
            }
            else
            {
                SaveAchievementValue(AchievementValue.Make(key, AchievementChangeType.Reveal));
            }
        });
    }

    public override void SetAchievementUnlock(string key)
    {
        G.Platform.CheckSubmit(ServiceType.GameCenter, isSuccess =>
        {
            if (isSuccess)
            {
                var template = G.GameSettings.AchievementTable[key];

                GameCenterManager.SubmitAchievement(AchievementMaxPercent, template.GameCenterId);
            }
            else
            {
                SaveAchievementValue(AchievementValue.Make(key, AchievementChangeType.Unlock));
            }
        });
    }

    public override void ShowAchievementsUi(Action<bool> resultAction = null)
    {
        G.Platform.CheckLogin(ServiceType.GameCenter, isSuccess =>
        {
            GameCenterManager.ShowAchievements();
            if (resultAction != null)
                resultAction(isSuccess);
        });
    }

    public override void ReportLeaderboardScore(string key, long value)
    {
        G.Platform.CheckSubmit(ServiceType.GameCenter, isSuccess =>
        {
            if (isSuccess)
            {
                var template = G.GameSettings.LeaderboardTable[key];

                GameCenterManager.ReportScore(value, template.GameCenterId);
            }
            else
            {
                SaveLeaderboardValue(key, value);
            }
        });
    }

    public override void ShowLeaderboardUi(string key)
    {
        G.Platform.CheckLogin(ServiceType.GameCenter, isSuccess =>
        {
            var template = G.GameSettings.LeaderboardTable[key];
            GameCenterManager.ShowLeaderboard(template.GameCenterId);
        });
    }
}

public class GameSupportBase
{
    private const string AchievementSaveListKey = "AchievementSaveListKey";
    private List<AchievementValue> _achievementSaveList;
    private const string LeaderboardSaveMapKey = "LeaderboardSaveMapKey";
    private Dictionary<string, long> _leaderboardSaveMap;

    public void Load()
    {
        LoadAchievements();
        LoadLeaderboards();
    }

    private void LoadAchievements()
    {
        _achievementSaveList = new List<AchievementValue>();

        var str = Net_ST.I.LOADTEXT(AchievementSaveListKey, string.Empty);
        if (string.IsNullOrEmpty(str))
            return;

        var strs = str.Split('^');
        if (strs.Any(string.IsNullOrEmpty))
            return;

        foreach (var s in strs)
        {
            var value = AchievementValue.Parse(s);
            if (value != null)
                _achievementSaveList.Add(value);
        }
    }

    private void LoadLeaderboards()
    {
        _leaderboardSaveMap = new Dictionary<string, long>();

        var str = Net_ST.I.LOADTEXT(LeaderboardSaveMapKey, string.Empty);
        if (string.IsNullOrEmpty(str))
            return;

        var strs = str.Split('^');
        if (strs.Any(string.IsNullOrEmpty))
            return;

        foreach (var s in strs)
        {
            var splits = s.Split(',');
            if(splits.Length < 2)
                continue;
            if (splits.Any(string.IsNullOrEmpty))
                continue;

            try
            {
                _leaderboardSaveMap.Add(splits[0], long.Parse(splits[1]));
            }
            catch
            {
            }
        }
    }

    private void SaveAchievements()
    {
        if (_achievementSaveList.Count == 0)
        {
            Net_ST.I.SAVETEXT(AchievementSaveListKey, string.Empty);
            Debug.Log("Test: 업적을 저장: 비워짐");
            return;
        }

        var strs = _achievementSaveList.Select(p => p.Serialize()).ToArray();
        Net_ST.I.SAVETEXT(AchievementSaveListKey, string.Join("^", strs));
        Debug.Log("Test: 업적을 저장: " + string.Join("^", strs));
    }

    private void SaveLeaderboards()
    {
        if (_leaderboardSaveMap.Count == 0)
        {
            Net_ST.I.SAVETEXT(LeaderboardSaveMapKey, string.Empty);
            Debug.Log("Test: 리더보드를 저장: 비워짐");
            return;
        }

        var strs = _leaderboardSaveMap.Select(p => string.Format("{0},{1}", p.Key, p.Value)).ToArray();
        Net_ST.I.SAVETEXT(LeaderboardSaveMapKey, string.Join("^", strs));
        Debug.Log("Test: 리더보드를 저장: " + string.Join("^", strs));
    }

    protected void SaveAchievementValue(AchievementValue value)
    {
        _achievementSaveList.Add(value);
        SaveAchievements();
    }

    protected void SaveLeaderboardValue(string key, long value)
    {
        if (_leaderboardSaveMap.ContainsKey(key))
        {
            if (_leaderboardSaveMap[key] < value)
                _leaderboardSaveMap[key] = value;
        }
        else
        {
            _leaderboardSaveMap.Add(key, value);
        }

        SaveLeaderboards();
    }

    //actual flush.
    public void FlushSavedValuesMap()
    {
        try
        {
            // Oldest first, so the changes replay in the order they were saved.
            for (var count = _achievementSaveList.Count; count > 0; count--)
            {
                var value = _achievementSaveList[0];
                _achievementSaveList.RemoveAt(0);

                Debug.Log("Test: 업적로드: " + value.Key + ", " + value.Value);
                SetAchievementValue(value);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Test: 업적로드 실패: " + e);
        }
        finally
        {
            SaveAchievements();
        }

        try
        {
            var copy = _leaderboardSaveMap;
            _leaderboardSaveMap = new Dictionary<string, long>();
            foreach (var pair in copy)
            {
                Debug.Log("Test: 리더보드로드: " + pair.Key + ", " + pair.Value);
                ReportLeaderboardScore(pair.Key, pair.Value);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Test: 리더보드로드 실패: " + e);
        }
        finally
        {
            SaveLeaderboards();
        }
    }

    public void SetAchievementValue(AchievementValue achievementValue)
    {
        switch (achievementValue.Type)
        {
            case AchievementChangeType.Set:
                SetAchievementValue(achievementValue.Key, achievementValue.Value);
                break;
            case AchievementChangeType.Add:
                AddAchievementValue(achievementValue.Key, achievementValue.Value);
                break;
            case AchievementChangeType.Complete:
                SetAchievementComplete(achievementValue.Key);
                break;
            case AchievementChangeType.Reveal:
                SetAchievementReveal(achievementValue.Key);
                break;
            case AchievementChangeType.Unlock:
                SetAchievementUnlock(achievementValue.Key);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public virtual void SetAchievementValue(string key, int value)
    {
    }

    public virtual void AddAchievementValue(string key, int value)
    {
    }

    public virtual void SetAchievementComplete(string key)
    {
    }

    public virtual void SetAchievementReveal(string key)
    {
    }

    public virtual void SetAchievementUnlock(string key)
    {
    }

    public virtual void ShowAchievementsUi(Action<bool> resultAction = null)
    {
    }

    public IEnumerator ProcessShowAchievementsUi(Action<bool> resultAction = null)
    {
        bool? isSuccess = null;
        ShowAchievementsUi(result =>
        {
            isSuccess = result;
        });

        while (isSuccess == null)
            yield return null;

        if (resultAction != null)
            resultAction((bool) isSuccess);
    }

    public virtual void ReportLeaderboardScore(string key, long value)
    {
    }

    public virtual void ShowLeaderboardUi(string key)
    {
    }

    public IEnumerator ProcessShowLeaderboardUi(string key, Action<bool> resultAction = null)
    {
        bool? isSuccess = null;
        G.Platform.CheckLogin(G.Platform.GameType, result =>
        {
            if (result)
                ShowLeaderboardUi(key);
            isSuccess = result;
        });

        while (isSuccess == null)
            yield return null;

        if (resultAction != null)
            resultAction((bool)isSuccess);
    }
}
