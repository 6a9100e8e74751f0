/*
 * Runs the startup scene as a state machine polled each frame by Update: it waits for the CI
 * animation to pause, connects through Net_ST, and either skips ahead when offline or starts the
 * CheckVer coroutine. CheckVer compares the local build version with the server's, then either
 * shows an update popup or logs in. Once the state reaches CHECK_POLICY, Show_Policy either loads
 * MainScene or shows the terms popup. Popup buttons come back through CallBack, which updates the
 * shared STD.I policy view state that Show_Policy reads. m_isEventSkip decides whether Net_ST
 * events reach STM's default handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 씬 씨아이
/// </summary>
public class SceneCi : MonoBehaviour, MonoBehaviour_Event
{
    /// <summary>
    /// UI 상태
    /// </summary>
    public enum UI_STATE
    {
        /// <summary>
        /// 씬 시작
        /// </summary>
        CREATED,
        /// <summary>
        /// 씬 트랜지션
        /// </summary>
        OPEN_ANI,
        /// <summary>
        /// 버젼 체크
        /// </summary>
        CALL_VER,
        /// <summary>
        /// 약관 체크
        /// </summary>
        CHECK_POLICY,
    }
    /// <summary>
    /// 이벤트 스킵
    /// </summary>
    private bool m_isEventSkip;
    /// <summary>
    /// 정책 팝업
    /// </summary>
    public GameObject m_PopupPolicy;
    /// <summary>
    /// 팝업 부모
    /// </summary>
    public GameObject m_PopupParent;
    /// <summary>
    /// UI 상태
    /// </summary>
    public UI_STATE m_UI_SATATE;
    /// <summary>
    /// 버젼 라벨
    /// </summary>
    public UILabel m_VerText;
    /// <summary>
    /// 씨아이 애니메이션 동기화 스크립트
    /// </summary>
    public AF_SPRITE_ANI m_ani_ci;
    /// <summary>
    /// 푸쉬 발동 체크
    /// </summary>
    private bool m_isPushed;

    /// <summary>
    /// 시작
    /// </summary>
    private void Start()
    {
        Net_ST.I.IsConnect();
        // Starting at CREATED makes Update wait for the CI animation to pause before doing any
        // network work.
        m_UI_SATATE = UI_STATE.CREATED;
    }
    /// <summary>
    /// 팝업 콜백
    /// </summary>
    /// <param name="_type"></param>
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);
        switch (_type)
        {
            case "ok_재시도":
                // Clearing the skip flag lets Net_ST events reach Default_Event again after a
                // SERVER_NOTFOUND.
                m_isEventSkip = false;

                break;
            case "ok_업데이트":
                m_isEventSkip = false;
                string _url = Application.platform == RuntimePlatform.IPhonePlayer ? G.BuildSettings.PatchUrl_APPLE : G.BuildSettings.PatchUrl_GOOGLE;
                Debug.Log(_url + " URL");
                Application.OpenURL(_url);
                // Restarting the version check shows the update popup again if the server version
                // is still newer; CheckVer sets the skip flag back on.
                StartCoroutine(CheckVer());
                break;
            case "ok_약관보기":
                // Resetting to NONE makes Show_Policy, still called every frame in CHECK_POLICY,
                // try to open the terms popup again.
                STD.I.m_isView_MainPolicy = VIEW_STATE.NONE;
                break;
            case "ok_약관동의":
                // OPENED makes the next Show_Policy call load MainScene, and MAINMENU_POLICY lets
                // the NONE path skip the popup from then on.
                STD.I.m_isView_MainPolicy = VIEW_STATE.OPENED;
                STD.I.MAINMENU_POLICY = true;
                break;
            case "ok_약관거부":
                // The notice's OK button returns through CallBack as "ok_약관보기", which leads back
                // to the terms popup.
                STM.I.PopupOk(this, m_PopupParent.transform, "게임진행 안내",
                    "약관 동의가 필요합니다.\r\n" + "게임을 종료합니다.", "CallBack", "ok_약관보기");
                break;
        }
    }
    /// <summary>
    /// Net_ST 이벤트 콜백 - Net_ST.QueueObj.m_event
    /// </summary>
    /// <param name="_msg_type"></param>
    /// <param name="_msg"></param>
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        // While the flag is set, every event is dropped, SERVER_NOTFOUND included.
        if (m_isEventSkip)
        {
            return;
        }
        switch (_msg_type)
        {
            case MSG_TYPE.SERVER_NOTFOUND:
                // SERVER_NOTFOUND is not passed to Default_Event; it turns on skipping until a
                // retry or update callback clears it.
                m_isEventSkip = true;
                return;
        }
        //내부이벤트 처리
        STM.I.Default_Event(this, transform.parent, _msg_type, _msg);
    }
    /// <summary>
    /// 푸시설정
    /// </summary>
    void SetPush()
    {
        if (STD.I.OPTION_NOTI)
        {
            DateTime _now = DateTime.Now;
            DateTime _reward_next_time = GetPushDate(_now, DayOfWeek.Saturday);
            TimeSpan _ts = _reward_next_time - _now;
            int _sec = (int)_ts.TotalSeconds+45000;
            
            // A non-positive delay falls back to 604800 seconds, which is seven days.
            if (_sec <= 0)
            {
                _sec = 7 * 24 * 60 * 60;//하루 = 86400
            }
            //보상저장
            PlayerPrefs.SetString("PushRewardDate", _reward_next_time.ToString());
            //보상푸쉬
            STM.I.Local_PUSH(STM.I.Trans("루팡 메이즈"), STM.I.Trans("별 : 100"), _sec);
            Debug.Log((_sec) + " 푸쉬 시간");
        }
        else
        {
            STM.I.Local_PUSH_CancelAll();
        }
    }
    DateTime GetPushDate(DateTime dt, DayOfWeek targetDay)
    {
        // Counts days forward to the target weekday, for example Wednesday (3) to Saturday (6)
        // gives 3. On the target day itself it gives 0, which returns today's midnight, a time
        // already past.
        int d = (int)targetDay - (int)dt.DayOfWeek;
        if (d < 0) d = d + 7;

        return dt.AddDays(d).Date;
    }
    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        switch (m_UI_SATATE)
        {
            case UI_STATE.CREATED:
                // This block runs once, because the state leaves CREATED inside it; the animation
                // is then resumed and set to loop.
                if (m_ani_ci.m_isPause)
                {
                    switch(Application.platform)
                    {
                        case RuntimePlatform.IPhonePlayer:
                            m_VerText.text = G.BuildSettings.ApkVersion_APPLE.ToString();
                            break;
                        default:
                            m_VerText.text = G.BuildSettings.ApkVersion_GOOGLE.ToString();
                            break;
                    }
                    STM.I.RequestLocalNotificationPermissions();
                    STM.I.Local_PUSH_CancelAll();
                    m_UI_SATATE = UI_STATE.OPEN_ANI;
                    Net_ST.I.Connect(true, this);
                    STM.I.Local_PUSH_CancelAll();
                    m_ani_ci.m_isLoop = true;
                    m_ani_ci.m_isAutoUpdate = true;
                    m_ani_ci.m_isPause = false;
                }
                break;
            case UI_STATE.OPEN_ANI:
                {
                    //인터넷 못 찾으면 - 버젼체크 건너뜀
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        if (Debug.isDebugBuild)
                        {
                            STM.I.ShowToast("[오프라인 감지] 버전체크 건너뜀", string.Empty);
                        }
                        // With no reachable network, both the version check and the login are
                        // skipped.
                        m_UI_SATATE = UI_STATE.CHECK_POLICY;
                    }
                    else
                    {
                        // Socket states other than DISCONNECT and MSGREADY leave the state at
                        // OPEN_ANI, so this check repeats on the next frame.
                        SOCKET_STATE _st = Net_ST.I.Get_State();
                        switch (_st)
                        {
                            case SOCKET_STATE.DISCONNECT://네트워크 못 찾으면 - 약관체크
                                {
                                    if (Debug.isDebugBuild)
                                    {
                                        STM.I.ShowToast("[오프라인 감지] 버전체크 건너뜀", string.Empty);
                                    }
                                    m_UI_SATATE = UI_STATE.CHECK_POLICY;
                                }
                                break;
                            case SOCKET_STATE.MSGREADY://네트워크 찾으면 - 버젼체크후 - 약관체크
                                // Changing the state before starting the coroutine means it is
                                // started only once.
                                m_UI_SATATE = UI_STATE.CALL_VER;
                                StartCoroutine(CheckVer());
                                break;
                        }
                    }
                }
                break;
            case UI_STATE.CALL_VER:
                {
                    // If the connection drops while CheckVer waits, the scene moves on to the
                    // policy step; this does not stop the CheckVer coroutine.
                    if (!Net_ST.I.IsConnect())
                    {
                        //네트워크 끊김
                        m_UI_SATATE = UI_STATE.CHECK_POLICY;
                    }
                }
                break;
            case UI_STATE.CHECK_POLICY:
                {
                    // While the popup is SHOWING, Show_Policy does nothing until a callback
                    // changes the view state.
                    Show_Policy();
                }
                break;
        }
    }
    /// <summary>
    /// 버젼체크
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckVer()
    {
        int _now_Ver = 0;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                Net_ST.I.Call_PublicValue(this, "ver_ios");
                Debug.Log("[IOS 버젼 콜]");
                _now_Ver = G.BuildSettings.ApkVersion_APPLE;
                break;
            default:
                Net_ST.I.Call_PublicValue(this, "ver_and");
                Debug.Log("[안드로이드 버젼 콜]");
                _now_Ver = G.BuildSettings.ApkVersion_GOOGLE;
                break;
        }
        Net_ST.QueueObj _result = new Net_ST.QueueObj(this, MSG_TYPE.NONE);
        // The reply is read from the queue object after Receive_Coroutine finishes.
        yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
        MSG_paser _msg = _result.m_msg_receive;
        // The first token should be the requested key; a mismatch is only logged and parsing goes
        // on.
        if (_msg.NextToken().Contains("ver_") == false)
        {
            Debug.LogError("네트워크 에러 not ver_ios or ver_and : 원하지않는값 전달");
        }
        // From here on, Net_ST events to this scene are ignored until a callback clears the flag.
        m_isEventSkip = true;
        Debug.Log("[ver_and]:" + _msg.GetText());
        // The second token must be an integer; int.Parse throws on anything else, which ends the
        // coroutine.
        int _server_ver = STD.I.m_server_app_ver = int.Parse(_msg.NextToken());
        // For example, local 5 against server 6 shows the update popup and leaves the state at
        // CALL_VER.
        if (_now_Ver < _server_ver)
        {
            STM.I.PopupOk(this, m_PopupParent.transform, "알림"
                , "신규 업데이트가 있습니다.\r\n스토어로 이동합니다.", "CallBack", "ok_업데이트");
        }
        else
        {
            string _s_type = Net_ST.I.LOADTEXT ("SOCIAL_TYPE", string.Empty);
            string _s_id = Net_ST.I.LOADTEXT("SOCIAL_ID", string.Empty);

            string _id = Net_ST.I.LOADTEXT("LOGIN_UID", string.Empty);
            // A saved social login type skips both the quick join and the quick login.
            if (!string.IsNullOrEmpty(_s_type))
            {
                Net_ST.I.SAVETEXT("IS_FIRST_PLAY", "false");
                m_UI_SATATE = UI_STATE.CHECK_POLICY;
                yield break;
            }
            //소셜로그인 대신 자동 회원가입, 자동 로그인 
            if (string.IsNullOrEmpty(_id))
            {
                // A new account is made only when no LOGIN_UID is saved; the login below runs in
                // both cases.
                yield return StartCoroutine(Net_ST.I.QUICK_JOIN());
            }
            //게임서버에 빠른 로그인하러감
            yield return StartCoroutine(Net_ST.I.QUICK_LOGIN());
            m_UI_SATATE = UI_STATE.CHECK_POLICY;
        }
    }
    /// <summary>
    /// 다음씬
    /// </summary>
    void Goto_Next_Scene()
    {
        string _next = "MainScene";
        // The flag limits Local_Push to one call for each instance of this scene.
        if (!m_isPushed)
        {
            m_isPushed = true;
            STD.I.Local_Push();
        }
        SceneManager.LoadScene(_next);
    }
    /// <summary>
    /// 이용약관
    /// </summary>
    public void Show_Policy()
    {
        switch (STD.I.m_isView_MainPolicy)
        {
            case VIEW_STATE.NONE:
                {
                    // The terms popup appears only for a Korean system language that has not yet
                    // agreed; everyone else goes straight to MainScene.
                    if (Application.systemLanguage == SystemLanguage.Korean == false || STD.I.MAINMENU_POLICY)
                    {
                        Goto_Next_Scene();
                    }
                    else
                    {
                        GameObject _popup = Make_Popup(m_PopupPolicy);
                        // A null result means another popup is open; the state stays NONE, so the
                        // next frame tries again.
                        if (_popup == null)
                        {
                            return;
                        }
                        _popup.GetComponent<ScriptPopupPolicy>().Init_Callback(this, "CallBack", "ok_약관동의", "ok_약관거부");
                        // SHOWING stops the per-frame call from creating more popups.
                        STD.I.m_isView_MainPolicy = VIEW_STATE.SHOWING;
                    }
                }
                break;
            case VIEW_STATE.OPENED:
                Goto_Next_Scene();
                break;
        }
    }
    /// <summary>
    /// 팝업 만들기
    /// </summary>
    /// <param name="_Prefab"></param>
    /// <param name="_isMust"></param>
    /// <returns></returns>
    GameObject Make_Popup(GameObject _Prefab, bool _isMust = false)
    {
        if (!_isMust)
        {
            // Unless _isMust is set, only one popup may sit under the parent at a time.
            if (m_PopupParent.transform.childCount != 0)
            {
                return null;
            }
        }

        GameObject _obj = GameObject.Instantiate(_Prefab);
        _obj.SetActive(true);
        _obj.transform.parent = m_PopupParent.transform;
        // The popup takes the parent's local scale.
        _obj.transform.localScale = m_PopupParent.transform.localScale;
        return _obj;
    }
    /// <summary>
    /// OnDestroy
    /// </summary>
    void OnDestroy()
    {
        // Runs when the scene object is destroyed, for example on the load of MainScene.
        AF_STM.I.Resource_Clear();
    }
}
