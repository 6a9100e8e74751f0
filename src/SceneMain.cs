/*
 * Runs the main menu scene as a staged startup sequence, then acts as the hub for menu buttons and
 * popup callbacks. Update reads m_UI_SATATE every frame and uses SetState to move from CREATED
 * through policy, notice banner, social or guest login, account join, social link and
 * recommended-game checks to READY_TOUCH. Coroutines started by SetState move the stage forward
 * when their network replies arrive. Popups are created under m_PopupParent, and their buttons
 * report back through CallBack with a string key, optionally followed by '|' and user text. Most
 * menu actions do nothing until READY_TOUCH is reached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SceneMain : MonoBehaviour, MonoBehaviour_Event
{
	/// <summary>
	/// Member order matters: Update compares the integer values to pick the stages that fall back
	/// to READY_TOUCH when offline, so inserting a member between CHECK_POLICY and READY_TOUCH
	/// changes that range.
	/// </summary>
	public enum UI_STATE : int
	{
		CREATED = 0,
		CHECK_POLICY,
		CHECK_NOTICE,
		CHECK_LOGIN_SOCIAL,
		CHECK_JOIN,
		CHECK_LOGIN,
		CHECK_SOCIAL,
		CHECK_OTHRTGAME,
		CHECK_ATTENDANCE,
		READY_TOUCH,
	}

	/// <summary>
	/// Current startup stage. It is written by Start and SetState, read every frame by Update, and
	/// checked by the Show_ methods that return early unless it is READY_TOUCH.
	/// </summary>
	public UI_STATE		m_UI_SATATE	= UI_STATE.CREATED;

	/// <summary>
	/// A non-zero child count here counts as "a popup is open": Update then skips its whole body,
	/// and Make_Popup refuses to create another popup.
	/// </summary>
	[Tooltip("팝업을 붙일 부모.")]
	public		GameObject	m_PopupParent;
	
	[Tooltip("팝업프리팹 - 로그인")]
	public		GameObject	m_PopupLogin;
	
	[Tooltip("팝업프리팹 - 출석보상")]
	public		GameObject	m_PopupAttendance;
	
	[Tooltip("팝업프리팹 - 가방")]
	public		GameObject	m_PopupInven;
	
	[Tooltip("팝업프리팹 - 구매")]
	public		GameObject	m_PopupShop;
	[Tooltip("팝업프리팹 - 쿠폰")]
	public		GameObject	m_PopupCoupon;
	
	[Tooltip("팝업프리팹 - 가챠")]
	public		GameObject	m_PopupGacha;
	
	[Tooltip("팝업프리팹 - 랭킹")]
	public		GameObject	m_PopupRanking;
	
	[Tooltip("팝업프리팹 - 탈퇴")]
	public		GameObject	m_PopupLeaveAccount;
	
	[Tooltip("팝업프리팹 - 메일함")]
	public		GameObject	m_PopupMail;
	[Tooltip("팝업프리팹 - 큰배너")]
	public		GameObject	m_PopupBigBanner;
	[Tooltip("팝업프리팹 - 옵션")]
	public		GameObject	m_PopupOption;
	[Tooltip("팝업프리팹 - 정책")]
	public		GameObject	m_PopupPolicy;
	public		GameObject	m_PopupTutorial;
	
	[Tooltip("팝업 - 눈스```무룩이펙트")]
	public		GameObject	m_Eyecatch;
	[Tooltip("우측 상단 메일...카운트")]
	public		GameObject	m_MailCount;
	[Tooltip("우측 상단 돈판넬")]
	public		GameObject	m_MoneyPanel;
	[Tooltip("상단메세지 판넬")]
	public		GameObject	m_top_message;

	public		UILabel		m_nickname;
	public		UILabel		m_stage_now;
	public		GameObject	m_Gem;

	public FbNativeAdCover FbNativeAdCover;

	/// <summary>
	/// Connection state from the previous READY_TOUCH frame. It detects the moment the connection
	/// comes back, so money is requested once per reconnect instead of every frame.
	/// </summary>
	bool m_lastConnectState;
	
	// Use this for initialization
	void Start ()
	{
		G.Init();
		//서버 접속 시도
		Net_ST.I.Connect(isBackCheck:true, callback:this);
		Net_ST.I.Regist_AlertForm(this);
		STD.I.m_isView_MainPolicy = VIEW_STATE.NONE;

		m_UI_SATATE	= UI_STATE.CREATED;

		FbNativeAdObject.Attach (FbNativeAdCover, "페이스북 커버 테스트", null);

		STM.I.PopupEyecatch (m_PopupParent.transform, false);
	}

	/// <summary>
	/// Handles server messages sent to this scene. The mail-admin reply counts as a success only
	/// when its first token is exactly "ok".
	/// </summary>
	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
		switch(_msg_type)
		{
		case MSG_TYPE.MAIL_ADMIN:
			switch(_msg.NextToken())
			{
			default :	STM.I.PopupOk(this, m_PopupParent.transform, "메일발송 실패",	"서버에 문의 메일이 설정되어있지 않습니다.",	null, null);	break;
			case "ok" :	STM.I.PopupOk(this, m_PopupParent.transform, "문의메일 발송성공",	"빠른시일내 답변 드리겠습니다.",				null, null);	break;
			}
			break;
		case MSG_TYPE.SERVER_ALERT:
			// The tween is played, rewound to its start and played forward again, so the top
			// banner restarts its slide even if a previous alert is still animating.
			m_top_message.GetComponent<TweenPosition>().PlayForward();
			m_top_message.GetComponent<TweenPosition>().ResetToBeginning();
			m_top_message.GetComponent<TweenPosition>().Play(is_forward:true);
			m_top_message.transform.Find("Label").GetComponent<UILabel>().text	= _msg.NextToken();
			break;
		// These three types are ignored here rather than passed to STM.I.Default_Event.
		// Check_Login_Social and Check_Social inspect them on their own QueueObj results.
		case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
			break;
		case MSG_TYPE.SERVER_MSG_LOG_OUT_FIRST:
			break;
		case MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL:
			break;
		default:
			STM.I.Default_Event(this, m_PopupParent.transform, _msg_type, _msg);
			break;
		}
	}
	
	/// <summary>
	/// Only the text before the first '|' chooses the case, so "ok_건의한다|slow" matches "ok_건의한다" and
	/// "slow" is the payload. Null or empty keys return at once, and unknown keys do nothing.
	/// </summary>
	public void CallBack(string _type)
	{
		Debug.Log("CallBack: "+_type);
		if(string.IsNullOrEmpty(_type)) return;

		switch(_type.Split('|')[0])
		{
		case "ok_별점평가":
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.pelnono.pps_g");	break;

		case "ok_추천게임창닫음":
			STD.I.m_isView_MainOthergame = VIEW_STATE.OPENED;
			break;

		case "ok_튜토리얼종료":
			Debug.LogWarning("게임 코어 씬으로 이동합니다.");
			STM.I.PopupEyecatch(m_PopupParent.transform, true, "game_scene");
			break;

		case "ok_게임종료":		Net_ST.I.Exit();									Application.Quit();		break;
		case "ok_게임종료취소":								break;
		case "ok_로고로이동":	SceneManager.LoadScene("CiScene");					break;
		case "ok_탈퇴한다":		Make_Popup(m_PopupLeaveAccount, false);				break;
		case "ok_문의한다":								break;
		case "ok_건의한다":
			// The payload is everything after the first '|'. With no '|', IndexOf gives -1 and
			// Substring(0) returns the whole key.
			string	_newString	= _type.Substring(_type.IndexOf('|')+1);
			Debug.Log("내용전달 : " + _newString);
			Net_ST.I.Call_MailAdmin(this, "건의합니다", _newString, "신고");
			break;

		case "ok_닉네임변경_입력":
			// Opens a text-entry popup whose confirm button returns "ok_닉네임변경_요청|<entered text>",
			// which the next case handles.
			STM.I.PopupText(this, m_PopupParent.transform, "CallBack", "ok_닉네임변경_요청", "닉네임 설정", string.Empty, "변경할 닉네임", false);
			break;
			
		case "ok_닉네임변경_요청":
			string	_newData	= _type.Substring(_type.IndexOf('|')+1);
			StartCoroutine(Call_NickChange(_newData));
			break;

		// Sets both the view state, so Show_Policy advances to CHECK_NOTICE on the next frame, and
		// MAINMENU_POLICY, which Show_Policy checks to skip the popup on later visits.
		case "ok_약관동의":		STD.I.m_isView_MainPolicy = VIEW_STATE.OPENED;
								STD.I.MAINMENU_POLICY = true;
								break;
		// A refusal never sets the policy to OPENED. The OK popup's callback "ok_로고로이동" loads
		// "CiScene" instead.
		case "ok_약관거부":
			STM.I.PopupOk(this, m_PopupParent.transform,
			              "게임진행 안내", "약관 동의가 필요합니다.\r\n게임을 종료합니다.",
			              "CallBack", "ok_로고로이동");
			break;
		case "ok_전면팝업종료":
			// Setting OPENED lets the matching Show_ method, which Update calls every frame,
			// advance the stage.
			STD.I.m_isView_MainNotice = VIEW_STATE.OPENED;
			break;
		case "ok_출석보상팝업종료":
			STD.I.m_isView_MainAttendance = VIEW_STATE.OPENED;
			break;

		case "ok_내부오퍼월팝업종료":
			STD.I.m_isView_MainOthergame = VIEW_STATE.OPENED;
			break;
		case "ok_소셜로그인시도":
			// Also reached from Check_Social after it logs out and saves a social id that is
			// already in use, so login restarts with that id.
			SetState(UI_STATE.CHECK_LOGIN_SOCIAL);
			break;
		default:										break;
		}
		
	}

	/// <summary>
	/// Records the stage and starts that stage's one-time work. Stages with no case body are driven
	/// every frame by Update instead. Debug builds show the stage name as a toast.
	/// </summary>
	void SetState(UI_STATE _satate)
	{
		if(Debug.isDebugBuild)	STM.I.ShowToast(_satate.ToString(), string.Empty);
		m_UI_SATATE	= _satate;
		switch(m_UI_SATATE)
		{
		case UI_STATE.CREATED:												break;
		case UI_STATE.CHECK_POLICY:											break;
		case UI_STATE.CHECK_NOTICE:											break;
		case UI_STATE.CHECK_LOGIN_SOCIAL :	StartCoroutine(Check_Login_Social());		break;
		case UI_STATE.CHECK_JOIN:
			// A successful quick join goes on to CHECK_LOGIN. A failed one jumps to READY_TOUCH,
			// so the menu is still reachable without an account.
			StartCoroutine(
				Net_ST.I.QUICK_JOIN(
					(result) => { SetState(result.IsSuccess ? UI_STATE.CHECK_LOGIN : UI_STATE.READY_TOUCH); } ));	break;
		case UI_STATE.CHECK_LOGIN:			StartCoroutine(Check_Login());				break;
		case UI_STATE.CHECK_SOCIAL:			StartCoroutine(Check_Social());				break;
		case UI_STATE.CHECK_OTHRTGAME:										break;
		case UI_STATE.CHECK_ATTENDANCE:										break;
		case UI_STATE.READY_TOUCH:
			// Stored before data loading starts, so any later launch sees "false".
			Net_ST.I.SAVETEXT("IS_FIRST_PLAY", "false");
			StartCoroutine(ReadyTouchRoutine());
			break;
		default:															break;
		}
	}

	/// <summary>
	/// Shows a loading popup while all data and stage data are read and WeekAttendCheck runs, then
	/// destroys it.
	/// </summary>
	IEnumerator ReadyTouchRoutine()
	{
		GameObject go = STM.I.PopupLoading(m_PopupParent.transform);
		yield return Singleton<DataManager>.Instance.ReadAllDataRoutine();
		Singleton<DataManager>.Instance.ReadStageData();
		yield return WeekAttendCheck();
		Destroy(go);
	}

	/// <summary>
	/// Guarded by checkedOnce, so it runs at most once per SceneMain instance. It returns right
	/// after starting OFF_Load without waiting for it, so the reward decision can finish after the
	/// loading popup is gone.
	/// </summary>
	IEnumerator WeekAttendCheck()
	{
		if (checkedOnce) yield break;
		checkedOnce = true;
		var dict = new Dictionary<string, string>();
		dict.Add("last_week", "0");
		StartCoroutine (Net_ST.I.OFF_Load (dict, () => {
			long lastTime = 0;
			// A missing or unparsable value leaves lastTime at 0. DateTime(0) is year 1, so a
			// first run always passes the check below.
			try { lastTime = long.Parse (dict ["last_week"]); }
			catch {}
			System.DateTime lastDate = new System.DateTime(lastTime);
			System.DateTime now = System.DateTime.Now;
			// While the saved deadline is still in the future, nothing happens.
			if (lastDate <= now)
			{
				// Worked example: Saturday 13:00 is past the 12:30 cutoff, so 7 days are added,
				// the loop does not move, and the deadline is the following Saturday 12:30.
				// Saturday 10:00 keeps today. On Wednesday the loop advances 3 days.
				if (now.DayOfWeek == System.DayOfWeek.Saturday && (now.Hour > 12 || (now.Hour == 12 && now.Minute >= 30)))
				{
					now = now.AddDays(7);
				}

				while (now.DayOfWeek != System.DayOfWeek.Saturday) now = now.AddDays(1);

				// Only the date is kept; the deadline time is always 12:30:00 local.
				var nextDate = new System.DateTime(now.Year, now.Month, now.Day, 12, 30, 0);
				// On the first run only the deadline is stored. Later runs also add 100 to the gem
				// count and show the reward popup once the save completes.
				if (lastTime <= 0)
				{
					var save = new Dictionary<string, string> ();
					save.Add ("last_week", nextDate.Ticks.ToString());
					StartCoroutine (Net_ST.I.OFF_Save (save, null));
				}
				else
				{
					var save = new Dictionary<string, string> ();
					save.Add("last_week", nextDate.Ticks.ToString());
					save.Add("gem", (100 + Net_ST.I.INVEN_GEM).ToString());
					StartCoroutine (Net_ST.I.OFF_Save (save, () => {
						STM.I.PopupOk (this, m_PopupParent.transform, STM.I.Trans("보상 받기"), (100 + STM.I.Trans(" Stars")));
					}));
				}
			}
		}));
	}

	void Update()
	{
		// While any popup is open, the stages, the Escape handling and the nickname sync all
		// pause, so each popup-driven stage waits for its popup to close.
		if(m_PopupParent.transform.childCount != 0)	return;	// 강제체크하는 구간에서는 Exit 팝업을 막지않는다

		//커넥팅 체크 (오프라인 예외처리)
		if((int)UI_STATE.CHECK_POLICY < (int)m_UI_SATATE && (int)m_UI_SATATE < (int)UI_STATE.READY_TOUCH && !Net_ST.I.IsConnect())
		{
			if(Debug.isDebugBuild)	STM.I.ShowToast("[오프라인 감지] READY_TOUCH 상태로 변환", string.Empty);
			SetState(UI_STATE.READY_TOUCH);
		}

		switch(m_UI_SATATE)
		{
		// CREATED advances on the first frame. The policy, notice and other-game stages call their
		// Show_ method every frame, which creates the popup once (NONE to SHOWING) and advances
		// after the callback sets OPENED. The login stages are driven by coroutines, so they do
		// nothing here.
		case UI_STATE.CREATED:			SetState(UI_STATE.CHECK_POLICY);		break;
		case UI_STATE.CHECK_POLICY:		Show_Policy();							break;
		case UI_STATE.CHECK_NOTICE:		Show_BigBanner();						break;
		case UI_STATE.CHECK_LOGIN_SOCIAL :									break;
		case UI_STATE.CHECK_JOIN:											break;
		case UI_STATE.CHECK_LOGIN:											break;
		case UI_STATE.CHECK_SOCIAL:											break;
		case UI_STATE.CHECK_OTHRTGAME:	Show_Othergame();						break;
		case UI_STATE.CHECK_ATTENDANCE:	SetState(UI_STATE.READY_TOUCH);			break;
		case UI_STATE.READY_TOUCH:
			// m_lastConnectState starts false, so Call_InvenMoney fires on the first connected
			// READY_TOUCH frame and again after each reconnect.
			bool isCur = Net_ST.I.IsConnect ();
			if (isCur && !m_lastConnectState) {
				Net_ST.I.Call_InvenMoney (null);
			}
			m_lastConnectState = isCur;
			break;
		default:	break;
		}
		
		if(m_UI_SATATE == UI_STATE.READY_TOUCH)
		{
			// Escape opens the exit confirmation, whose buttons return "ok_게임종료" or "ok_게임종료취소" to
			// CallBack.
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				for(byte i=0 ; i<m_PopupParent.transform.childCount ; i++)
					if(Debug.isDebugBuild)	STM.I.ShowToast(i + " : " + m_PopupParent.transform.GetChild(i).name, string.Empty);
				if(m_PopupParent.transform.childCount == 0)
				{
					var go =
						STM.I.PopupExit(this, m_PopupParent.transform, "게임 종료", "게임을 종료 하시겠습니까?",
						                    "CallBack", "ok_게임종료",
						                    "CallBack", "ok_게임종료취소",
						                    ScriptPopupExit.POPUP_TYPE.EXIT);
					go.transform.parent = m_PopupParent.transform;
				}
			}
		}

		// 변수 상시 동기화
		if(STD.I.m_myNick != m_nickname.text)
		{
			// Copies STD.I.m_myNick whenever it differs from the label, which picks up nicknames
			// set by Check_Login_Social or Call_NickChange.
			m_nickname.enabled	= false;
			m_nickname.text		= STD.I.m_myNick;
			m_nickname.enabled	= true;
		}
	}
	
	//스윙실행 관련-------------------
	IEnumerator Check_Login_Social()
	{
		// Uses saved SOCIAL_TYPE and SOCIAL_ID when present. With no saved type but a saved
		// LOGIN_UID, it goes to guest login. Otherwise, on Android or iPhone, it runs platform
		// auth and saves any id that differs from the stored one.
		string		_s_type	= Net_ST.I.LOADTEXT("SOCIAL_TYPE", string.Empty);
		string		_s_id	= Net_ST.I.LOADTEXT("SOCIAL_ID", string.Empty);

		if(string.IsNullOrEmpty(_s_type))
		{
			// 게스트 모드입니다.
			if(!string.IsNullOrEmpty(Net_ST.I.LOADTEXT("LOGIN_UID", string.Empty)))
			{
				Debug.LogWarning("Check_Login_Social 진행중에 소셜이 빈값이라 조인하려했지만 게스트계정이발견되어 로그인으로 이동");
				SetState(UI_STATE.CHECK_LOGIN);
				yield break;
			}
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				// 구글 로그인 시도
				if(!G.Platform.IsAuth(ServiceType.Google))
				{
					yield return StartCoroutine(ProcessStartAuth(ServiceType.Google, result => Debug.Log("구글 로그인:" + result.IsSuccess))); // 로그인 및 인증
				}
				// 구글 로그인 완료시
				if(G.Platform.IsAuth(ServiceType.Google))
				{
					SocialInfo _info = new SocialInfo();
					yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.Google, _info));
					
					if(_s_id != _info.Id)
					{
						//ID가 기존과 다르다면 갱신하라
						_s_type	= "google";
						_s_id	= _info.Id;
						Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
						Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
					}
				}
				break;
			case RuntimePlatform.IPhonePlayer:
				// 게임센터 로그인 시도
				if(!G.Platform.IsAuth(ServiceType.GameCenter))
				{
					yield return StartCoroutine(ProcessStartAuth(ServiceType.GameCenter, result => Debug.Log("게임센터 로그인:" + result.IsSuccess)));	// 로그인 및 인증
				}
				// 게임센터 로그인 완료시
				if(G.Platform.IsAuth(ServiceType.GameCenter))
				{
					SocialInfo _info = new SocialInfo();
					yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.GameCenter, _info));
					
					if(_s_id != _info.Id)
					{
						//ID가 기존과 다르다면 갱신하라
						_s_type	= "gamecenter";
						_s_id	= _info.Id;
						Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
						Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
					}
				}
				break;
			}
		}

		// If there is still no social type, for example on other platforms or after auth fails, it
		// falls back to guest login.
		if(string.IsNullOrEmpty(_s_type))
		{
			SetState(UI_STATE.CHECK_LOGIN);
			yield break;
		}
		else
		{
			// The build tag sent with the login depends only on the runtime platform; any other
			// platform uses "pc_web".
			string _apkType = string.Empty;
			switch(Application.platform)
			{
			case RuntimePlatform.Android:	_apkType = "android_free";		break;
			case RuntimePlatform.IPhonePlayer:	_apkType = "ios_free";		break;
			default:						_apkType = "pc_web";			break;
			}
			Net_ST.QueueObj _result = new Net_ST.QueueObj();
			Net_ST.I.Call_SocialLogin(this, _s_type, _s_id, string.Empty, _apkType);
			yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
			if(_result.IsError != Net_Util.ERROR_TYPE.NONE)
			{
				// An unknown social id leads to CHECK_JOIN. Any other error gets default handling
				// plus an OK popup whose callback returns to "CiScene".
				if(_result.m_netType == MSG_TYPE.SERVER_MSG_NOT_FOUND_ID)
				{
					SetState(UI_STATE.CHECK_JOIN);
				}
				else
				{
					Debug.LogError("네트워크 에러 Check_Login_2: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
					STM.I.Default_Event(this, m_PopupParent.transform, _result.m_netType, _result.m_msg_receive);
					STM.I.PopupOk(this, m_PopupParent.transform, "소셜 로그인 실패", "게임을 재시작 합니다.", "CallBack", "ok_로고로이동");
				}
				yield break;
			}
			Debug.Log("로그인 - " + _result.m_msg_receive.GetText());
			// --------------- LitToken ---------------
			_result.m_msg_receive.Skip(4);
			STD.I.m_myNick	= _result.m_msg_receive.NextToken();
			// ------- Private Data Write --------
			_result.m_msg_receive.Skip(6);
			string		_newMail	= _result.m_msg_receive.NextToken();
			m_MailCount.SetActive(_newMail != "0");
			m_MailCount.transform.Find("Label").GetComponent<UILabel>().text	= _newMail;
			// -----------------------------------
			SetState(UI_STATE.CHECK_OTHRTGAME);
		}
	}

	IEnumerator Check_Login()
	{
		// Quick login is started but not awaited; only a failure acts, by moving to CHECK_JOIN.
		// The offline-load callback below moves to CHECK_SOCIAL regardless of the login result, so
		// either callback may set the stage.
		StartCoroutine(Net_ST.I.QUICK_LOGIN(result=>
		{
			if(!result.IsSuccess)	SetState(UI_STATE.CHECK_JOIN);
		}));
		// The badge uses STD.I.m_myNewMail as it stands when this line runs, which may be before
		// the quick login has finished.
		m_MailCount.SetActive(STD.I.m_myNewMail != "0");
		m_MailCount.transform.Find("Label").GetComponent<UILabel>().text	= STD.I.m_myNewMail;

		StartCoroutine(Net_ST.I.OFF_Load(null, () =>
    	{
        	SetState(UI_STATE.CHECK_SOCIAL);
    	}));
		yield break;
	}
	
	IEnumerator Check_Social()
	{
		// Tries to link the platform account to the current login when auth yields an id different
		// from the saved one. Every path that does not restart social login ends in
		// CHECK_OTHRTGAME.
		string			_s_type	= Net_ST.I.LOADTEXT("SOCIAL_TYPE", string.Empty);
		string			_s_id	= Net_ST.I.LOADTEXT("SOCIAL_ID", string.Empty);
		SocialInfo		_info	= new SocialInfo();
		bool			_is_LinkNow	= false;
		switch(Application.platform)
		{
		case RuntimePlatform.Android:
			// 구글 로그인 시도
			if(!G.Platform.IsAuth(ServiceType.Google))
			{
				yield return StartCoroutine(ProcessStartAuth(ServiceType.Google, result => Debug.Log("구글 로그인:" + result.IsSuccess)));	// 로그인 및 인증
			}
			// 구글 로그인 완료시
			if(G.Platform.IsAuth(ServiceType.Google))
			{
				yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.Google, _info));
				
				if(_s_id != _info.Id)
				{
					//ID가 기존과 다르다면 갱신하라
					_is_LinkNow	= true;
					_s_type	= "google";
					_s_id	= _info.Id;
				}
			}
			break;
		case RuntimePlatform.IPhonePlayer:
			// 게임센터 로그인 시도
			if(!G.Platform.IsAuth(ServiceType.GameCenter))
			{
				yield return StartCoroutine(ProcessStartAuth(ServiceType.GameCenter, result => Debug.Log("구글 로그인:" + result.IsSuccess)));	// 로그인 및 인증
			}
			// 게임센터 로그인 완료시
			if(G.Platform.IsAuth(ServiceType.GameCenter))
			{
				yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.GameCenter, _info));

				if(_s_id != _info.Id)
				{
					//ID가 기존과 다르다면 갱신하라
					_is_LinkNow	= true;
					_s_type	= "gamecenter";
					_s_id	= _info.Id;
				}
			}
			break;
		}
		
		if(_is_LinkNow)
		{
			Net_ST.QueueObj _result = new Net_ST.QueueObj();
			Net_ST.I.Call_SocialLink(this, _s_type, _s_id, false);
			yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
			if(_result.IsError != Net_Util.ERROR_TYPE.NONE)
			{
				// If the id already belongs to another account, this logs out, resets account
				// data, saves that social id and restarts at CHECK_LOGIN_SOCIAL to log into it. If
				// the logout fails, it continues to CHECK_OTHRTGAME.
				if(_result.m_netType == MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL)
				{
					Net_ST.I.Call_Logout(this);
					yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
					if(_result.IsError == Net_Util.ERROR_TYPE.NONE)
					{
						Net_ST.I.ACCOUNT_Init();
						Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
						Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
						CallBack("ok_소셜로그인시도");
						yield break;
					}
				}
				else
				{
					Debug.LogError("네트워크 에러 Check_Social: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
					STM.I.Default_Event(this, m_PopupParent.transform, _result.m_netType, _result.m_msg_receive);
				}
			}
			else
			{
				string	_callType	= _result.m_msg_receive.NextToken();
				// The ids are saved only when the server answers "ok"; any other answer is only
				// logged.
				if(_callType == "ok")
				{
					Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
					Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
				}
				else
				{
					Debug.Log("소셜 연결 실패:" + _callType);
				}
			}
		}
		SetState(UI_STATE.CHECK_OTHRTGAME);
	}
	/// <summary>
	/// Runs G.Platform.ProcessAuth to completion and then passes its AuthResult to completeAction.
	/// Callers check IsAuth again themselves afterwards.
	/// </summary>
	IEnumerator ProcessStartAuth(ServiceType serviceType, System.Action<AuthResult> completeAction = null)
	{
		AuthResult authResult = new AuthResult();
		yield return StartCoroutine(G.Platform.ProcessAuth(serviceType, authResult));
		if(completeAction != null)
		{
			completeAction(authResult);
		}
	}
	
	IEnumerator Call_NickFind()
	{
		// Does nothing while the socket state is INVALIDATE. Otherwise it fetches the "nick" value
		// and offers a change, whose confirm leads to "ok_닉네임변경_입력".
		if(Net_ST.I.Get_State() == SOCKET_STATE.INVALIDATE)	yield break;
		Net_ST.QueueObj _result = new Net_ST.QueueObj();
		Net_ST.I.Call_PrivateValGet(this, "nick");
		yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
		if(_result.IsError != Net_Util.ERROR_TYPE.NONE)
		{
			Debug.LogError("네트워크 에러 Check_PrivateVal_FOR_TEST: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
			STM.I.Default_Event(this, m_PopupParent.transform, _result.m_netType, _result.m_msg_receive);
			yield break;
		}
		string	_nick	= _result.m_msg_receive.NextToken();
		STM.I.PopupYesNo(this, m_PopupParent.transform, "개인변수[닉] 작업 요령", "현재 닉네임 : [" + _nick + "]?\n닉네임을 변경할까요?", "CallBack", "ok_닉네임변경_입력", null, null);
	}
	
	IEnumerator Call_NickChange(string _nick)
	{
		Debug.Log("변경할 닉네임 : " + _nick);
		Net_ST.QueueObj _result = new Net_ST.QueueObj();
		Net_ST.I.Call_PrivateValSet(this, "nick", _nick);
		yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
		if(_result.IsError != Net_Util.ERROR_TYPE.NONE)
		{
			Debug.LogError("네트워크 에러 Check_PrivateVal_FOR_TEST: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
			STM.I.Default_Event(this, m_PopupParent.transform, _result.m_netType, _result.m_msg_receive);
			yield break;
		}
		// The local nickname changes only after the server accepts the new value, and Update then
		// refreshes the label.
		STD.I.m_myNick		= _nick;
		Debug.Log("변경한 닉네임 : " + _nick);
		STM.I.PopupOk(this,	m_PopupParent.transform, "닉네임 변경 완료", "[" + _nick + "]", null, null);
	}

    bool checkedOnce;
	//-----------------------

	public void Login_Sucess(MSG_paser _myData)
	{
		Debug.Log("로그인 - " + _myData.GetText());
		// --------------- LitToken ---------------
		_myData.Skip(11);
		string		_newMail	= _myData.NextToken();
		m_MailCount.SetActive(_newMail != "0");
		m_MailCount.transform.Find("Label").GetComponent<UILabel>().text	= _newMail;
		// -----------------------------------
	}
	
	public void Show_Policy()
	{
		// Called every frame during CHECK_POLICY. The popup appears only when the system language
		// is Korean and the policy has not been accepted; everyone else goes straight to
		// CHECK_NOTICE. SHOWING waits for the callback.
		switch(STD.I.m_isView_MainPolicy)
		{
		case VIEW_STATE.NONE:
			if(Application.systemLanguage == SystemLanguage.Korean && !STD.I.MAINMENU_POLICY)
			{
				GameObject	_popup	= Make_Popup(m_PopupPolicy, false);
				_popup.GetComponent<ScriptPopupPolicy>().Init_Callback(this, "CallBack", "ok_약관동의", "ok_약관거부");
				STD.I.m_isView_MainPolicy = VIEW_STATE.SHOWING;
			}
			else	SetState(UI_STATE.CHECK_NOTICE);
			break;
		case VIEW_STATE.OPENED :
			SetState(UI_STATE.CHECK_NOTICE);
			break;
		default: break;
		}
	}
	
	public void Show_BigBanner()
	{
		// Follows the same NONE/SHOWING/OPENED pattern. Start does not reset this state, so it is
		// only shown again if something else sets it back to NONE.
		switch(STD.I.m_isView_MainNotice)
		{
		case VIEW_STATE.NONE:
			Make_Popup(m_PopupBigBanner, false).GetComponent<ScriptPopupBannerBig>().Init_Callback(this, "CallBack", "ok_전면팝업종료");
			STD.I.m_isView_MainNotice = VIEW_STATE.SHOWING;
			break;
		case VIEW_STATE.OPENED :
			SetState(UI_STATE.CHECK_LOGIN_SOCIAL);
			break;
		default: break;
		}
	}
	
	public void Show_Tutorial()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)	return;
		// Goes through CallBack so the eyecatch transition to "game_scene" is handled in one
		// place.
		CallBack("ok_튜토리얼종료");
	}
	
	public void Show_Othergame()
	{
		// Same pattern as Show_Policy; OPENED moves on to CHECK_ATTENDANCE.
		switch(STD.I.m_isView_MainOthergame)
		{
		case VIEW_STATE.NONE:
			Show_Othergame_Must();
			STD.I.m_isView_MainOthergame = VIEW_STATE.SHOWING;
			break;
		case VIEW_STATE.OPENED :
			SetState(UI_STATE.CHECK_ATTENDANCE);
			break;
		default: break;
		}
	}
	
	public void Show_Othergame_Must()
	{
		// Both buttons return the same key, so either one closes the popup and marks it OPENED.
		STM.I.PopupExit(this, m_PopupParent.transform, "추천 게임", "---",
		                    "CallBack", "ok_추천게임창닫음",
		                    "CallBack", "ok_추천게임창닫음",
		                    ScriptPopupExit.POPUP_TYPE.OTHERS);
	}
	
	public void Show_Attendence()
	{
		switch(STD.I.m_isView_MainAttendance)
		{
		case VIEW_STATE.NONE:
			Make_Popup(m_PopupAttendance, false).GetComponent<ScriptPopupAttendance>().Init_Callback(this, "CallBack", "ok_출석보상팝업종료");
			STD.I.m_isView_MainAttendance = VIEW_STATE.SHOWING;
			break;
		case VIEW_STATE.OPENED :
			// The rating prompt shows only when m_attendanceCount is positive and
			// GIVE_ME_FIVE_STAR is still "false". It is saved as "true" at once, so the prompt
			// appears at most once whatever the answer.
			SetState(UI_STATE.READY_TOUCH);
			if(STD.I.m_attendanceCount > 0)
			{
				if(Net_ST.I.LOADTEXT("GIVE_ME_FIVE_STAR", "false") == "false")
				{
					STM.I.PopupYesNo(this, m_PopupParent.transform, "별점 평가", "고객님의 따듯한 평가는\n저희에게 큰 응원이됩니다.", "CallBack", "ok_별점평가", null, null);
					Net_ST.I.SAVETEXT("GIVE_ME_FIVE_STAR", "true");
				}
			}
			break;
		default: break;
		}
	}
	
	public void UnlockAll()
	{
		GameObjectCommands.Clear(null);
	}
	
	public void Show_Mail()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)	return;
		Make_Popup(m_PopupMail, false);
	}
	
	public void Show_Inven()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)	return;
		Make_Popup(m_PopupInven, false);
	}
	
	public void Show_Coupon()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)	return;
		Make_Popup(m_PopupCoupon, false);
	}
	
	public void Show_Shop()
	{
		// Also requires a socket state other than INVALIDATE. Make_Popup returns null while
		// another popup is open, so the gem label is linked only when the shop was actually
		// created.
		if(m_UI_SATATE != UI_STATE.READY_TOUCH || Net_ST.I.Get_State() == SOCKET_STATE.INVALIDATE)	return;
		GameObject	_go	= Make_Popup(m_PopupShop, false);
		if(_go != null) _go.GetComponent<ScriptPopupShopLite>().Link_Label(m_Gem);
	}
	
	public void Show_Option()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)	return;
		Make_Popup(m_PopupOption, false);
	}
	
	public void Show_Message()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)	return;
		Debug.Log("메세지보내기 팝업");
		var url = "https://goo.gl/XPZrmj";
		// Shares translated text with the link appended; it only runs in READY_TOUCH.
		Device.ShareText (STM.I.Trans("루팡 메이즈"), STM.I.Trans("스릴 넘치는 본격 하드보일드 미로탈출게임!\r\n1,600개의 미로가 당신을 기다립니다.\r\n지금 시작하세요.") + " " + url);
	}
	
	public void Show_Achievement()
	{
		// The loading popup is created before the stage check, so the early return must destroy
		// it. Without auth, it authenticates first and then opens achievements whatever the auth
		// result.
		GameObject go = STM.I.PopupLoading(m_PopupParent.transform);
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)
		{
			Destroy(go);
			return;
		}
		Debug.Log("업적창 호출");
		if(G.Platform.IsAuth(G.Platform.GameType))
		{
			G.Platform.Game.ShowAchievementsUi(null);
			Destroy(go);
		}
		else
		{
			StartCoroutine(ProcessStartAuth(G.Platform.GameType, result => 
				{
					Debug.Log ("구글 로그인:" + result.IsSuccess);
					G.Platform.Game.ShowAchievementsUi(null);
					Destroy(go);
				}));
		}
	}
	
	IEnumerator Dec_Heart2()
	{
		Net_ST.QueueObj _result = new Net_ST.QueueObj();
		Net_ST.I.Clear_Coroutine (this);
		// Sends -1 on "heart2". Only a server success grants 30 gems through WealthManager and
		// shows the reward popup, which is found by the "PopupParent" tag rather than through
		// m_PopupParent.
		Net_ST.I.Call_PrivateValAdd(this, "heart2", -1);
		yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
		if(_result.IsError != Net_Util.ERROR_TYPE.NONE)
		{
			Debug.LogError("네트워크 에러 Dec_Heart2: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
			STM.I.Default_Event(this, GameObject.FindGameObjectWithTag("PopupParent").transform, _result.m_netType, _result.m_msg_receive);
			yield break;
		}
		Singleton<WealthManager>.Instance.GainGem(30);
		string body = STM.I.Trans("리워드 동영상 광고\r\n보상: ★30");
		STM.I.PopupOk(this, GameObject.FindGameObjectWithTag("PopupParent").transform, "알림", body);
	}

	public void Show_Gacha()
	{
		Debug.Log("광고 버튼 클릭");
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)	return;

		// In the Windows editor the ad is skipped and the reward request is sent directly.
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			StartCoroutine (Dec_Heart2 ());
			return;
		}

		StartCoroutine(G.Ads.RewardVideoAd.ProcessShow(isSuccess =>
		{
			if(isSuccess)
			{
				Debug.Log("광고 성공");
				StartCoroutine (Dec_Heart2 ());
			}
			else
			{
				GameObject go =
					STM.I.PopupOk(this, GameObject.FindGameObjectWithTag("PopupParent").transform, "알림", STM.I.Trans("리워드 동영상 광고\r\n시청 실패"));
				// The failure popup gets unit scale and its UIPanel depth raised by 100 so it
				// sorts above panels with lower depth.
				go.transform.localScale = new Vector3(1f, 1f, 1f);
				go.GetComponent<UIPanel>().depth += 100;
				Debug.Log("광고 실패");
			}
		}, "동영상 광고 - 무료상자"));
	}
	
	public void Show_Ranking()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH || Net_ST.I.Get_State() == SOCKET_STATE.INVALIDATE)	return;
		// Ranking needs a nickname; without one, the nickname entry popup opens instead.
		if(string.IsNullOrEmpty(STD.I.m_myNick))
		{
			CallBack("ok_닉네임변경_입력");
			return;
		}
		GameObject	_go	= Make_Popup(m_PopupRanking, false);
		if(_go != null) _go.GetComponent<ScriptPopupRanking>().Init("주간 랭킹", "score_week");
	}
	
	public void Show_Test()
	{
		SceneManager.LoadScene("MainTestScene");
	}
	
	public void Show_Test_OffLine_GET()
	{
		Dictionary<string, string>		_data	= new Dictionary<string, string>();
		_data.Add("gem",			"50");
		_data.Add("mission_daily",	string.Empty);
		_data.Add("EpisodeData",	string.Empty);
		// OFF_Load is given keys with default values and the same dictionary is printed in the
		// callback, which is also how WeekAttendCheck reads loaded values.
		StartCoroutine(Net_ST.I.OFF_Load(_data,
		                                 () => { string _print = "[GET]";
			                                     foreach(string _k in _data.Keys)	_print	+= "  [" + _k + ":" + _data[_k] + "]";
			                                     Debug.LogWarning(_print); }));
	}
	
	public void Show_Test_OffLine_SET()
	{
		Dictionary<string, string>		_data	= new Dictionary<string, string>();
		_data.Add("gem",			Net_ST.I.INVEN_GEM.ToString());
		_data.Add("mission_daily",	string.Empty);
		_data.Add("EpisodeData",	string.Empty);
		StartCoroutine(Net_ST.I.OFF_Save(_data,
		                                 () => { string _print = "[SET]";
			                                     foreach(string _k in _data.Keys)	_print	+= "  [" + _k + ":" + _data[_k] + "]";
			                                     Debug.LogWarning(_print); }));
	}
	
	public void Show_Login()
	{
		GameObject go = Make_Popup(m_PopupLogin, false);
		if(go != null) go.GetComponent<ScriptPopupLogin>().m_title = this;
	}

	public void Show_BigBanner_reset()
	{
		Net_ST.I.SAVETEXT("BIG_BANNER_OFFTIME", string.Empty);
	}
	
	public void Show_LeaveAccount()
	{
		// Leaving the account takes two steps: "ok_탈퇴한다" from this yes/no popup opens the
		// leave-account prefab through Make_Popup.
		STM.I.PopupYesNo(this, m_PopupParent.transform, "안내", "계정 탈퇴를 진행하시겠습니까?\n탈퇴를 결정하신 이후 철회는 불가능합니다.", "CallBack", "ok_탈퇴한다", null, null);
	}
	
	public void Show_SandMail()
	{
		// The confirm button returns "ok_건의한다|<text>", which CallBack sends with Call_MailAdmin;
		// Event reports the MAIL_ADMIN reply.
		STM.I.PopupText(this, m_PopupParent.transform, "CallBack", "ok_건의한다", "신고및 건의", "이런점이 불만 입니다.", "신고및 건의사항을 적어주세요", true);
	}
	
	/// <summary>
	/// Unless _isMust is true, returns null whenever a popup is already under m_PopupParent (debug
	/// builds toast their names), so callers must check for null.
	/// </summary>
	GameObject	Make_Popup(GameObject _Prefab, bool _isMust = false)
	{
		if(!_isMust && m_PopupParent.transform.childCount != 0)
		{
			for(byte i=0 ; i<m_PopupParent.transform.childCount ; i++)
				if(Debug.isDebugBuild)	STM.I.ShowToast(i + " : " + m_PopupParent.transform.GetChild(i).name, string.Empty);
			return	null;
		}
		
		// 팝업창 생성 처리
		GameObject	go = Instantiate(_Prefab);
		go.SetActive(true);
		go.transform.parent	= m_PopupParent.transform;
		// The new popup takes the parent's localScale value rather than unit scale.
		go.transform.localScale	= m_PopupParent.transform.localScale;
		return	go;
	}

	public void Show_Character()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)	return;
		// Loads the prefab from Resources by path on each call and centres the popup when one was
		// created.
		var popup = Make_Popup(Resources.Load <GameObject> ("Prefabs/PopupCharacter"), false);
		if(popup != null) popup.transform.localPosition = new Vector3(0, 0, 0);
	}

	public void Show_Daily()
	{
		if(m_UI_SATATE != UI_STATE.READY_TOUCH)	return;
		var popup = Make_Popup(Resources.Load <GameObject> ("Prefabs/PopupDailyQuest"), false);
		if(popup != null) popup.transform.localPosition = new Vector3(0, 0, 0);
	}

    void OnDestroy()
    {
        // Runs when this scene object is destroyed, for example on LoadScene to "CiScene" or
        // "MainTestScene".
        AF_STM.I.Resource_Clear();
    }
}
