/*
 * Signs a player in to Google Play Games and sends achievement and leaderboard updates there.
 * ProcessAuth sets a nullable flag to null, connects, then waits while three events run in order:
 * connection result, token loaded, achievements loaded. Each handler acts only while the flag is
 * null; a failed connection sets it false and the achievements load sets it true, which ends the
 * wait. Each achievement and leaderboard call goes through G.Platform.CheckSubmit, and the
 * callback's boolean chooses between calling GooglePlayManager and saving through the base class's
 * SaveAchievementValue or SaveLeaderboardValue.
 */
using System.Collections;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;
using Time = UnityEngine.Time;

public class GoogleService : GameSupportBase, IPlatformService, IAuthBase
{
	#region Fields

	/// <summary>
	/// Three states: null means a login is in progress, true means it succeeded, and false means it
	/// failed or none is running. Starting at false makes the handlers ignore events that arrive
	/// outside ProcessAuth.
	/// </summary>
	private bool? _isGoogleLoginSuccess = false;

	#endregion

	#region Methods

	public GoogleService()
	{

	}

	/// <summary>
	/// Must run before ProcessAuth, since without these handlers the flag never leaves null and
	/// ProcessAuth keeps waiting.
	/// </summary>
	public void Init()
	{
		// Listen to all connection events
		GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;
		GooglePlayConnection.ActionPlayerDisconnected += GooglePlayConnectionOnActionPlayerDisconnected;

		// Listen to OAuth token loading event
		GooglePlayManager.ActionAvailableDeviceAccountsLoaded
			+= ActionAvailableDeviceAccountsLoaded;
		GooglePlayManager.ActionOAuthTokenLoaded
			+= GooglePlayManagerOnActionOAuthTokenLoaded;

		GooglePlayManager.ActionAchievementsLoaded += GooglePlayManagerOnActionAchievementsLoaded;
	}

	public ServiceType GetServiceType()
	{
		return ServiceType.Google;
	}

	public bool IsAuth()
	{
		return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
	}

	public string GetId()
	{
		return GooglePlayManager.Instance.player.playerId;
	}

	public IEnumerator ProcessGetSocialInfo(SocialInfo info)
	{
		if (info == null)
		{
			yield break;
		}

		info.Id = GooglePlayManager.Instance.player.playerId;
		info.Name = GooglePlayManager.Instance.player.name;
		info.ProfileUrl = GooglePlayManager.Instance.player.iconImageUrl;
	}

	/// <summary>
	/// First step of the login chain. A failure sets false, which releases ProcessAuth; a success
	/// continues the chain by requesting the token.
	/// </summary>
	private void OnConnectionResult(GooglePlayConnectionResult connectionResult)
	{
		if (_isGoogleLoginSuccess != null)
		{
			return;
		}

		Debug.Log("OnConnectionResult: " + connectionResult.code);
		if (!connectionResult.IsSuccess)
		{
			_isGoogleLoginSuccess = false;
			return;
		}

		GooglePlayManager.Instance.LoadToken();
		Debug.Log(string.Format("Google: Start Load Token ({0})", GooglePlayManager.Instance.currentAccount));
	}

	private void ActionAvailableDeviceAccountsLoaded(System.Collections.Generic.List<string> accountList)
	{
		string message = "Device contains following google accounts:\n";
		foreach (var account in accountList)
		{
			message += account + "\n";
		}

		Debug.Log(message);
	}

	/// <summary>
	/// Second step: once the token arrives, loading achievements is requested, and the flag stays
	/// null until that finishes.
	/// </summary>
	private void GooglePlayManagerOnActionOAuthTokenLoaded(string token)
	{
		if (_isGoogleLoginSuccess != null)
		{
			return;
		}

		GooglePlayManager.Instance.LoadAchievements();
		Debug.Log(
			string.Format("Google Auth Success: {0}, {1}", token, GooglePlayManager.Instance.loadedAuthToken));
	}

	//--------------------------------------
	//  EVENTS
	//--------------------------------------

	private void GooglePlayManagerOnActionAchievementsLoaded(GooglePlayResult googlePlayResult)
	{
		// Last step: any achievements-loaded event completes the login while one is pending,
		// whatever googlePlayResult contains.
		if (_isGoogleLoginSuccess != null)
		{
			return;
		}

		_isGoogleLoginSuccess = true;
	}

	private void GooglePlayConnectionOnActionPlayerDisconnected()
	{
	}

	#endregion

	// 인증 -------------------------------------------------------------
	public IEnumerator ProcessAuth(AuthResult authResult)
	{
		// Comparing a bool? with true gives false for both null and false, so only a finished,
		// successful login passes.
		const bool successResult = true;

		if (authResult == null)
		{
			authResult = new AuthResult();
		}

		// In the editor it reports failure right away and leaves the flag unchanged.
		if (Application.isEditor)
		{
			authResult.IsSuccess = false;
			yield break;
		}

		// Reset to null before Connect so the handlers accept events from this attempt.
		_isGoogleLoginSuccess = null;
		GooglePlayConnection.Instance.Connect();

		// Waits one frame per pass and has no timeout.
		while (_isGoogleLoginSuccess == null)
		{
			yield return null;
		}

		// On failure IsSuccess is not written, so authResult keeps whatever value it had.
		if (_isGoogleLoginSuccess == successResult)
		{
			authResult.IsSuccess = true;
			authResult.Token = GooglePlayManager.Instance.loadedAuthToken;
			// Runs only after a successful login.
			FlushSavedValuesMap();
		}
	}


