using UnityEngine;

/// <summary>
/// 플레이어 이동 : 방향 버튼이 MoveUp/MoveDown/MoveLeft/MoveRight 를 부른다. One call moves one block unless a wall
/// is on that side; only moves made count in GameManager.moveUsed.
/// </summary>
public class PlayerControl : MonoBehaviour
{
    MazeBlockBehavior current;

    public MazeBlockBehavior CurrentBlock { get { return current; } }

    public void SetBlock(MazeBlockBehavior block)
    {
        current = block;
        transform.localPosition = block.transform.localPosition;
    }

    public void MoveUp()
    {
        Move(current.wallTop, current.TopBlock);
    }

    public void MoveDown()
    {
        Move(current.wallBottom, current.BottomBlock);
    }

    public void MoveLeft()
    {
        Move(current.wallLeft, current.LeftBlock);
    }

    public void MoveRight()
    {
        Move(current.wallRight, current.RightBlock);
    }

    void Move(bool wall, MazeBlockBehavior next)
    {
        GameManager mgr = Singleton<GameManager>.Instance;
        // No moves before the countdown ends, after the finish, or while paused by the pan or the shop.
        if (!mgr.gameStarted || mgr.isPaused || mgr.shopPause)
            return;

        if (wall || next == null)
        {
            Singleton<TutorialManager>.Instance.WrongWay(transform.position);
            return;
        }

        SetBlock(next);
        mgr.moveUsed++;
        Singleton<TutorialManager>.Instance.Guide();
    }
}
