using System.Collections.Generic;

/// <summary>
/// 미로 한 판의 모양.
/// The code shows no maze file format, so a maze file is the plainest text grid: (2*Height+1) lines of
/// (2*Width+1) characters, cells at odd line/column positions, '#' a wall, 'S' the start cell and 'F' the
/// finish cell.
/// </summary>
public class Maze
{
    public int Width;
    public int Height;
    public int startX, startY;
    public int finishX, finishY;

    string[] lines;

    public Maze(string text)
    {
        lines = text.Replace("\r", "").Trim('\n').Split('\n');
        Width = (lines[0].Length - 1) / 2;
        Height = (lines.Length - 1) / 2;

        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                char c = lines[2 * y + 1][2 * x + 1];
                if (c == 'S') { startX = x; startY = y; }
                if (c == 'F') { finishX = x; finishY = y; }
            }
        }
    }

    /// <summary>
    /// Wall on the (dx, dy) side of cell (x, y); dy -1 is the top side.
    /// </summary>
    public bool IsWall(int x, int y, int dx, int dy)
    {
        return lines[2 * y + 1 + dy][2 * x + 1 + dx] == '#';
    }
}
