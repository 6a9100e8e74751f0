/*
 * While running, Guide hides the wrong-way marker, gets each block's distance to the finish from
 * MazeLoader, and points the finger at an open neighbour of the player's block that is one step
 * closer. Begin starts the guide and shows the first hint, End hides both markers, and WrongWay
 * shows its marker only while the guide is running.
 */
using UnityEngine;

/// <summary>
/// 첫 플레이 튜토리얼 : 손가락이 다음 칸(결승점까지 가장 짧은 길)을 가리키고, 벽에 막히면 wrongGuider 를 보여준다.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
    public GuiderController fingerGuider;
    public GuiderController wrongGuider;

    bool running = false;

    public void Begin()
    {
        running = true;
        Guide();
    }

    public void End()
    {
        running = false;
        fingerGuider.Hide();
        wrongGuider.Hide();
    }

    public void Guide()
    {
        if (!running)
            return;
        wrongGuider.Hide();

        MazeLoader loader = Singleton<MazeLoader>.Instance;
        PlayerControl player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControl>();
        var dist = loader.DistanceToFinish();
        foreach (MazeBlockBehavior next in loader.OpenNeighbours(player.CurrentBlock))
        {
            // A neighbour at one less than the player's distance lies on a shortest path; at
            // distance 4, the finger goes to the first open neighbour at 3. If no neighbour
            // qualifies, the finger stays where it was.
            if (dist.ContainsKey(next) && dist[next] == dist[player.CurrentBlock] - 1)
            {
                fingerGuider.Show(next.transform.position);
                return;
            }
        }
    }

    public void WrongWay(Vector3 position)
    {
        if (!running)
            return;
        wrongGuider.Show(position);
    }
}
