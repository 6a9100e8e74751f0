/*
 * Splits CSV text into rows of cell strings in one pass, one character at a time. A quote flag
 * switches modes. In quoted mode, commas and newlines stay in the cell. In plain mode, a comma
 * ends a cell, a newline ends a row and a carriage return is dropped.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// u8csv 테이블 읽기 : [행][열], 따옴표 안의 쉼표/개행/"" 는 값으로 둔다
/// </summary>
public class CsvParser
{
    public string[][] Parse(TextReader _reader)
    {
        List<string[]> _rows = new List<string[]>();
        List<string> _row = new List<string>();
        StringBuilder _cell = new StringBuilder();
        bool _isQuote = false;
        int _c;

        while ((_c = _reader.Read()) != -1)
        {
            char _ch = (char)_c;
            if (_isQuote)
            {
                // Inside quotes, a doubled quote is read as one quote by consuming the second; a
                // lone quote only closes quoting, so quoted and unquoted text join in one cell.
                if (_ch != '"')
                    _cell.Append(_ch);
                else if (_reader.Peek() == '"')
                    _cell.Append((char)_reader.Read());
                else
                    _isQuote = false;
            }
            else if (_ch == '"')
                _isQuote = true;
            else if (_ch == ',')
            {
                _row.Add(_cell.ToString());
                _cell.Length = 0;
            }
            else if (_ch == '\n')
            {
                _row.Add(_cell.ToString());
                _cell.Length = 0;
                _rows.Add(_row.ToArray());
                _row.Clear();
            }
            else if (_ch != '\r')
                _cell.Append(_ch);
        }

        // 마지막 줄에 개행이 없는 경우
        if (_cell.Length > 0 || _row.Count > 0)
        {
            _row.Add(_cell.ToString());
            _rows.Add(_row.ToArray());
        }
        return _rows.ToArray();
    }
}
