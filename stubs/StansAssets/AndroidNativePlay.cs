// Stand-in for Stan's Assets Android Native's Google Play services (GooglePlayConnection, GooglePlayManager and their
// result types): connecting signs in a local player whose id is kept in a file under Application.persistentDataPath;
// token, achievements and leaderboard scores are kept in memory; an achievement's steps are those the Play console
// defines, here the game's achievement table in Resources/ClientSettings. Events come on a later frame, as from the plugin.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using StandIns;
using UnityEngine;

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
    public int code;

    public bool IsSuccess
    {
        get { return code == 0; }
    }
}

public class GooglePlayResult
{
}

public class GooglePlayerTemplate
{
    public string playerId;
    public string name;
    public string iconImageUrl;
}

public class GPAchievement
{
    public int CurrentSteps;
    public int TotalSteps;
    public bool IsRevealed;
    public bool IsUnlocked;
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
    public static event Action ActionPlayerDisconnected;

    public static GPConnectionState State { get; private set; }

    static GooglePlayConnection()
    {
        SdkRunner.DeviceReset += () =>
        {
            State = GPConnectionState.STATE_DISCONNECTED;
            ActionConnectionResultReceived = null;
            ActionPlayerDisconnected = null;
        };
    }

    public void Connect()
    {
        // Sign-in here always succeeds with code 0 and never shows an account picker.
        SdkRunner.Post(() =>
        {
            State = GPConnectionState.STATE_CONNECTED;
            // Setting null makes the player getter build a fresh player from the id file, since
            // the state is already connected.
            GooglePlayManager.Instance.player = null;
            Debug.Log("[GooglePlay] connected as " + GooglePlayManager.Instance.player.playerId);
            if (ActionConnectionResultReceived != null)
                ActionConnectionResultReceived(new GooglePlayConnectionResult { code = 0 });
        });
    }

    public void Disconnect()
    {
        State = GPConnectionState.STATE_DISCONNECTED;
        Debug.Log("[GooglePlay] disconnected");
        if (ActionPlayerDisconnected != null)
            ActionPlayerDisconnected();
    }
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded;
    public static event Action<string> ActionOAuthTokenLoaded;
    public static event Action<GooglePlayResult> ActionAchievementsLoaded;

    static GooglePlayManager()
    {
        SdkRunner.DeviceReset += () =>
        {
            ActionAvailableDeviceAccountsLoaded = null;
            ActionOAuthTokenLoaded = null;
            ActionAchievementsLoaded = null;
        };
    }

    private GooglePlayerTemplate _player;
    private readonly Dictionary<string, GPAchievement> _achievements = new Dictionary<string, GPAchievement>();
    private readonly Dictionary<string, long> _scores = new Dictionary<string, long>();

    /// <summary>The signed-in player; setting null makes it read again from the id file.</summary>
    public GooglePlayerTemplate player
    {
        get
        {
            if (_player == null && GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
            {
                var id = SdkSettings.LocalPlayerId("google");
                _player = new GooglePlayerTemplate { playerId = id, name = "Player " + id.Substring(id.Length - 4), iconImageUrl = SdkSettings.PictureUrl() };
            }
            return _player ?? new GooglePlayerTemplate();
        }
        internal set { _player = value; }
    }

    public string currentAccount
    {
        get { return player.playerId + "@local"; }
    }

    public string loadedAuthToken { get; private set; }

    public void LoadToken()
    {
        SdkRunner.Post(() =>
        {
            loadedAuthToken = Guid.NewGuid().ToString("N");
            if (ActionOAuthTokenLoaded != null)
                ActionOAuthTokenLoaded(loadedAuthToken);
        });
    }

    public void LoadAchievements()
    {
        SdkRunner.Post(() =>
        {
            if (ActionAchievementsLoaded != null)
                ActionAchievementsLoaded(new GooglePlayResult());
        });
    }

    public GPAchievement GetAchievement(string achievementId)
    {
        GPAchievement achievement;
        if (!_achievements.TryGetValue(achievementId, out achievement))
        {
            var row = JObject.Parse(Resources.Load<TextAsset>("ClientSettings/GameSettings").text)["Achievements"].FirstOrDefault(a => (string)a["GoogleId"] == achievementId);
            // The total is the StepCount of the GameSettings row whose GoogleId matches, but at
            // least 1, so an unknown id becomes a one-step achievement.
            achievement = new GPAchievement { TotalSteps = Math.Max(1, row == null ? 0 : (int)row["StepCount"]) };
            _achievements.Add(achievementId, achievement);
        }
        return achievement;
    }

    public void IncrementAchievementById(string achievementId, int numsteps)
    {
        var achievement = GetAchievement(achievementId);
        // Steps stop at the total: with 4 of 5 done, adding 3 gives 5 and unlocks the achievement.
        achievement.CurrentSteps = Math.Min(achievement.CurrentSteps + numsteps, achievement.TotalSteps);
        achievement.IsUnlocked |= achievement.CurrentSteps >= achievement.TotalSteps;
        Debug.Log(string.Format("[GooglePlay] achievement {0} +{1}: {2}/{3}{4}", achievementId, numsteps, achievement.CurrentSteps, achievement.TotalSteps, achievement.IsUnlocked ? " unlocked" : ""));
    }

    public void RevealAchievementById(string achievementId)
    {
        GetAchievement(achievementId).IsRevealed = true;
        Debug.Log("[GooglePlay] achievement " + achievementId + " revealed");
    }

    public void UnlockAchievementById(string achievementId)
    {
        GetAchievement(achievementId).IsUnlocked = true;
        Debug.Log("[GooglePlay] achievement " + achievementId + " unlocked");
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("[GooglePlay] achievements UI: " + _achievements.Count + " achievements");
    }

    public void SubmitScoreById(string leaderboardId, long score, string scoreTag)
    {
        long best;
        // Only the higher score is kept, even for a board set up as lower-is-better on the Play
        // console.
        if (!_scores.TryGetValue(leaderboardId, out best) || best < score)
            _scores[leaderboardId] = score;
        Debug.Log("[GooglePlay] leaderboard " + leaderboardId + " score " + score + " (best " + _scores[leaderboardId] + ")");
    }

    public void ShowLeaderBoardById(string leaderboardId)
    {
        long best;
        _scores.TryGetValue(leaderboardId, out best);
        Debug.Log("[GooglePlay] leaderboard UI " + leaderboardId + ": best " + best);
    }
}
