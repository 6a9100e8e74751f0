// Stand-in for the Facebook SDK for Unity, namespace Facebook.Unity: init, log-in of a local player (id kept in a file
// under Application.persistentDataPath), log-out, token refresh, the "/me" Graph call and app requests (sent to the
// player's friends who don't use the app: env UNITY_FB_FRIENDS, comma-separated ids). Callbacks come on a later frame,
// as from the SDK.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using StandIns;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        /// <summary>
        /// Only GET exists in this stub; the SDK's HttpMethod also has POST and DELETE.
        /// </summary>
        GET
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    internal class Result : ILoginResult, IAccessTokenRefreshResult, IAppRequestResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }

        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }

    public static class FB
    {
        static FB()
        {
            SdkRunner.DeviceReset += () =>
            {
                IsInitialized = false;
                AccessToken.CurrentAccessToken = null;
            };
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            SdkRunner.Post(() =>
            {
                IsInitialized = true;
                Debug.Log("[Facebook] initialized");
                if (onInitComplete != null)
                    onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            // In this stub ActivateApp only logs, while the SDK sends an app activation event.
            Debug.Log("[Facebook] app activated");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // This stub shows no login dialog and never fails or cancels; it only logs the
            // permissions. In the SDK, the dialog lets the player refuse or cancel.
            SdkRunner.Post(() =>
            {
                var userId = SdkSettings.LocalPlayerId("facebook");
                AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"), userId);
                Debug.Log("[Facebook] logged in as " + userId + " (" + string.Join(",", permissions) + ")");
                if (callback != null)
                    callback(new Result { RawResult = "{\"user_id\":\"" + userId + "\"}", AccessToken = AccessToken.CurrentAccessToken });
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("[Facebook] logged out");
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            // The dialog sends to every friend who doesn't use the app, less the excluded ids.
            var sent = (Environment.GetEnvironmentVariable("UNITY_FB_FRIENDS") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Except(excludeIds ?? new string[0]).ToList();
            Debug.Log("[Facebook] app request \"" + title + "\": " + message);
            SdkRunner.Post(() =>
            {
                if (callback == null)
                    return;
                if (!IsLoggedIn)
                    callback(new Result { Error = "Not logged in", RawResult = "{}" });
                else
                    callback(new Result { RequestID = Guid.NewGuid().ToString("N"), To = sent, RawResult = JsonConvert.SerializeObject(new { to = sent }) });
            });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            SdkRunner.Post(() =>
            {
                var result = new Result();
                if (!IsLoggedIn)
                {
                    result.Error = "An active access token must be used to query information about the current user.";
                }
                else if (query.StartsWith("/me"))
                {
                    var userId = AccessToken.CurrentAccessToken.UserId;
                    result.RawResult = JsonConvert.SerializeObject(new Dictionary<string, object>
                    {
                        { "id", userId },
                        { "name", "Player " + userId.Substring(userId.Length - 4) },
                        { "picture", new { data = new { url = SdkSettings.PictureUrl() } } },
                    });
                }
                else
                {
                    result.Error = "Unknown path components: " + query;
                }
                if (callback != null)
                    callback(result);
            });
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                SdkRunner.Post(() =>
                {
                    if (callback == null)
                        return;
                    if (!IsLoggedIn)
                    {
                        callback(new Result { Error = "No current access token" });
                        return;
                    }
                    AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"), AccessToken.CurrentAccessToken.UserId);
                    callback(new Result { AccessToken = AccessToken.CurrentAccessToken, RawResult = "{}" });
                });
            }
        }
    }
}
