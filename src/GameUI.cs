using UnityEngine;

/// <summary>
/// 게임 중 화면 : 스테이지 번호, 시간, 이동 수, 폭탄과 상점 버튼. The direction buttons call PlayerControl.
/// </summary>
public class GameUI : MonoBehaviour
{
    /// <summary>
    /// 폭탄 버튼 : places a bomb on the player's block; it opens the block's walls when its animation ends.
    /// </summary>
    public void Bomb()
    {
        GameManager mgr = Singleton<GameManager>.Instance;
        if (!mgr.gameStarted || mgr.isPaused || mgr.shopPause)
            return;

        GameObject go = Instantiate(mgr.bomb, mgr.bombParent.transform, false);
        go.SetActive(true);
        Bomb bomb = go.GetComponent<Bomb>();
        bomb.SetSize((int)Singleton<MazeLoader>.Instance.blockSize);
        bomb.PlaceBomb(mgr.gameCamera.player.GetComponent<PlayerControl>().CurrentBlock);
    }

    public void Shop()
    {
        Singleton<WealthManager>.Instance.ShopPopup();
    }
}
