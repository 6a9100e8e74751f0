/*
 * Holds the shared services the UI scripts call through one eagerly created instance. It builds
 * popups from Resources prefabs and stacks them above a parent panel. It turns server error
 * messages into an OK popup that can send the player back to CiScene, and it tracks Escape presses
 * per popup. It loads CSV tables from streaming assets into a per-name cache, which Trans reads
 * using the language column chosen by Lang_X. It also wraps local notifications, toasts,
 * PlayerPrefs, blocking WWW reads and a texture download coroutine cached on disk.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

///----------
/// SYSTEM MANAGER
///----------
public class STM
{
#region SingleON PATTERN
    /// <summary>
    /// Initialised with the static field, so the constructor runs once, when STM is first touched;
    /// the GUI_Mgr object must already exist then for the socket lookup to succeed.
    /// </summary>
    private static STM instance = new STM();
    private STM()
    {
        // 화면 꺼짐 방지
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // 소켓은 지속적으로 계속 이용하는 변수 원활하게 하기위해 체크하는 로직 보류
        try
        {
            // If GUI_Mgr is not found, GameObject.Find returns null and GetComponent throws; the
            // empty catch then leaves NET_SOCKET null, which GetSOCKET returns as is.
            NET_SOCKET = GameObject.Find("GUI_Mgr").GetComponent<NetSocket>();
        }
        catch { }
    }
    public static STM I { get { return STM.instance; } }
#endregion

#region [변수 필드]
    private NetSocket NET_SOCKET;

    // 테이블 파일
    private Dictionary<string, string[][]> Dic_DataTable = new Dictionary<string, string[][]>();
#endregion

#region [메서드 필드] 팝업 컨트롤, 씬체인지
    /// <summary>
    /// Holds a pending back press and the popup that saw it; the next Is_PRESS_BACK call from that
    /// same popup consumes both.
    /// </summary>
    private bool m_pre_press_back = false;
    private object m_last_press_popup = null;

    /// <summary>
    /// Reports Escape one call late. In the frame the key is released, it only records the caller
    /// and returns false. A later call from the same object, compared by reference, returns true
    /// once and clears the record. Another object calling in the release frame takes over the
    /// pending press.
    /// </summary>
    public bool Is_PRESS_BACK(object _obj)
    {
        // 버튼 up 때는 기록만...
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            m_pre_press_back = true;
            m_last_press_popup = _obj;
            return false;
        }
        // 다음 확인 시에 일치하면...
        else if (m_pre_press_back && m_last_press_popup == _obj)
        {
            m_last_press_popup = null;
            m_pre_press_back = false;
            return true;
        }

        return false;
    }
#endregion

#region [다국어 설정]
    /// <summary>
    /// -1 means the language is not yet resolved; the getter fills it on first read, and assigning
    /// -1 through the setter makes it resolve again.
    /// </summary>
    private int m_lang_x = -1;
    public int Lang_X
    {
        get
        {
            if (m_lang_x != -1)
                return m_lang_x;

            // 다국어 적용된 언어 세팅값이 없으니까...
            m_lang_x = 0;

            // 기본값은 영어로 한다...
            foreach (TABLE_LANG_X _value in Enum.GetValues(typeof(TABLE_LANG_X)))
            {
                // The value starts at 0, then takes the enum member whose name is EN, if the enum
                // has one.
                if (_value.ToString().ToUpper() == "EN")
                    m_lang_x = (int)_value;
            }

            // 검색하려는 언어가 열거형에 포함되어있는지 체크한다...
            foreach (TABLE_LANG_X _value in Enum.GetValues(typeof(TABLE_LANG_X)))
            {
                // 문자열에서 대/소 구분하지않고 체크한다...
                if (_value.ToString().ToUpper() == Net_ST.I.m_LANG.ToUpper())
                    m_lang_x = (int)_value;
            }

            // The second loop runs after the EN search, so a member matching Net_ST.I.m_LANG
            // case-insensitively wins. An unmatched code leaves EN, or 0 when there is no EN
            // member.
            return m_lang_x;
        }
        set { m_lang_x = value; }
    }
#endregion

#region [공통 팝업 생성함수 리스트]
    /// <summary>
    /// EyeCatch UI 팝업창을 출력해서 반환한다.
    /// </summary>
    /// <param name="_parent"></param>
    /// <param name="_IsFadeOut"></param>
    /// <param name="_moveScene"></param>
    public GameObject PopupEyecatch(Transform _parent, bool _IsFadeOut, string _moveScene = null)
    {
        // Every builder here loads its prefab from Resources/Prefabs/Ui_Popup, instantiates a
        // copy, activates it, parents it under the given transform and copies that transform's
        // localScale.
        GameObject _obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupEyeCatch"));
        _obj.SetActive(true);
        _obj.transform.parent = _parent;
        _obj.transform.localScale = _parent.localScale;
        // Only the fade flag and optional scene name are passed on; position and panel depth stay
        // as the prefab has them.
        _obj.GetComponent<ScriptPopupEyeCatch>().Init(_IsFadeOut, _moveScene);

        return _obj;
    }

    public GameObject PopupLoading(Transform _parent)
    {
        // No script is initialised and no depth is set; the object is returned as created.
        GameObject _obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupLoading"));
        _obj.SetActive(true);
        _obj.transform.parent = _parent;
        _obj.transform.localScale = _parent.localScale;

        return _obj;
    }

    public GameObject FlyItem(MonoBehaviour _sender, Vector3 _pos_start, Vector3 _pos_end, string _item_id, EventDelegate _end_ED)
    {
        GameObject _obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/FlyItem"));
        _obj.SetActive(true);
        // Parented to the sender itself, and its UIPanel depth is set 10 above the sender's, so
        // the sender must carry a UIPanel.
        _obj.transform.parent = _sender.transform;
        _obj.transform.localScale = _sender.transform.localScale;
        _obj.transform.localPosition = _sender.transform.localPosition + new Vector3(0, 0, -1);
        _obj.GetComponent<UIPanel>().depth = _sender.GetComponent<UIPanel>().depth + 10;

        _obj.GetComponent<ScriptFlyItem>().init_fly(_sender, _pos_start, _pos_end, _item_id, _end_ED);

        return _obj;
    }

    public GameObject PopupExit(MonoBehaviour _sender, Transform _parent, string _title, string _text, string _Ok_method, string _Ok_return, string _Cancel_method = null, string _Cancel_return = null, ScriptPopupExit.POPUP_TYPE _view_type = ScriptPopupExit.POPUP_TYPE.EXIT)
    {
        // 신규 팝업 생성
        GameObject _new_popup_obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupExit"));

        // 버튼 세팅
        _new_popup_obj.GetComponent<ScriptPopupExit>().init_yes_no(_sender, _Ok_method, _Ok_return, _Cancel_method, _Cancel_return, _title, _text, _view_type);

        // 팝업 정상출력 세팅
        _new_popup_obj.SetActive(true);
        _new_popup_obj.transform.parent = _parent;
        _new_popup_obj.transform.localScale = _parent.localScale;
        // The popup sits 1 unit lower on z than the parent's localPosition and gets a UIPanel
        // depth of the parent's plus 10, so it draws above the parent. Both the prefab and the
        // parent need a UIPanel, or GetComponent returns null and the assignment throws.
        _new_popup_obj.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);
        _new_popup_obj.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return _new_popup_obj;
    }

    /// <summary>
    /// The OK button is wired by method name and return text. The overload below takes an
    /// EventDelegate instead, which Default_Event uses to attach MoveCi.
    /// </summary>
    public GameObject PopupOk(MonoBehaviour _sender, Transform _parent, string _title, string _text, string _Ok_method = null, string _Ok_return = null)
    {
        // 팝업 띄우기 --+
        GameObject _popup_obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupOk"));

        // 확인 버튼 함수연결
        _popup_obj.GetComponent<ScriptPopupOk>().init_ok(_sender, _Ok_method, _Ok_return, _title, _text);

        _popup_obj.SetActive(true);
        _popup_obj.transform.parent = _parent;
        _popup_obj.transform.localScale = _parent.localScale;
        _popup_obj.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);
        _popup_obj.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return _popup_obj;
    }

    public GameObject PopupOk(MonoBehaviour _sender, Transform _parent, string _title, string _text, EventDelegate _ok_ED)
    {
        // 팝업 띄우기 --+
        GameObject _popup_obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupOk"));

        // 확인 버튼 함수연결
        _popup_obj.GetComponent<ScriptPopupOk>().init_ok(_sender, _ok_ED, _title, _text);

        _popup_obj.SetActive(true);
        _popup_obj.transform.parent = _parent;
        _popup_obj.transform.localScale = _parent.localScale;
        _popup_obj.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);
        _popup_obj.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return _popup_obj;
    }

    /// <summary>
    /// Yes/No reuses the PopupOk prefab; init_yes_no sets up both buttons on its ScriptPopupOk
    /// component.
    /// </summary>
    public GameObject PopupYesNo(MonoBehaviour _sender, Transform _parent, string _title, string _text, string _Ok_method, string _Ok_return, string _Cancel_method = null, string _Cancel_return = null)
    {
        // 팝업 띄우기 --+
        GameObject _popup_obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupOk"));

        // 확인 버튼 함수연결
        _popup_obj.GetComponent<ScriptPopupOk>().init_yes_no(_sender, _Ok_method, _Ok_return, _Cancel_method, _Cancel_return, _title, _text);

        _popup_obj.SetActive(true);
        _popup_obj.transform.parent = _parent;
        _popup_obj.transform.localScale = _parent.localScale;
        _popup_obj.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);
        _popup_obj.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return _popup_obj;
    }

    public GameObject PopupYesNo(MonoBehaviour _sender, Transform _parent, string _title, string _text, EventDelegate yes, EventDelegate no)
    {
        // 팝업 띄우기 --+
        GameObject _popup_obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupOk"));

        // 확인 버튼 함수연결
        _popup_obj.GetComponent<ScriptPopupOk>().init_yes_no(_sender, yes, no, _title, _text);

        _popup_obj.SetActive(true);
        _popup_obj.transform.parent = _parent;
        _popup_obj.transform.localScale = _parent.localScale;
        _popup_obj.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);
        _popup_obj.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return _popup_obj;
    }

    /// <summary>
    /// The callback arguments come before the title and text here, unlike the other builders;
    /// _order and _isMultiLine pass straight to ScriptPopupText.
    /// </summary>
    public GameObject PopupText(MonoBehaviour _sender, Transform _parent, string _Ok_method, string _Ok_return, string _title, string _text = "", string _order = "", bool _isMultiLine = true)
    {
        // 신규 팝업 생성
        GameObject _new_popup_obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupText"));

        // 버튼 세팅
        _new_popup_obj.GetComponent<ScriptPopupText>().init_ok(_sender, _Ok_method, _Ok_return, _title, _text, _order, _isMultiLine);

        // 출력
        _new_popup_obj.SetActive(true);
        _new_popup_obj.transform.parent = _parent;
        _new_popup_obj.transform.localScale = _parent.localScale;
        _new_popup_obj.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);
        _new_popup_obj.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return _new_popup_obj;
    }

    /// ====================== [디폴트] ======================
    // 디폴트 Event 처리
    public void Default_Event(MonoBehaviour _sender, Transform _parent, MSG_TYPE _msg_type, MSG_paser _msg)
    {
        // Without a sender or parent there is nothing to attach a popup to, so the message is
        // dropped without any output.
        if (_sender == null)
            return;

        if (_parent == null)
            return;

        // 출력될 에러문구
        string _msg_error = string.Empty;

        // 강제이동 여부
        bool _isGoCis = false;

        // Each case sets the error text shown in an OK popup. Bad chunk, duplicate login, login
        // first and logout first also set _isGoCis, which makes the OK button load CiScene.
        switch (_msg_type)
        {
            case MSG_TYPE.SERVER_MSG_BAD_CHUNK: _msg_error = "청크값이 틀렸음"; _isGoCis = true; break;
            case MSG_TYPE.SERVER_MSG_TYPE_NOT_FOUND: _msg_error = "없는 형식을 요청"; break;
            case MSG_TYPE.SERVER_MSG_EMPTY_PACKET: _msg_error = "빈 메세지를 보냈음"; break;
            case MSG_TYPE.SERVER_MSG_SERVER_BUSY: _msg_error = "서버 혼잡, 20초 뒤에 재시도 바람"; break;
            case MSG_TYPE.SERVER_MSG_DUPLICATE_LOGIN: _msg_error = "다른 기기에서 접속, 연결을 종료"; _isGoCis = true; break;
            case MSG_TYPE.SERVER_MSG_BLOCK_USER:
				// Reads two more tokens: an end time in yyyy-MM-dd-HH-mm form, parsed with the
				// invariant culture, and then a reason. Text in another form makes ParseExact
				// throw out of this method.
				var date = DateTime.ParseExact(_msg.NextToken(), "yyyy-MM-dd-HH-mm", System.Globalization.CultureInfo.InvariantCulture);
				_msg_error = "시스템에 의해 " + date.ToString("[yyyy년 MM월 dd일 HH시]") + " 까지\n 게임 접속을 제한 합니다.\n사유 : " + _msg.NextToken();
				break; // 운영자에 의한 해당 유저 게임이용 차단
            case MSG_TYPE.SERVER_MSG_FAIL: _msg_error = "실패"; break;
            case MSG_TYPE.SERVER_MSG_LOGIN_FIRST: _msg_error = "로그인 먼저 해야함"; _isGoCis = true; break;
            case MSG_TYPE.SERVER_MSG_REQ_INVALID_VAL: _msg_error = "잘못된 값을 요청하였음"; break;
            case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID: _msg_error = "아이디를 찾을 수 없습니다."; break;
            case MSG_TYPE.SERVER_MSG_LOG_OUT_FIRST: _msg_error = "로그아웃을 먼저 해야함"; _isGoCis = true; break;
            case MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL: _msg_error = "이미 등록된 값 [유니크 Value]"; break;
            case MSG_TYPE.SERVER_MSG_NO_PUSH_ID: _msg_error = "Push 값 미등록"; break;
            case MSG_TYPE.SERVER_MSG_NO_OS_TYPE: _msg_error = "OS 타입(1:and,2:ios) 값 미등록"; break;
            case MSG_TYPE.SERVER_MSG_PASSWORD_WRONG: _msg_error = "패스워드 틀렸음"; break;
            case MSG_TYPE.SERVER_MSG_NO_TASK_PERMISSION: _msg_error = "작업 권한이 없음"; break;
            case MSG_TYPE.SERVER_MSG_SOCIAL_TOKENS_EXPIRE: _msg_error = "Social 엑세스토큰 이 유효하지않음"; break;

            // Maintenance adds the message's next token on a new line.
            case MSG_TYPE.SERVER_MSG_DB_MAINTENANCE: _msg_error = "서버 점검중\n" + _msg.NextToken(); break;

            // Message types not listed here return at once and produce no popup.
            default: return;
        }

        // 강제이동 처리
        if (_isGoCis)
            PopupOk(_sender, _parent, "오류", _msg_error, new EventDelegate(MoveCi));
        else
            PopupOk(_sender, _parent, "오류", _msg_error);
    }

    public void MoveCi()
    {
        // LoadScene's default single mode replaces the current scene.
        SceneManager.LoadScene("CiScene");
    }
    #endregion

    #region [유틸]
    public string PATH_SA(string _filePath)
    {
        // 런타임은 에디터에서만 가능한 이유때문에 define 으로 선언 안해줘도 됌
        if (Application.platform == RuntimePlatform.Android)
        {
            return Application.streamingAssetsPath + "/" + _filePath;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "file://" + Application.streamingAssetsPath + "/" + _filePath;
        }
        else
        {
            return "file://" + Application.streamingAssetsPath + "/" + _filePath;
        }
    }
    #endregion

#region [쓰러들]
	// UNITY PUSH RequestLocalNotificationPermissions
    public void RequestLocalNotificationPermissions()
    {
        NotificationManager.RequestPermissions();
    }
    /// <summary>
    /// _sec is the delay in seconds from now; STD.Local_Push computes it from its target Saturday.
    /// </summary>
    public void Local_PUSH(string _title, string _msg, int _sec)
    {
        NotificationManager.ScheduleLocalNotification(_title, _msg, _sec);
    }
    public void Local_PUSH_CancelAll()
    {
        NotificationManager.CancelAllLocalNotifications();
    }

    /// <summary>
    /// 테이블 파일 참조용이므로 몹쓸데 없는 문자열을 많이 발생시키면 메모리가 낭비되고 가비지 컬렉터가 난리
    /// 자주 사용하는건.... 목적 기능화해서 별도 처리
    /// </summary>
    public int Table_Num(string _u8csv_fileName, int _x, int _y)
    {
        // Tables are indexed row first: _y picks the row and _x the column. If Table_Load fails it
        // returns null and this indexing throws; int.Parse throws on a non-numeric cell.
        string[][] str_csv_Data = Table_Load(_u8csv_fileName);
        return int.Parse(str_csv_Data[_y][_x]);
    }

    /// <summary>
    /// 테이블 파일 참조용이므로 몹쓸데 없는 문자열을 많이 발생시키면 메모리가 낭비되고 가비지 컬렉터가 난리
    /// 자주 사용하는건.... 목적 기능화해서 별도 처리
    /// </summary>
    public string Table_Text(string _u8csv_fileName, int _x, int _y)
    {
        // Same row-then-column lookup as Table_Num, returning the raw cell text.
        string[][] str_csv_Data = Table_Load(_u8csv_fileName);
        return str_csv_Data[_y][_x];
    }

    /// <summary>
    /// Returns the first row whose column _targetX equals the normalised search text, or -1 if none
    /// matches.
    /// </summary>
    public int Table_FindRow(string _u8csv_fileName, int _targetX, string _findVal)
    {
        string[][] str_csv_Data = Table_Load(_u8csv_fileName);

        // 찾을 문장 안의 개행을 제거해준다...
        // 윈도우는 개행을 넣으면 \r만 들어가고, 인스펙터에선 \r\n로 들어가서 값 비교가 힘들어진다...
        // \r\n를 지워주면 개행시 \r만 들어가니까 찾기가 힘들고 개행처리 해버리면 \r\n 되니까 찾기가 힘들어진다...또한 기존의 것들도 찾기 힘들어진다...
        _findVal = _findVal.Replace("\r", "").Replace("\n", "\r\n");

        // The Replace above turns both "a\nb" and "a\r\nb" into "a\r\nb", matching cells stored
        // with CRLF. The comparison is exact and case-sensitive, and each row must have at least
        // _targetX + 1 cells or indexing throws.
        for (int _y = 0; _y < str_csv_Data.Length; _y++)
        {
            if (_findVal.Equals(str_csv_Data[_y][_targetX]))
            {
                return _y;
            }
        }

        return -1;
    }

    /// <summary>
    /// key 값으로 테이블을 Dictionary 형태로 관리해서 테이블을 자주 열었다 닫았다 하지 않도록 한다...
    /// 이렇게 안 하면 메모리가 낭비되고 가비지 컬렉터가 난리
    /// </summary>
    private string[][] Table_Load(string _u8csv_fileName)
    {
        // Any failure, including a parse error, is logged and returns null; nothing is cached
        // then, so the next call reads the file again.
        try
        {
            if(Dic_DataTable.ContainsKey(_u8csv_fileName))
            {
                // A cached null entry is removed so the table gets reloaded instead of returning
                // null.
                if(Dic_DataTable[_u8csv_fileName] == null)
                {
                    Dic_DataTable.Remove(_u8csv_fileName);
                }
                else
                {
                    return Dic_DataTable[_u8csv_fileName];
                }
            }

            // [파일에서 csv 를 로드] [파일 링크 start]
            WWW www = new WWW(I.PATH_SA("table/" + _u8csv_fileName + ".u8csv"));

            // 파일 읽어올 때까지 쓰레드 대기
            while (!www.isDone) { }

            // The empty loop above spins until WWW finishes, blocking the caller for the whole
            // read.
            CsvParser csv_parser = new CsvParser();
            using (StringReader reader = new StringReader(www.text))
            {
                // 딕셔너리에 테이블 넣기
                string[][] _table = csv_parser.Parse(reader);
                // Cached under the bare file name, so later calls with that name reuse the parsed
                // array without reading the file.
                Dic_DataTable.Add(_u8csv_fileName, _table);

                return Dic_DataTable[_u8csv_fileName];
            }
        }
        catch(Exception e)
        {
            Debug.LogWarning("TableLoad 에러 : " + e);
        }

        return null;
    }
    /// <summary>
    /// 문자열
    /// </summary>
    public string GetResource_String(string _filePath)
    {
        // Waits synchronously like Table_Load and disposes the WWW afterwards; the path is used as
        // given, for example one built by PATH_SA.
        using (WWW www = new WWW(_filePath))
        {
            // 파일 읽어올 때까지 쓰레드 대기
            while (!www.isDone) { }

            return www.text;
        }
    }
    /// <summary>
    /// 사운드 가져오기
    /// </summary>
    public AudioClip GetResource_Sound(string _filePath)
    {
        // Same blocking wait, returning the clip built from the downloaded data.
        WWW www = new WWW(_filePath);

        // 파일 읽어올 때까지 쓰레드 대기
        while (!www.isDone) { }

        return www.GetAudioClip();
    }

    // 데이터 저장/로드
    public void SaveString(string _key, string _val)
    {
        // Plain PlayerPrefs wrappers; PlayerPrefs.GetString returns an empty string for a key
        // never saved.
        PlayerPrefs.SetString(_key, _val);
    }

    public string LoadString(string _key)
    {
        return PlayerPrefs.GetString(_key);
    }

    public NetSocket GetSOCKET()
    {
        return NET_SOCKET;
    }

    /// <summary>
    /// 검색 패턴의 검색어가 아닌 단순 HTML 문자열을 모두 제거합니다.
    /// </summary>
    /// <param name="orgText"> 변환대상 문자열</param>
    /// <param name="replaceStr"> 치환 문자열을 지정합니다. 널 문자열로 치환합니다.</param>
    /// <returns></returns>
    public string ReplaceHtmlTag(string orgText, string replaceStr)
    {
    	// 정규 표현식으로 HTML 태그를 찾는다.
    	string strPattern = "<[^>]+>";

    	//검색 패턴의 검색어가 아닌 단순 HTML 문자열을 모두 제거합니다. 
    	Regex scrReg = new Regex(strPattern);

    	//만약 치환문자열을 입력 값으로 들어 오면 그 값으로 치환합니다. 
        string result = scrReg.Replace(orgText, replaceStr);

    	// 연속된 개행을 하나로 줄이고 &nbsp; 를 공백으로 바꿉니다.
    	result = result.Replace("\r\n\r\n\r\n\r\n", "\r\n");
    	// Tags match from "<" to the next ">", so "a<b>c</b>" with "" gives "ac". The newline runs
    	// collapse longest first, and each Replace is a single pass. Five CRLFs become two after
    	// the four-run pass, then one after the two-run pass; six become three, then one.
    	result = result.Replace("\r\n\r\n\r\n", "\r\n");
    	result = result.Replace("\r\n\r\n", "\r\n");
    	// &nbsp; is replaced last, after the newline collapse.
    	result = result.Replace("&nbsp;", " ");
	
    	return result;
    }

    /// <summary>
    /// 메시지 팝업 띄우는 함수
    /// </summary>
    /// <param name="messgae"></param>
    public void ShowToast(string messgae, string title = "")
    {
        Debug.Log("SHOW TOAST : " + messgae + " - " + title);

        // Only Android and iOS show anything; on other platforms the call only logs.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(messgae);
                break;

            case RuntimePlatform.IPhonePlayer:
                SA.Common.Pattern.Singleton<ISN_LocalNotificationsController>.Instance.ShowGmaeKitNotification(title, messgae);
                break;
        }
    }

    public string Trans(string _origin_text)
    {
        // Column 0 of the lang table holds the source text, and the translation is taken from
        // column Lang_X of the matching row. With no match or a load error, the input is returned
        // unchanged.
        try
        {
            // 단어 테이블에서 검색...
            int _y = I.Table_FindRow("lang", 0, _origin_text);
            if (_y >= 0)
                _origin_text = I.Table_Text("lang", I.Lang_X, _y);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("Localization 에러:" + e.Message);
        }

        return _origin_text;
    }

    #region [이미지 캐쉬 관련]
    /// <summary>
    /// Reference holder passed to the completion callback so the coroutine can hand back its
    /// texture.
    /// </summary>
    public class Texture2DResult
    {
        public Texture2D m_texture;
    }

    /// <summary>
    /// 코루틴 함수를 통해 이미지를 처리하도록 한다.
    /// 예) StartCoroutine(STM.I.Load_Texture(Uri.EscapeUriString("https://www.google.co.kr/images/branding/googlelogo/1x/googlelogo_color_272x92dp.png"), textureResult => { rawImage.texture = textureResult.m_texture; }));
    /// </summary>
    /// <param name="_textureUrl">텍스쳐 가져올 외부 URL 주소</param>
    /// <param name="completeAction">불러오기에 성공했을 경우 실행할 함수</param>
    /// <returns>Coroutine</returns>
    public IEnumerator Load_Texture(string _textureUrl, System.Action<STM.Texture2DResult> completeAction = null)
    {
        Debug.Log("[Load_Texture - 인터넷 경로] : " + _textureUrl);

        // 반환할 Texture2D.
        string _findPath = Path.Combine(PathHelper.persistentDataPath, "Banner/" + _textureUrl.GetHashCode().ToString());
        // The cache file is named by the URL's string hash under
        // PathHelper.persistentDataPath/Banner, with no extension.
        Texture2DResult _textureResult = new Texture2DResult();
        Debug.Log("[Load_Texture - 저장 경로] : " + _findPath);

        // 기기내 저장 되어있는가 검색!!
        try
        {
            // Any error while reading the cached file is swallowed, and execution falls through to
            // the network download.
            if (File.Exists(_findPath))
            {
                // 파일 로드.
                var _fileData = File.ReadAllBytes(_findPath);
                // A 1x1 texture is enough because LoadImage replaces its size and contents with
                // the decoded image.
                _textureResult.m_texture = new Texture2D(1, 1);
                _textureResult.m_texture.LoadImage(_fileData);

                if (completeAction != null)
                    completeAction(_textureResult);

                // A disk hit ends the coroutine after the callback, skipping the download.
                yield break;
            }
        }
        catch { }

        // 기존에 없는 느낌이니까 네트워크에서 찾아보자!!
        if (_textureResult.m_texture == null)
        {
            // 웹 연결.
            using (WWW www = new WWW(_textureUrl))
            {
                // 다운로드될 때까지 대기.
                while (!www.isDone)
                {
                    // Yielding the WWW suspends the coroutine until the download finishes.
                    yield return www;
                }

                // 로딩에 에러가 발생했으면...
                if (www.error != null)
                {
                    // On a download error the coroutine ends without calling completeAction, so a
                    // failed URL gives no callback at all.
                    yield break;
                }

                // 로딩 성공...
                _textureResult.m_texture = www.texture;
            }

            // 파일이 없으면 로딩한 이미지를 저장
            FileInfo file = new FileInfo(_findPath);
            // Creates the Banner directory if needed, then writes the image re-encoded as PNG, so
            // the next call for this URL is served from disk.
            file.Directory.Create();
            File.WriteAllBytes(_findPath, _textureResult.m_texture.EncodeToPNG());

            if (completeAction != null)
                completeAction(_textureResult);
        }
    }
    #endregion
#endregion
}
