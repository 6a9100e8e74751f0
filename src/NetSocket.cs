using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

///----------
/// 게임서버 TCP 소켓 (GUI_Mgr 에 붙어서 씬이 바뀌어도 유지)
/// 받은 줄은 수신 스레드가 큐에 넣고, Update 에서 메인 스레드로 Net_ST 에 넘긴다
///----------
public class NetSocket : MonoBehaviour
{
    /// <summary>
    /// 다시 접속 시도 간격 (초)
    /// </summary>
    private const double RETRY_SEC = 5;

    private volatile SOCKET_STATE m_state = SOCKET_STATE.INVALIDATE;
    private TcpClient m_tcp;
    private StreamWriter m_writer;
    private bool m_isOpening;
    private string m_host;
    private int m_port;
    private DateTime m_retry_time;
    // 수신 줄, null 은 접속 실패 / 끊김
    private ConcurrentQueue<string> m_queue_receive = new ConcurrentQueue<string>();

    public SOCKET_STATE Get_State()
    {
        return m_state;
    }

    /// <summary>
    /// 접속 시작 (백그라운드), 이미 접속중이거나 접속되어 있으면 무시
    /// </summary>
    public void Open(string _host, int _port)
    {
        if (m_isOpening || m_state == SOCKET_STATE.MSGREADY)
            return;

        m_host = _host;
        m_port = _port;
        m_isOpening = true;
        // 재접속 시도중에는 DISCONNECT 유지
        if (m_state != SOCKET_STATE.DISCONNECT)
            m_state = SOCKET_STATE.INVALIDATE;

        ConcurrentQueue<string> _queue = m_queue_receive;
        Thread _thread = new Thread(() =>
        {
            TcpClient _tcp = new TcpClient();
            try
            {
                _tcp.Connect(_host, _port);
                m_tcp = _tcp;
                m_writer = new StreamWriter(_tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                m_state = SOCKET_STATE.MSGREADY;
                StreamReader _reader = new StreamReader(_tcp.GetStream(), new UTF8Encoding(false));
                string _line;
                while ((_line = _reader.ReadLine()) != null)
                    _queue.Enqueue(_line);
            }
            catch (Exception) { }
            _tcp.Close();
            _queue.Enqueue(null);
        });
        _thread.IsBackground = true;
        _thread.Start();
    }

    /// <summary>
    /// 한 줄 보내기, 실패하면 false
    /// </summary>
    public bool Send(string _line)
    {
        if (m_state != SOCKET_STATE.MSGREADY)
            return false;

        try
        {
            lock (m_writer)
                m_writer.WriteLine(_line);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// 보내지 못한 요청의 응답을 대신 넣는다 (다음 Update 에 처리)
    /// </summary>
    public void Push_Local(string _line)
    {
        m_queue_receive.Enqueue(_line);
    }

    public void Close()
    {
        if (m_tcp != null)
            m_tcp.Close();
    }

    void Update()
    {
        string _line;
        while (m_queue_receive.TryDequeue(out _line))
        {
            if (_line == null)
            {
                bool _wasDisconnect = m_state == SOCKET_STATE.DISCONNECT;
                m_state = SOCKET_STATE.DISCONNECT;
                m_isOpening = false;
                m_retry_time = DateTime.Now.AddSeconds(RETRY_SEC);
                Net_ST.I.On_Disconnect(_wasDisconnect);
            }
            else
            {
                Net_ST.I.On_Receive(_line);
            }
        }

        // 끊겼으면 백그라운드로 다시 접속
        if (m_state == SOCKET_STATE.DISCONNECT && !m_isOpening && Net_ST.I.m_isBackCheck && DateTime.Now >= m_retry_time)
            Open(m_host, m_port);
    }

    void OnDestroy()
    {
        Close();
    }
}