	// 로그아웃 ----------------------------------------------------------
	public void LogoutAuth()
	{
		GooglePlayConnection.Instance.Disconnect();
	}

	// 업적 --------------------------------------------------------------
	public override void SetAchievementValue(string key, int value)
	{
		G.Platform.CheckSubmit(ServiceType.Google, isSuccess => {
			if (isSuccess)
			{
				AchievementTemplate template = G.GameSettings.AchievementTable[key];
				GPAchievement googleAchievement = GooglePlayManager.Instance.GetAchievement(template.GoogleId);
				if (googleAchievement != null)
				{
					// The target value is turned into an increment, e.g. value 7 with CurrentSteps
					// 3 requests 4 more steps. If the achievement is not found, nothing is sent
					// and nothing is saved.
					int increaseCount = value - googleAchievement.CurrentSteps;	
					GooglePlayManager.Instance.IncrementAchievementById(template.GoogleId, increaseCount);
				}
			}
			else
			{
				// The saved entry is tagged Set, so it holds the absolute value rather than a
				// delta.
				AchievementValue datum = AchievementValue.Make(key, AchievementChangeType.Set, value);
				SaveAchievementValue(datum);
			}
		});
	}

	public override void AddAchievementValue(string key, int value)
	{
		G.Platform.CheckSubmit(ServiceType.Google, isSuccess => {
			if (isSuccess)
			{
				AchievementTemplate template = G.GameSettings.AchievementTable[key];
				// Unlike the Set path, the value is passed straight through as the increment,
				// without reading the current steps.
				GooglePlayManager.Instance.IncrementAchievementById(template.GoogleId, value);
			}
			else
			{
				AchievementValue datum = AchievementValue.Make(key, AchievementChangeType.Add, value);
				SaveAchievementValue(datum);
			}
		});
	}

	public override void SetAchievementReveal(string key)
	{
		G.Platform.CheckSubmit(ServiceType.Google, isSuccess => {
			if (isSuccess)
			{
				AchievementTemplate template = G.GameSettings.AchievementTable[key];
				GooglePlayManager.Instance.RevealAchievementById(template.GoogleId);
			}
			else
			{
				AchievementValue datum = AchievementValue.Make(key, AchievementChangeType.Reveal, 0);
				SaveAchievementValue(datum);
			}
		});
	}

	public override void SetAchievementComplete(string key)
	{
		G.Platform.CheckSubmit(ServiceType.Google, isSuccess => {
			if (isSuccess)
			{
				AchievementTemplate template = G.GameSettings.AchievementTable[key];
				GPAchievement googleAchievement = GooglePlayManager.Instance.GetAchievement(template.GoogleId);
				if (googleAchievement != null)
				{
					// Increments by the full TotalSteps, e.g. TotalSteps 10 with CurrentSteps 4
					// still requests 10.
					int increaseCount = googleAchievement.TotalSteps;
					GooglePlayManager.Instance.IncrementAchievementById(template.GoogleId, increaseCount);
				}
			}
			else
			{
				AchievementValue datum = AchievementValue.Make(key, AchievementChangeType.Complete, 0);
				SaveAchievementValue(datum);
			}
		});
	}

	public override void SetAchievementUnlock(string key)
	{
		G.Platform.CheckSubmit(ServiceType.Google, isSuccess => {
			if (isSuccess)
			{
				AchievementTemplate template = G.GameSettings.AchievementTable[key];
				GooglePlayManager.Instance.UnlockAchievementById(template.GoogleId);
			}
			else
			{
				AchievementValue datum = AchievementValue.Make(key, AchievementChangeType.Unlock, 0);
				SaveAchievementValue(datum);
			}
		});
	}

	public override void ShowAchievementsUi(System.Action<bool> resultAction = null)
	{
		// UI calls use CheckLogin, and on failure they save nothing; resultAction gets the same
		// boolean in both cases.
		G.Platform.CheckLogin(ServiceType.Google, isSuccess => {
			if (isSuccess)
			{
				GooglePlayManager.Instance.ShowAchievementsUI();
			}

			if (resultAction != null)
			{
				resultAction(isSuccess);
			}
		});
	}

	// 리더보드 ------------------------------------------
	public override void ReportLeaderboardScore(string key, long score)
	{
		G.Platform.CheckSubmit(ServiceType.Google, isSuccess => {

			if (isSuccess)
			{
				LeaderboardTemplate template = G.GameSettings.LeaderboardTable[key];
				GooglePlayManager.Instance.SubmitScoreById(template.GoogleId, score, string.Empty);
			}
			else
			{
				// Key and score are kept through the base class in place of the submission.
				SaveLeaderboardValue(key, score);
			}
		});
	}

	public override void ShowLeaderboardUi(string key)
	{
		G.Platform.CheckLogin(ServiceType.Google, isSuccess => {
			if (isSuccess)
			{
				LeaderboardTemplate template = G.GameSettings.LeaderboardTable[key];
				GooglePlayManager.Instance.ShowLeaderBoardById(template.GoogleId);
			}
		});
	}
}
