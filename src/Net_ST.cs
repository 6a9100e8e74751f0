/*
 * Keeps one client for a line-based game server and routes each reply back to whoever asked for
 * it. Send numbers each request, writes it as "seq|TYPE|tokens", and records it in m_dic_send by
 * sequence and in m_dic_last by requesting object. On_Receive matches a reply to its request by
 * sequence and passes it to Done. Done first copies account values out of the reply through
 * Keep_Data, then either fills a QueueObj that Receive_Coroutine is waiting on or calls the
 * requester's Event. Sequence 0 lines go to the registered alert form instead. The same object
 * also wraps PlayerPrefs storage and runs a once-per-second heart timer on the socket component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

///----------
/// NETWORK - 게임서버 접속, 요청/응답, 단말기 저장값, 계정 정보
/// 요청 한 줄 "순번|형식|토큰..." 에 서버는 같은 순번으로 한 줄 응답 (순번 0 은 서버 푸쉬)
///----------
public class Net_ST
{
#region SingleON PATTERN
    /// <summary>
    /// Created on the first read of I; creating it also builds the socket host object and starts
    /// the heart timer.
    /// </summary>
    private static Net_ST instance = null;
    private Net_ST()
    {
        // Calling Get_Socket here means the NetSocket component and the Heart_Count coroutine
        // exist as soon as the singleton does.
        Get_Socket();
    }
    public static Net_ST I
    {
        get
        {
            if (instance == null)
                instance = new Net_ST();

            return instance;
        }
    }
#endregion

    ///----------
    /// 요청 하나와 그 응답 (Receive_Coroutine 의 결과)
    ///----------
    public class QueueObj
    {
        /// <summary>
        /// 요청한 객체
        /// </summary>
        public MonoBehaviour_Event m_event;
        /// <summary>
        /// 응답 형식 (에러면 SERVER_MSG_* 또는 SERVER_NOTFOUND)
        /// </summary>
        public MSG_TYPE m_netType;
        /// <summary>
        /// Reply tokens after the type field; for disconnects and local failures this is built from
        /// empty text.
        /// </summary>
        public MSG_paser m_msg_receive;
        /// <summary>
        /// 보낸 메시지 (로그용)
        /// </summary>
        public string m_msg_sand;
        /// <summary>
        /// Set in Done from the reply type: SERVER_NOTFOUND gives DISCONNECT, any name starting
        /// with "SERVER_MSG_" gives SERVER_MSG, and every other type gives NONE.
        /// </summary>
        public Net_Util.ERROR_TYPE IsError;
        public bool IsSuccess { get { return IsError == Net_Util.ERROR_TYPE.NONE; } }

        // 응답 받음 / 버려짐 / 기다리는 결과
        public bool m_isDone;
        /// <summary>
        /// Set by Clear_Coroutine; Done then ignores the reply completely, so the request is never
        /// marked done and Keep_Data does not run for it.
        /// </summary>
        public bool m_isDrop;
        /// <summary>
        /// Set by Receive_Coroutine; when not null, Done copies the result here instead of calling
        /// m_event.Event.
        /// </summary>
        public QueueObj m_wait;

        public QueueObj()
        {
        }
        /// <summary>
        /// Used for requests that have not been answered yet; the reply fields are filled later by
        /// Done.
        /// </summary>
        public QueueObj(MonoBehaviour_Event _event, MSG_TYPE _type)
        {
            m_event = _event;
            m_netType = _type;
        }
    }

#region [변수 필드]
    private NetSocket m_socket;
    /// <summary>
    /// Stored by Connect; only On_Disconnect calls it, and only when _wasDisconnect is false.
    /// </summary>
    private MonoBehaviour_Event m_callback;
    /// <summary>
    /// Receives every sequence-0 line from the server; a later Regist_AlertForm call replaces it.
    /// </summary>
    private MonoBehaviour_Event m_alertForm;
    public bool m_isBackCheck;

    /// <summary>
    /// Send pre-increments this, so the first request gets sequence 1 and 0 stays free for server
    /// pushes.
    /// </summary>
    private int m_seq = 0;
    // 응답 대기중인 요청 (순번)
    private Dictionary<int, QueueObj> m_dic_send = new Dictionary<int, QueueObj>();
    // 객체별 마지막 요청
    private Dictionary<MonoBehaviour_Event, QueueObj> m_dic_last = new Dictionary<MonoBehaviour_Event, QueueObj>();

    // 계정 정보 (응답에서 채움)
    public int INVEN_GEM;
    public int INVEN_GOLD;
    public int INVEN_HEART;
    public int INVEN_HEART_MAX;
    /// <summary>
    /// Seconds until the next heart refill; replies reset it and Heart_Count lowers it by one each
    /// second, never below 0.
    /// </summary>
    public int INVEN_HEART_SEC;
    public int INVEN_HEART2;
    public int INVEN_HEART2_MAX;
    public int INVEN_HEART2_SEC;
    /// <summary>
    /// Replaced as a whole by every "ok" reply to an inventory request.
    /// </summary>
    public JsonData JSON_INVEN_NOW;
    /// <summary>
    /// Stays null until the first "ok" INVEN_DB reply; it is keyed by each entry's "id", so a
    /// repeated id keeps the last entry.
    /// </summary>
    public Dictionary<int, JsonData> DIC_JSON_PRICE_DB;
    // 이벤트 이미지 캐시 (url)
    public Dictionary<string, Texture2D> eventImage = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Null means the language has not been worked out yet; the m_LANG getter fills it once.
    /// </summary>
    private string m_lang = null;
    /// <summary>
    /// 언어 코드 - 저장된 SELECT_LANG, 없으면 단말기 언어
    /// </summary>
    public string m_LANG
    {
        get
        {
            // Example: with "ja" saved under SELECT_LANG this gives "ja"; with nothing saved on a
            // Korean-language device it gives "ko".
            if (m_lang == null)
                m_lang = LOADTEXT("SELECT_LANG", Device_Lang());
            return m_lang;
        }
        // Changes only the value in memory; SELECT_LANG in PlayerPrefs is left as it was.
        set { m_lang = value; }
    }
#endregion

#region [접속]
    /// <summary>
    /// 서버 접속 (BuildSettings 의 주소, 포트). 실패하면 callback 에 SERVER_NOTFOUND
    /// </summary>
    /// <param name="isBackCheck">끊기면 백그라운드로 다시 접속</param>
    public void Connect(bool isBackCheck, MonoBehaviour_Event callback)
    {
        m_isBackCheck = isBackCheck;
        m_callback = callback;
        // Debug builds connect to the test server and release builds to the live one, both on the
        // same port.
        string _url = Debug.isDebugBuild ? G.BuildSettings.ServerUrl_TEST : G.BuildSettings.ServerUrl_LIVE;
        Get_Socket().Open(_url, G.BuildSettings.ServerPort);
    }

    public bool IsConnect()
    {
        // Only MSGREADY counts as connected; having no socket at all reports INVALIDATE.
        return Get_State() == SOCKET_STATE.MSGREADY;
    }

    public SOCKET_STATE Get_State()
    {
        if (m_socket == null)
            return SOCKET_STATE.INVALIDATE;

        return m_socket.Get_State();
    }

    public void Exit()
    {
        m_isBackCheck = false;
        if (m_socket != null)
            m_socket.Close();
    }

    /// <summary>
    /// 서버 푸쉬 (SERVER_ALERT ...) 받을 객체
    /// </summary>
    public void Regist_AlertForm(MonoBehaviour_Event _form)
    {
        m_alertForm = _form;
    }

    NetSocket Get_Socket()
    {
        if (m_socket == null)
        {
            // An existing "GUI_Mgr" object is reused; only one created here is marked
            // DontDestroyOnLoad.
            GameObject _obj = GameObject.Find("GUI_Mgr");
            if (_obj == null)
            {
                _obj = new GameObject("GUI_Mgr");
                UnityEngine.Object.DontDestroyOnLoad(_obj);
            }
            m_socket = _obj.GetComponent<NetSocket>();
            if (m_socket == null)
                m_socket = _obj.AddComponent<NetSocket>();
            // The timer runs on the socket component, so it starts once per new socket and stops
            // with that component's GameObject.
            m_socket.StartCoroutine(Heart_Count());

            // 새 소켓 - 이전 요청은 버린다
            m_dic_send.Clear();
            m_dic_last.Clear();
        }
        return m_socket;
    }
#endregion

#region [송수신]
    /// <summary>
    /// Builds "TYPE|token|..." with each token escaped. Example: with m_seq at 6, Send(e,
    /// VALUE_ADD, "gold", "5") sends "7|VALUE_ADD|gold|5" and keeps "VALUE_ADD|gold|5", without the
    /// sequence, in m_msg_sand, which Keep_Data later splits.
    /// </summary>
    QueueObj Send(MonoBehaviour_Event _event, MSG_TYPE _type, params string[] _tokens)
    {
        NetSocket _socket = Get_Socket();
        string _text = _type.ToString();
        foreach (string _token in _tokens)
            _text += "|" + Net_Util.Escape(_token);

        QueueObj _req = new QueueObj(_event, _type);
        _req.m_msg_sand = _text;
        int _seq = ++m_seq;
        // Registered before sending so that both a server reply and the local failure line can
        // find the request.
        m_dic_send[_seq] = _req;
        // A newer request from the same object replaces the older one here, but the older one
        // stays in m_dic_send and is still answered through Event.
        if (_event != null)
            m_dic_last[_event] = _req;

        // 못 보내면 다음 Update 에 SERVER_NOTFOUND 응답
        if (!_socket.Send(_seq + "|" + _text))
            _socket.Push_Local(_seq + "|" + MSG_TYPE.SERVER_NOTFOUND);

        // Returned so that coroutines can poll m_isDone without going through an Event handler.
        return _req;
    }

    /// <summary>
    /// NetSocket.Update 에서 받은 한 줄 처리
    /// </summary>
    public void On_Receive(string _line)
    {
        // Example: "7|VALUE_ADD|15" gives sequence 7, type "VALUE_ADD" and text "15";
        // "0|SERVER_ALERT" has no second bar, so the text is empty. Lines with no bar or a
        // non-numeric sequence are ignored.
        int _p1 = _line.IndexOf('|');
        int _p2 = _p1 < 0 ? -1 : _line.IndexOf('|', _p1 + 1);
        int _seq;
        if (_p1 < 0 || !int.TryParse(_line.Substring(0, _p1), out _seq))
            return;

        string _name = _p2 < 0 ? _line.Substring(_p1 + 1) : _line.Substring(_p1 + 1, _p2 - _p1 - 1);
        string _text = _p2 < 0 ? string.Empty : _line.Substring(_p2 + 1);
        MSG_TYPE _type;
        // An unknown type name becomes SERVER_MSG_TYPE_NOT_FOUND, which Done marks as a SERVER_MSG
        // error because of its prefix.
        if (!Enum.TryParse(_name, out _type))
            _type = MSG_TYPE.SERVER_MSG_TYPE_NOT_FOUND;

        // 서버 푸쉬
        if (_seq == 0)
        {
            // Pushes skip Keep_Data and the request tables entirely.
            Call_Event(m_alertForm, _type, new MSG_paser(_text));
            return;
        }

        QueueObj _req;
        // Sequences not in the table, such as those already answered or cleared by a new socket or
        // a disconnect, are dropped.
        if (!m_dic_send.TryGetValue(_seq, out _req))
            return;
        // Removed before Done so that each sequence is completed at most once.
        m_dic_send.Remove(_seq);
        Done(_req, _type, _text);
    }

    /// <summary>
    /// 접속 실패 / 끊김 - 기다리는 요청은 모두 SERVER_NOTFOUND
    /// </summary>
    public void On_Disconnect(bool _wasDisconnect)
    {
        // The copy is taken and the table cleared before any handler runs, so requests that a
        // handler sends during this loop do not change the collection and are not failed here.
        List<QueueObj> _list = new List<QueueObj>(m_dic_send.Values);
        m_dic_send.Clear();
        foreach (QueueObj _req in _list)
            Done(_req, MSG_TYPE.SERVER_NOTFOUND, string.Empty);

        // false means the connection attempt itself failed, so the Connect caller is told as well.
        if (!_wasDisconnect)
            Call_Event(m_callback, MSG_TYPE.SERVER_NOTFOUND, new MSG_paser(string.Empty));
    }

    void Done(QueueObj _req, MSG_TYPE _type, string _text)
    {
        // A dropped request keeps m_isDone false, and anything polling it keeps waiting.
        if (_req.m_isDrop)
            return;

        // Account fields are updated before the requester hears about the reply, so its handler
        // already sees the new values. Keep_Data gets its own MSG_paser built from the same text,
        // not the one stored in m_msg_receive.
        Keep_Data(_req, _type, new MSG_paser(_text));

        _req.m_isDone = true;
        _req.m_netType = _type;
        _req.m_msg_receive = new MSG_paser(_text);
        // Example: "SERVER_MSG_NOT_FOUND_ID" gives SERVER_MSG, SERVER_NOTFOUND gives DISCONNECT,
        // and "LOGIN" gives NONE.
        _req.IsError = _type == MSG_TYPE.SERVER_NOTFOUND ? Net_Util.ERROR_TYPE.DISCONNECT
            : _type.ToString().StartsWith("SERVER_MSG_") ? Net_Util.ERROR_TYPE.SERVER_MSG : Net_Util.ERROR_TYPE.NONE;

        // Receive_Coroutine 이 기다리면 그쪽으로, 아니면 요청한 객체의 Event 로
        if (_req.m_wait != null)
            Copy(_req, _req.m_wait);
        else
            Call_Event(_req.m_event, _type, _req.m_msg_receive);
    }

    /// <summary>
    /// m_isDone is set last because it is the flag Receive_Coroutine polls; m_wait itself is not
    /// copied.
    /// </summary>
    void Copy(QueueObj _req, QueueObj _result)
    {
        _result.m_event = _req.m_event;
        _result.m_netType = _req.m_netType;
        _result.m_msg_receive = _req.m_msg_receive;
        _result.m_msg_sand = _req.m_msg_sand;
        _result.IsError = _req.IsError;
        _result.m_isDone = true;
    }

    void Call_Event(MonoBehaviour_Event _event, MSG_TYPE _type, MSG_paser _msg)
    {
        // 없어진 객체(닫힌 팝업 등)에는 보내지 않는다
        if (_event == null || ((_event is UnityEngine.Object) && (_event as UnityEngine.Object) == null))
            return;

        // A handler exception is logged instead of thrown, so it cannot stop On_Disconnect from
        // completing the remaining requests.
        try
        {
            _event.Event(_type, _msg);
        }
        catch (Exception e)
        {
            Debug.LogError("Net_ST Event 에러 " + _type + ": " + e);
        }
    }

    /// <summary>
    /// _caller 의 마지막 요청의 응답을 기다려 _result 를 채운다 (_caller.Event 로는 가지 않는다)
    /// </summary>
    public IEnumerator Receive_Coroutine(MonoBehaviour_Event _caller, QueueObj _result)
    {
        QueueObj _req;
        // With no recorded request from this caller, the result is completed at once as a
        // disconnect.
        if (_caller == null || !m_dic_last.TryGetValue(_caller, out _req))
        {
            _result.m_netType = MSG_TYPE.SERVER_NOTFOUND;
            _result.m_msg_receive = new MSG_paser(string.Empty);
            _result.IsError = Net_Util.ERROR_TYPE.DISCONNECT;
            _result.m_isDone = true;
            yield break;
        }
        // Removed so that the same request is waited on only once.
        m_dic_last.Remove(_caller);

        // The reply has already come, and because m_wait was null at that time, the caller's Event
        // has already been called as well.
        if (_req.m_isDone)
        {
            Copy(_req, _result);
            yield break;
        }
        // From here on Done copies into _result and skips the caller's Event; the loop ends on the
        // frame after that copy.
        _req.m_wait = _result;
        _result.m_isDone = false;
        while (!_result.m_isDone)
            yield return null;
    }

    /// <summary>
    /// _caller 에게 올 응답을 모두 버린다
    /// </summary>
    public void Clear_Coroutine(MonoBehaviour_Event _caller)
    {
        // Matching requests stay in m_dic_send until a reply or a disconnect removes them; only
        // their results are discarded.
        foreach (QueueObj _req in m_dic_send.Values)
        {
            if (_req.m_event == _caller)
                _req.m_isDrop = true;
        }
        m_dic_last.Remove(_caller);
    }

    /// <summary>
    /// 응답에서 계정 정보 저장 (요청한 객체가 받기 전에)
    /// </summary>
    void Keep_Data(QueueObj _req, MSG_TYPE _type, MSG_paser _msg)
    {
        switch (_type)
        {
            case MSG_TYPE.QUICK_LOGIN:
            case MSG_TYPE.LOGIN:
            case MSG_TYPE.LOGIN_LOSTPASS:
            case MSG_TYPE.SOCIAL_LOGIN:
                // uid, id, 소셜타입, 소셜id, 닉네임, gold, heart, heart_max, heart_sec, heart2, heart2_max, 새 메일
                _msg.Skip(4);
                STD.I.m_myNick = _msg.NextToken();
                INVEN_GOLD = ToInt(_msg.NextToken());
                INVEN_HEART = ToInt(_msg.NextToken());
                INVEN_HEART_MAX = ToInt(_msg.NextToken());
                INVEN_HEART_SEC = ToInt(_msg.NextToken());
                INVEN_HEART2 = ToInt(_msg.NextToken());
                INVEN_HEART2_MAX = ToInt(_msg.NextToken());
                STD.I.m_myNewMail = _msg.NextToken();
                break;
            // Money-only reply, read in Keep_Money order.
            case MSG_TYPE.INVEN_MONEY:
                Keep_Money(_msg);
                break;
            case MSG_TYPE.INVEN_DB:
                // Expected reply is "ok" followed by a JSON array of price entries; the whole
                // dictionary is rebuilt rather than merged.
                if (_msg.NextToken() == "ok")
                {
                    JsonData _db = JsonMapper.ToObject(_msg.NextToken());
                    DIC_JSON_PRICE_DB = new Dictionary<int, JsonData>();
                    for (int i = 0; i < _db.Count; i++)
                        DIC_JSON_PRICE_DB[(int)_db[i]["id"]] = _db[i];
                }
                break;
            case MSG_TYPE.INVEN_NOW:
            case MSG_TYPE.INVEN_BUY:
            case MSG_TYPE.INVEN_SELL:
            case MSG_TYPE.INVEN_USE:
            case MSG_TYPE.PAKAGE_BUY:
                // ok, 인벤 JSON (사고팔고 쓴 뒤에는 돈도)
                if (_msg.NextToken() == "ok")
                {
                    JSON_INVEN_NOW = JsonMapper.ToObject(_msg.NextToken());
                    // After the inventory JSON, buy, sell, use and package replies carry the seven
                    // money tokens.
                    if (_type != MSG_TYPE.INVEN_NOW)
                        Keep_Money(_msg);
                    // 산 뒤 남은 별 (단말기에 저장)
                    if (_type == MSG_TYPE.INVEN_BUY)
                        m_socket.StartCoroutine(OFF_Save(new Dictionary<string, string> { { "gem", _msg.NextToken() } }, null));
                }
                break;
            case MSG_TYPE.VALUE_ADD:
                // 더한 뒤의 값
                switch (Net_Util.Split(_req.m_msg_sand)[1])
                {
                    case "gold": INVEN_GOLD = ToInt(_msg.NextToken()); break;
                    case "heart": INVEN_HEART = ToInt(_msg.NextToken()); break;
                    case "heart2": INVEN_HEART2 = ToInt(_msg.NextToken()); break;
                }
                break;
            case MSG_TYPE.KILL_ME:
                // A successful account removal clears the saved login and social keys and the
                // nickname.
                if (_msg.NextToken() == "ok")
                    ACCOUNT_Init();
                break;
        }
    }

    /// <summary>
    /// Reads seven tokens in fixed order; a missing or non-numeric token becomes 0 through ToInt.
    /// </summary>
    void Keep_Money(MSG_paser _msg)
    {
        // gold, heart, heart_max, heart_sec, heart2, heart2_max, heart2_sec
        INVEN_GOLD = ToInt(_msg.NextToken());
        INVEN_HEART = ToInt(_msg.NextToken());
        INVEN_HEART_MAX = ToInt(_msg.NextToken());
        INVEN_HEART_SEC = ToInt(_msg.NextToken());
        INVEN_HEART2 = ToInt(_msg.NextToken());
        INVEN_HEART2_MAX = ToInt(_msg.NextToken());
        INVEN_HEART2_SEC = ToInt(_msg.NextToken());
    }

    /// <summary>
    /// 하트 충전까지 남은 초를 1 초마다 줄이고, 최대보다 적은데 0 이면 서버에 다시 묻는다
    /// </summary>
    IEnumerator Heart_Count()
    {
        // Runs for as long as the socket component lives.
        while (true)
        {
            yield return new WaitForSeconds(1);
            INVEN_HEART_SEC = Math.Max(0, INVEN_HEART_SEC - 1);
            INVEN_HEART2_SEC = Math.Max(0, INVEN_HEART2_SEC - 1);
            // Example: with hearts 3 of 5 and one second left, the next tick reaches 0 and sends
            // INVEN_MONEY with no requester, so only Keep_Data uses the reply.
            if (IsConnect() && ((INVEN_HEART < INVEN_HEART_MAX && INVEN_HEART_SEC == 0) || (INVEN_HEART2 < INVEN_HEART2_MAX && INVEN_HEART2_SEC == 0)))
                Call_InvenMoney(null);
        }
    }

    /// <summary>
    /// Returns 0 for null or unparsable text, because TryParse sets the out value to 0 when it
    /// fails.
    /// </summary>
    static int ToInt(string _text)
    {
        int _value;
        int.TryParse(_text, out _value);
        return _value;
    }
#endregion

#region [요청]
    /// <summary>
    /// Each wrapper sends one request with its arguments as tokens, in order, and the reply goes to
    /// _event.Event unless a Receive_Coroutine claims it.
    /// </summary>
    public void Call_PublicValue(MonoBehaviour_Event _event, string _key)             { Send(_event, MSG_TYPE.PUBLIC_VALUE, _key); }
    public void Call_PrivateValGet(MonoBehaviour_Event _event, string _key)           { Send(_event, MSG_TYPE.VALUE_GET, _key); }
    public void Call_PrivateValSet(MonoBehaviour_Event _event, string _key, string _value) { Send(_event, MSG_TYPE.VALUE_SET, _key, _value); }
    public void Call_PrivateValAdd(MonoBehaviour_Event _event, string _key, int _add) { Send(_event, MSG_TYPE.VALUE_ADD, _key, _add.ToString()); }
    public void Call_Find_id(MonoBehaviour_Event _event, string _id)                  { Send(_event, MSG_TYPE.FIND_ID, _id); }
    public void Call_Join(MonoBehaviour_Event _event, string _id, string _pass, string _question, string _answer, string _social_type, string _social_id)
    {
        Send(_event, MSG_TYPE.JOIN, _id, _pass, _question, _answer, _social_type, _social_id);
    }
    public void Call_Login(MonoBehaviour_Event _event, string _uid, string _pass, string _apk_type)            { Send(_event, MSG_TYPE.LOGIN, _uid, _pass, _apk_type); }
    public void Call_LostPassLogin(MonoBehaviour_Event _event, string _uid, string _answer, string _apk_type)  { Send(_event, MSG_TYPE.LOGIN_LOSTPASS, _uid, _answer, _apk_type); }
    public void Call_SocialLogin(MonoBehaviour_Event _event, string _social_type, string _social_id, string _token, string _apk_type)
    {
        Send(_event, MSG_TYPE.SOCIAL_LOGIN, _social_type, _social_id, _token, _apk_type);
    }
    public void Call_SocialLink(MonoBehaviour_Event _event, string _social_type, string _social_id, bool _flag)
    {
        // The flag is sent as "1" or "0".
        Send(_event, MSG_TYPE.SOCIAL_LINK, _social_type, _social_id, _flag ? "1" : "0");
    }
    public void Call_Logout(MonoBehaviour_Event _event)                               { Send(_event, MSG_TYPE.LOGOUT); }
    public void KILL_ME(MonoBehaviour_Event _event, string _text)                     { Send(_event, MSG_TYPE.KILL_ME, _text); }
    public void Call_MailAdmin(MonoBehaviour_Event _event, string _title, string _body, string _category) { Send(_event, MSG_TYPE.MAIL_ADMIN, _title, _body, _category); }
    public void Call_InvenMoney(MonoBehaviour_Event _event)                           { Send(_event, MSG_TYPE.INVEN_MONEY); }
    public void Call_InvenDB(MonoBehaviour_Event _event)                              { Send(_event, MSG_TYPE.INVEN_DB); }
    public void Call_InvenNow(MonoBehaviour_Event _event)                             { Send(_event, MSG_TYPE.INVEN_NOW); }
    /// <summary>
    /// The current INVEN_GEM goes along with the purchase as a second token.
    /// </summary>
    public void Call_InvenBuy(MonoBehaviour_Event _event, string _id_count)           { Send(_event, MSG_TYPE.INVEN_BUY, _id_count, INVEN_GEM.ToString()); }
    public void Call_InvenSell(MonoBehaviour_Event _event, string _id_count)          { Send(_event, MSG_TYPE.INVEN_SELL, _id_count); }
    public void Call_InvenUse(MonoBehaviour_Event _event, string _id_count)           { Send(_event, MSG_TYPE.INVEN_USE, _id_count); }
    public void Call_PakageDB(MonoBehaviour_Event _event)                             { Send(_event, MSG_TYPE.PAKAGE_DB); }
    public void Call_PakageBuy(MonoBehaviour_Event _event, string _pid)               { Send(_event, MSG_TYPE.PAKAGE_BUY, _pid); }
    public void Call_UseCoupon(MonoBehaviour_Event _event, string _coupon)            { Send(_event, MSG_TYPE.COUPON, _coupon); }
    public void Call_PayLog(MonoBehaviour_Event _event, string _sku, int _price, string _signature, string _json, string _payload, string _store)
    {
        Send(_event, MSG_TYPE.PAY_LOG, _sku, _price.ToString(), _signature, _json, _payload, _store);
    }
    public void Call_PayAdLog(MonoBehaviour_Event _event, AD_TYPE _type, string _place, int _count)
    {
        Send(_event, MSG_TYPE.PAY_AD_LOG, _type.ToString(), _place, _count.ToString());
    }
#endregion

#region [계정]
    /// <summary>
    /// 게스트 가입 (저장된 소셜 타입, id 와 함께) - 받은 uid 를 LOGIN_UID 로 저장
    /// </summary>
    public IEnumerator QUICK_JOIN(Action<QueueObj> onResult = null)
    {
        // Sent with no requester, so the reply only reaches this loop through m_isDone; missing
        // social values are sent as empty tokens.
        QueueObj _req = Send(null, MSG_TYPE.QUICK_JOIN, LOADTEXT("SOCIAL_TYPE", string.Empty), LOADTEXT("SOCIAL_ID", string.Empty));
        while (!_req.m_isDone)
            yield return null;

        if (_req.IsSuccess)
            SAVETEXT("LOGIN_UID", _req.m_msg_receive.NextToken());
        if (onResult != null)
            onResult(_req);
    }

    /// <summary>
    /// LOGIN_UID 로 게스트 로그인 (닉네임, 새 메일, 재화는 응답에서 저장)
    /// </summary>
    public IEnumerator QUICK_LOGIN(Action<QueueObj> onResult = null)
    {
        QueueObj _req;
        string _uid = LOADTEXT("LOGIN_UID", string.Empty);
        // With no saved uid, a not-found-id error is built locally and nothing is sent; its
        // m_isDone stays false, but onResult still gets it straight away.
        if (string.IsNullOrEmpty(_uid))
        {
            _req = new QueueObj(null, MSG_TYPE.SERVER_MSG_NOT_FOUND_ID);
            _req.IsError = Net_Util.ERROR_TYPE.SERVER_MSG;
            _req.m_msg_receive = new MSG_paser(string.Empty);
        }
        else
        {
            _req = Send(null, MSG_TYPE.QUICK_LOGIN, _uid);
            while (!_req.m_isDone)
                yield return null;
        }
        if (onResult != null)
            onResult(_req);
    }

    /// <summary>
    /// 단말기의 계정 정보 초기화 (다른 계정으로 바꾸기 전)
    /// </summary>
    public void ACCOUNT_Init()
    {
        // Blank strings are saved rather than keys deleted, so LOADTEXT returns empty and not its
        // default.
        SAVETEXT("LOGIN_UID", string.Empty);
        SAVETEXT("SOCIAL_TYPE", string.Empty);
        SAVETEXT("SOCIAL_ID", string.Empty);
        STD.I.m_myNick = string.Empty;
        STD.I.m_myNewMail = "0";
    }

    /// <summary>
    /// 비밀번호 해시 (평문 대신 보낸다, 실행마다 같은 값)
    /// </summary>
    public int GetHash(string _text)
    {
        // Example: "ab" gives 17*31+97 = 624, then 624*31+98 = 19442; unchecked lets long input
        // wrap around, and null hashes to 17.
        int _hash = 17;
        foreach (char _ch in _text ?? string.Empty)
            _hash = unchecked(_hash * 31 + _ch);
        return _hash;
    }

    /// <summary>
    /// 입력 문자열 정리 - 구분자와 제어문자를 빼고 앞뒤 공백 제거
    /// </summary>
    public string CPC(string _text)
    {
        // Example: " a|b\n " drops the bar and the line feed to give " ab ", then Trim leaves
        // "ab".
        string _out = string.Empty;
        foreach (char _ch in _text ?? string.Empty)
        {
            if (_ch != '|' && !char.IsControl(_ch))
                _out += _ch;
        }
        return _out.Trim();
    }

    static string Device_Lang()
    {
        // Korean and Japanese map to their codes; every other system language falls back to "en".
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean: return "ko";
            case SystemLanguage.Japanese: return "ja";
            default: return "en";
        }
    }
#endregion

#region [단말기 저장]
    public string LOADTEXT(string _key, string _default)
    {
        return PlayerPrefs.GetString(_key, _default);
    }

    public void SAVETEXT(string _key, string _value)
    {
        PlayerPrefs.SetString(_key, _value);
        // Flushed on every write, so each value is on disk before the call returns.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 오프라인 저장값 읽기 - 넘긴 값이 기본값, 자리에서 채운다
    /// </summary>
    public IEnumerator OFF_Load(Dictionary<string, string> _data, Action _onLoaded)
    {
        if (_data != null)
        {
            // The keys are copied first because the loop writes values back into the same
            // dictionary; each is read from "OFF_" plus the key, with the passed value as the
            // default.
            foreach (string _key in new List<string>(_data.Keys))
                _data[_key] = LOADTEXT("OFF_" + _key, _data[_key]);
        }
        if (_onLoaded != null)
            _onLoaded();
        // All the work happens on the first step, so the callback runs before the coroutine ends.
        yield break;
    }

    /// <summary>
    /// 오프라인 저장 - "gem" 은 INVEN_GEM 도 바꾼다 (잔액은 이렇게만 바뀐다)
    /// </summary>
    public IEnumerator OFF_Save(Dictionary<string, string> _data, Action _onSaved)
    {
        foreach (KeyValuePair<string, string> _pair in _data)
        {
            SAVETEXT("OFF_" + _pair.Key, _pair.Value);
            // Only "gem" also updates memory; a non-numeric value sets INVEN_GEM to 0.
            if (_pair.Key == "gem")
                INVEN_GEM = ToInt(_pair.Value);
        }
        if (_onSaved != null)
            _onSaved();
        yield break;
    }
#endregion
}
