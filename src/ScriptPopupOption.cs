/*
 * Runs the options popup, which shows the music, sound-effect and notification toggles from the
 * shared STD.I settings, a version label, and buttons for achievements, leaderboards, language and
 * tutorial sub-popups, a support mail and social-account linking. The popup starts in CREATED and
 * moves to READY_TOUCH once the shadow's fade-in tween has disabled itself; only then do the back
 * key and Close work. Close plays the closing tween, and Closed destroys the object once the
 * shadow has faded out. Social linking runs as a coroutine through platform auth, a server link
 * request and result popups. Those popups report back through CallBack with pipe-separated keys.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class ScriptPopupOption : MonoBehaviour, MonoBehaviour_Event
{
	public enum UI_STATE
	{
		CREATED = 0,
		READY_TOUCH,
        CLOSE_ANI,
		CLOSED
	}
	/// <summary>
	/// Current popup phase. Update and Close act only in READY_TOUCH, so back presses and close
	/// requests during the opening or closing animation are ignored.
	/// </summary>
	public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

    [Header("Reference")]
	public UILabel m_Label_title = null;
	public GameObject m_sprite_shadow = null;
	
	public GameObject m_group_BGM = null;
	public GameObject m_group_SFX = null;

	public GameObject m_group_NOTI = null;

	public GameObject m_PopupTutorial = null;
    public GameObject m_PopupLanguage = null;


    public UILabel versionNo = null;

    public string m_support_mail = "cs@support.example";

    
    void Start()
	{
		m_UI_SATATE = UI_STATE.CREATED;

		// Sets the On/Off children to the stored options before the first frame is drawn.
		ResetState();

        int app_ver = 0;

        // Only the iPhone player uses the Apple build number; every other platform, the editor
        // included, shows the Google one.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                app_ver = G.BuildSettings.ApkVersion_APPLE;
                break;
            default:
                app_ver = G.BuildSettings.ApkVersion_GOOGLE;
                break;
        }

        int sv = STD.I.m_server_app_ver;

        // For example, build 105 with server version 110 gives "Ver.105(sv.110)".
        versionNo.text = "Ver." + app_ver.ToString() + "(sv." + sv.ToString() + ")";
    }

	void Update()
	{
		switch (m_UI_SATATE)
		{
			case UI_STATE.CREATED:
				// The opening transition counts as finished when the shadow's TweenAlpha component
				// has disabled itself.
				if(m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
				{
					m_UI_SATATE = UI_STATE.READY_TOUCH;
				}
			break;
			case UI_STATE.READY_TOUCH:
			break;
		}

		if(m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			Close();
		}
	}

    public void ShowAchievement()
    {
        G.Platform.Game.ShowAchievementsUi(null);
    }

    public void ShowLeaderboard()
    {
        G.Platform.Game.ShowLeaderboardUi("leaderboard_player_score");
    }


    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
		
	}


    /// <summary>
    /// Receives keys from popups in the form "key|arg1|arg2". The text is split on '|' and
    /// tokens[0] picks the action. Unknown keys, including the failure popup's own button return,
    /// fall through and do nothing.
    /// </summary>
    public void CallBack(string _type)
	{
		Debug.Log("CallBack: " + _type);
        //token1|token2|token3

        string[] tokens = _type.Split('|');
        switch (tokens[0])
		{
		case "ok_소셜_연동실패":
			STM.I.PopupOk(this, this.transform, "연결 실패", "소셜 연동에 실패했습니다.", null, null);
			break;
        // Needs three tokens, as built in Check_Social: the social type and id. The account is
        // reset and logged out first. The pair is then saved so the scene that is reloaded can
        // sign in with it. This discards the current local game.
        case "ok_소셜로_재그인":
            Net_ST.I.ACCOUNT_Init();
            Net_ST.I.Call_Logout(this);
            string social_type = tokens[1];
            string id = tokens[2];
            Net_ST.I.SAVETEXT("SOCIAL_TYPE", social_type);
			Net_ST.I.SAVETEXT("SOCIAL_ID", id);

			UnityEngine.SceneManagement.SceneManager.LoadScene("CiScene");
			break;
		}
	}

	

	

	/// <summary>
	/// Each toggle flips its stored flag and then calls ResetState, so the On/Off sprites never lag
	/// behind the setting.
	/// </summary>
	public void Button_BGM()
	{
		STD.I.OPTION_BGM = !STD.I.OPTION_BGM;
		ResetState();
	}

	public void Button_FX()
	{
		STD.I.OPTION_FX = !STD.I.OPTION_FX;
		ResetState();
	}

	public void Button_NOTI()
	{
		STD.I.OPTION_NOTI = !STD.I.OPTION_NOTI;
		ResetState();
	}

    public void Button_Language()
    {
        Make_Popup(m_PopupLanguage);
    }

    public void Button_Support()
    {
		string _subject = string.Empty;
		string _content = string.Empty;

		// Without a stored login uid, the mail identifies the user by the saved social type and id
		// instead, for example "facebook - 12345".
		string user_id = Net_ST.I.LOADTEXT("LOGIN_UID", string.Empty);
		if (string.IsNullOrEmpty(user_id))
		{
			user_id = Net_ST.I.LOADTEXT("SOCIAL_TYPE", string.Empty) + " - " + Net_ST.I.LOADTEXT("SOCIAL_ID", string.Empty);
		}

		// A Korean system language gets the Korean template and any other language gets the
		// English one. Only Android adds the payment-receipt line to the body.
		if (Application.systemLanguage == SystemLanguage.Korean)
		{
			_subject = EscapeURL("버그 리포트 / 기타 문의사항");
			_content = EscapeURL("________\n\n"
				+ "유저 ID : " + user_id + "\n\n"
				+ "유저 정보: 유저 닉네임 / 이용 국가\n\n"
				+ "Device Model : " + SystemInfo.deviceModel + "\n\n"
				+ "Device OS : " + SystemInfo.operatingSystem + "\n\n"
				+ ((Application.platform == RuntimePlatform.Android) ? "결제 문제: 구글 결제 영수증 번호를 적어주세요." + "\n\n" : "")
				+ "요청 사항: " + "\n\n"
				+ "________");
		}
		else
		{
			_subject = EscapeURL("Bug report / Other inquiry");
			_content = EscapeURL("________\n\n"
				+ "※ Contents in only English writing" + "\n\n"
				+ "User ID : " + user_id + "\n\n"
				+ "User info: Nickname  / country " + "\n\n"
				+ "Device Model : " + SystemInfo.deviceModel + "\n\n"
				+ "Device OS : " + SystemInfo.operatingSystem + "\n\n"
				+ ((Application.platform == RuntimePlatform.Android) ? "Payment issue: Attach a google wallet receipt number." + "\n\n" : "")
				+ "Requests : " + "\n\n"
				+ "________");
		}

		string MailURL = "mailto:" + m_support_mail + "?subject=" + _subject + "&body=" + _content;
		Application.OpenURL(MailURL);
    }

    public void Button_Tutorial()
    {
        Make_Popup(m_PopupTutorial);
    }

    public void Button_Social()
    {
        StartCoroutine(Check_Social());
    }

	/// <summary>
	/// The flow is: authenticate if needed, read the social id, send the link request, wait for the
	/// reply, then show success, a relink offer or an error popup.
	/// </summary>
	private IEnumerator Check_Social()
	{
		string _s_type = "facebook";
		string _s_id = string.Empty;

		if (G.Platform.IsAuth(ServiceType.Facebook) == false)
		{
			// Interactive auth is tried only in the Windows editor, on Android and on iPhone. On
			// other platforms the second IsAuth check fails and the coroutine ends with no popup.
			switch (Application.platform)
			{
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.Android:
				case RuntimePlatform.IPhonePlayer:
					// 인증
					yield return StartCoroutine(ProcessStartAuth(ServiceType.Facebook, (result) =>
					{
						Debug.Log("페북 로그인:" + result.IsSuccess);
					}));
				break;
			}
		}

		// Checked again because the auth attempt may have failed. In that case ProcessStartAuth
		// has already shown the failure popup.
		if (G.Platform.IsAuth(ServiceType.Facebook))
		{
			SocialInfo _info = new SocialInfo();
			yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.Facebook, _info));
			_s_id = _info.Id;
			if (Debug.isDebugBuild)
			{
				STM.I.ShowToast("페북아이디 : " + _s_id, string.Empty);
			}

			if (string.IsNullOrEmpty(_s_id))
			{
				CallBack("ok_소셜_연동실패");
				yield break;
			}

			Net_ST.QueueObj _result = new Net_ST.QueueObj();
			// The request is sent first. Receive_Coroutine then waits for the reply and fills
			// _result.
			Net_ST.I.Call_SocialLink(this, _s_type, _s_id, false);
			yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));

			if (_result.IsError != Net_Util.ERROR_TYPE.NONE)
			{
				switch (_result.m_netType)
				{
					// The id is already linked to another account. Confirming the yes/no popup
					// sends "ok_소셜로_재그인|facebook|<id>" back into CallBack, which switches to that
					// account.
					case MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL:
						{
							STM.I.PopupYesNo(this, transform, "사용중인 소셜아이디", "연결된 계정을 불러올까요?\n주의:현재 진행중인 게임은 소실됩니다.", "CallBack", "ok_소셜로_재그인|" + _s_type + "|" + _s_id, null, null);
						}
						break;
					default:
						Debug.LogWarning("네트워크 에러 Check_Social: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
						STM.I.Default_Event(this, transform, _result.m_netType, _result.m_msg_receive);
						break;
				}
				yield break;
			}

			// A first reply token of "ok" means the link succeeded. Only then is the pair saved
			// locally.
			string _text = _result.m_msg_receive.NextToken();
			if (_text == "ok")
			{
				Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
				Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);

				STM.I.PopupOk(this, transform, "연결 성공", "소셜 계정이 등록되었습니다.", null, null);
			}
			else
			{
				CallBack("ok_소셜_연동실패");
			}
		}
	}

	/// <summary>
	/// Runs the platform auth and invokes the optional callback with the result. After that, on
	/// failure, it shows the link-failure popup through CallBack.
	/// </summary>
	private IEnumerator ProcessStartAuth(ServiceType serviceType, System.Action<AuthResult> completeAction = null)
	{
		AuthResult authResult = new AuthResult();
		yield return StartCoroutine(G.Platform.ProcessAuth(serviceType, authResult));

		if (completeAction != null)
		{
			completeAction.Invoke(authResult);
		}

		if (authResult.IsSuccess == false)
		{
			CallBack("ok_소셜_연동실패");
		}
	}

	private string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

	/// <summary>
	/// The prefab is cloned under this popup at the same scale and one unit nearer in z. Its
	/// UIPanel depth is set 10 above this panel, for example 20 becomes 30, so it draws on top. The
	/// prefab must carry a UIPanel.
	/// </summary>
	private GameObject Make_Popup(GameObject _Prefab)
	{
		GameObject _obj = Object.Instantiate(_Prefab);
		_obj.SetActive(true);
		_obj.transform.parent = this.transform;
		_obj.transform.localScale = this.transform.localScale;
		_obj.transform.localPosition = this.transform.localPosition + new Vector3(0f, 0f, -1f);
		_obj.GetComponent<UIPanel>().depth = this.GetComponent<UIPanel>().depth + 10;

		return _obj;
	}

	/// <summary>
	/// Each group needs children named "On" and "Off". Exactly one of the two is shown, matching
	/// its flag.
	/// </summary>
	private void ResetState()
	{
		m_group_BGM.transform.Find("On").gameObject.SetActive(STD.I.OPTION_BGM);
		m_group_BGM.transform.Find("Off").gameObject.SetActive(!STD.I.OPTION_BGM);

		m_group_SFX.transform.Find("On").gameObject.SetActive(STD.I.OPTION_FX);
		m_group_SFX.transform.Find("Off").gameObject.SetActive(!STD.I.OPTION_FX);

		m_group_NOTI.transform.Find("On").gameObject.SetActive(STD.I.OPTION_NOTI);
		m_group_NOTI.transform.Find("Off").gameObject.SetActive(!STD.I.OPTION_NOTI);
	}

	/// <summary>
	/// Only acts from READY_TOUCH and switches to CLOSE_ANI at once, so repeated calls during the
	/// closing tween do nothing.
	/// </summary>
	public void Close()
	{
		if (m_UI_SATATE != UI_STATE.READY_TOUCH)
			return;

		m_UI_SATATE = UI_STATE.CLOSE_ANI;

		this.GetComponent<UIPlayTween>().Play(true);

		Debug.Log("옵션 닫기 요청");
	}

	/// <summary>
	/// Has no effect until the shadow alpha drops below 0.1. Only then does the popup mark itself
	/// CLOSED and destroy itself.
	/// </summary>
	public void Closed()
	{
		if(m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			m_UI_SATATE = UI_STATE.CLOSED;
			Destroy(gameObject);
		}
	}
}
