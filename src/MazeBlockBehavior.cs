using UnityEngine;

/// <summary>
/// 미로의 한 칸 : 이웃 칸, 벽 여부, 벽 스프라이트.
/// </summary>
public class MazeBlockBehavior : MonoBehaviour
{
    public MazeBlockBehavior TopBlock;
    public MazeBlockBehavior BottomBlock;
    public MazeBlockBehavior LeftBlock;
    public MazeBlockBehavior RightBlock;

    public bool wallTop;
    public bool wallBottom;
    public bool wallLeft;
    public bool wallRight;

    /// <summary>
    /// Wall sprites; null where the side has no wall.
    /// </summary>
    public UISprite top;
    public UISprite bottom;
    public UISprite left;
    public UISprite right;
}
