using System.Collections.Generic;

///----------
/// 서버 응답 토큰 읽기 (형식 뒤의 토큰들, 읽은 위치를 기억한다)
///----------
public class MSG_paser
{
    private string m_text;
    private List<string> m_tokens;
    private int m_index = 0;

    public MSG_paser(string _text)
    {
        m_text = _text ?? string.Empty;
        m_tokens = m_text.Length == 0 ? new List<string>() : Net_Util.Split(m_text);
    }

    /// <summary>
    /// 다음 토큰, 끝을 지나면 빈 문자열
    /// </summary>
    public string NextToken()
    {
        if (m_index >= m_tokens.Count)
            return string.Empty;

        return m_tokens[m_index++];
    }

    public void Skip(int _count)
    {
        m_index += _count;
    }

    /// <summary>
    /// 받은 토큰 전체 (로그용)
    /// </summary>
    public string GetText()
    {
        return m_text;
    }
}
