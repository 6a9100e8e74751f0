// Stand-in for Stan's Assets IOS Native: Game Center (GameCenterManager, GK_Player; sign-in of a local player whose id
// is kept in a file under Application.persistentDataPath, achievements and scores kept in memory), the StoreKit
// payment manager (answers unpaid: every purchase fails),
// logging, pop-ups and Game Kit banners (printed to standard output). Events come on a later frame.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

public class GK_UserPhotoLoadResult : SA.Common.Models.Result
{
}

public class GK_Player
{
    public string Id;
    public string DisplayName;
    public Texture2D SmallPhoto;

    public event Action<GK_UserPhotoLoadResult> OnPlayerPhotoLoaded;

    public void LoadPhoto()
    {
        SdkRunner.Post(() =>
        {
            // The photo is a blank 1x1 texture.
            SmallPhoto = new Texture2D(1, 1);
            if (OnPlayerPhotoLoaded != null)
                OnPlayerPhotoLoaded(new GK_UserPhotoLoadResult());
        });
    }
}

public static class GameCenterManager
{
    private static readonly Dictionary<string, float> Achievements = new Dictionary<string, float>();
    private static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

    static GameCenterManager()
    {
        SdkRunner.DeviceReset += () =>
        {
            IsPlayerAuthenticated = false;
            Player = null;
            Achievements.Clear();
            Scores.Clear();
            OnAuthFinished = null;
        };
    }

    public static event Action<SA.Common.Models.Result> OnAuthFinished;

    public static bool IsPlayerAuthenticated { get; private set; }

    public static GK_Player Player { get; private set; }

    public static void Init()
    {
        SdkRunner.Post(() =>
        {
            // Authentication always succeeds, and the player id is the local id file's value with
            // a "G:" prefix.
            var id = "G:" + SdkSettings.LocalPlayerId("gamecenter");
            Player = new GK_Player { Id = id, DisplayName = "Player " + id.Substring(id.Length - 4) };
            IsPlayerAuthenticated = true;
            Debug.Log("[GameCenter] authenticated " + id);
            if (OnAuthFinished != null)
                OnAuthFinished(new SA.Common.Models.Result());
        });
    }

    public static void LoadLeaderboardInfo(string leaderboardId)
    {
        Debug.Log("[GameCenter] leaderboard info " + leaderboardId);
    }

    /// <summary>
    /// Only logs; no event reports that loading has finished.
    /// </summary>
    public static void LoadAchievements()
    {
        Debug.Log("[GameCenter] achievements loaded: " + Achievements.Count);
    }

    public static float GetAchievementProgress(string achievementId)
    {
        float percent;
        Achievements.TryGetValue(achievementId, out percent);
        return percent;
    }

    public static void SubmitAchievement(float percent, string achievementId)
    {
        // Progress is capped at 100 and replaces the stored value, even when the stored value is
        // higher.
        Achievements[achievementId] = Mathf.Min(percent, 100f);
        Debug.Log("[GameCenter] achievement " + achievementId + ": " + Achievements[achievementId] + "%");
    }

    public static void RegisterAchievement(string achievementId)
    {
        if (!Achievements.ContainsKey(achievementId))
            Achievements.Add(achievementId, 0f);
        Debug.Log("[GameCenter] achievement " + achievementId + " registered");
    }

    public static void ShowAchievements()
    {
        Debug.Log("[GameCenter] achievements UI: " + Achievements.Count + " achievements");
    }

    public static void ReportScore(long score, string leaderboardId)
    {
        long best;
        // Keeps only the highest score for each leaderboard.
        if (!Scores.TryGetValue(leaderboardId, out best) || best < score)
            Scores[leaderboardId] = score;
        Debug.Log("[GameCenter] leaderboard " + leaderboardId + " score " + score);
    }

    public static void ShowLeaderboard(string leaderboardId)
    {
        long best;
        Scores.TryGetValue(leaderboardId, out best);
        Debug.Log("[GameCenter] leaderboard UI " + leaderboardId + ": best " + best);
    }
}

public static class ISN_Logger
{
    public static void Log(string message)
    {
        Debug.Log("ISN: " + message);
    }
}

public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message)
    {
        Console.WriteLine("[Dialog] " + title + ": " + message);
    }
}

public class ISN_LocalNotificationsController : SA.Common.Pattern.Singleton<ISN_LocalNotificationsController>
{
    public void ShowGmaeKitNotification(string title, string messgae)
    {
        Console.WriteLine("[Banner] " + title + ": " + messgae);
    }
}

namespace SA.IOSNative.StoreKit
{
    public enum PurchaseState
    {
        Purchased,
        Restored,
        Deferred,
        Failed
    }

    public class Product
    {
        public string Id;
        public bool IsAvailable;
        public string LocalizedPrice;
    }

    public class PurchaseResult : SA.Common.Models.Result
    {
        public string ProductIdentifier;
        public PurchaseState State;
        public string TransactionIdentifier;
        public string Receipt;

        public int TransactionErrorCode
        {
            get { return Error == null ? 0 : Error.Code; }
        }
    }

    public class RestoreResult : SA.Common.Models.Result
    {
    }

    public class PaymentManager : SA.Common.Pattern.Singleton<PaymentManager>
    {
        private readonly List<Product> _products = new List<Product>();

        public static event Action<SA.Common.Models.Result> OnStoreKitInitComplete;
        public static event Action<PurchaseResult> OnTransactionComplete;
        public static event Action<RestoreResult> OnRestoreComplete;

        static PaymentManager()
        {
            SdkRunner.DeviceReset += () =>
            {
                OnStoreKitInitComplete = null;
                OnTransactionComplete = null;
                OnRestoreComplete = null;
            };
        }

        public bool IsInAppPurchasesEnabled
        {
            // Always true here; on a device, this reflects whether the user may make payments.
            get { return true; }
        }

        public bool IsStoreLoaded { get; private set; }

        public List<Product> Products
        {
            get { return _products; }
        }

        public void AddProductId(string productId)
        {
            if (GetProductById(productId) == null)
                _products.Add(new Product { Id = productId, LocalizedPrice = "" });
        }

        public Product GetProductById(string productId)
        {
            return _products.Find(p => p.Id == productId);
        }

        public void LoadStore(bool forceReload)
        {
            SdkRunner.Post(() =>
            {
                // Every added product is marked available without asking the store, and prices
                // stay empty.
                _products.ForEach(p => p.IsAvailable = true);
                IsStoreLoaded = true;
                if (OnStoreKitInitComplete != null)
                    OnStoreKitInitComplete(new SA.Common.Models.Result());
            });
        }

        public void BuyProduct(string productId)
        {
            SdkRunner.Post(() =>
            {
                // Every purchase ends as Failed with error code 2, so TransactionErrorCode gives
                // 2, and no receipt or transaction id is set.
                var result = new PurchaseResult { ProductIdentifier = productId, State = PurchaseState.Failed };
                result.Error = new SA.Common.Models.Error(2, "Payment not made");
                Debug.Log("[StoreKit] " + productId + ": " + result.State);
                if (OnTransactionComplete != null)
                    OnTransactionComplete(result);
            });
        }

        /// <summary>Nothing is owned (consumed purchases are not restored and none are kept), so the restore ends at once.</summary>
        public void RestorePurchases()
        {
            SdkRunner.Post(() =>
            {
                if (OnRestoreComplete != null)
                    OnRestoreComplete(new RestoreResult());
            });
        }
    }
}
