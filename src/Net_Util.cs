using System.Collections.Generic;
using System.Text;

///----------
/// 네트워크 유틸 - 한 줄 메시지 "순번|형식|토큰|토큰..." 의 토큰 변환
/// 토큰 안의 '\' 는 "\\", '|' 는 "\p", 줄바꿈은 "\r" "\n" 으로 보낸다
///----------
public class Net_Util
{
    /// <summary>
    /// 응답 결과 (Net_ST.QueueObj.IsError)
    /// </summary>
    public enum ERROR_TYPE
    {
        /// <summary>
        /// 정상 응답
        /// </summary>
        NONE,
        /// <summary>
        /// 서버 에러 응답 (m_netType 이 SERVER_MSG_*)
        /// </summary>
        SERVER_MSG,
        /// <summary>
        /// 서버 접속 실패 / 끊김 (m_netType 이 SERVER_NOTFOUND)
        /// </summary>
        DISCONNECT,
    }

    public static string Escape(string _token)
    {
        return (_token ?? string.Empty).Replace("\\", "\\\\").Replace("|", "\\p").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    public static List<string> Split(string _line)
    {
        List<string> _list = new List<string>();
        StringBuilder _sb = new StringBuilder();
        for (int i = 0; i < _line.Length; i++)
        {
            char _ch = _line[i];
            if (_ch == '|')
            {
                _list.Add(_sb.ToString());
                _sb.Length = 0;
            }
            else if (_ch == '\\' && i + 1 < _line.Length)
            {
                char _e = _line[++i];
                _sb.Append(_e == 'p' ? '|' : _e == 'n' ? '\n' : _e == 'r' ? '\r' : _e);
            }
            else
            {
                _sb.Append(_ch);
            }
        }
        _list.Add(_sb.ToString());
        return _list;
    }
}
