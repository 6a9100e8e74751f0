/*
 * On the big map, once the game has started and the maze has loaded, slides the camera along x to
 * follow the player between a left and a right bound taken from the maze blocks. Outside big-map
 * mode, the camera is held at the origin every frame.
 */
using UnityEngine;

public class CharacterCamera : MonoBehaviour {

    public GameObject player;
    public bool isBigMap = false;

    PlayerControl playerComp;

    int sx,sy;

	// Use this for initialization
	void Start () {
        playerComp = player.GetComponent<PlayerControl>();
	}
	
	// Update is called once per frame
	void Update () {
        if (!Singleton<GameManager>.Instance.gameStarted)
            return;

        // Finds the player by tag if the reference is lost. Start still needs a set player to
        // fetch its PlayerControl.
        if(player == null)
            player = GameObject.FindGameObjectWithTag("Player");

        if(isBigMap)
        {
            if (Singleton<MazeLoader>.Instance.IsMazeLoadDone())
            {
                Maze current = Singleton<MazeLoader>.Instance.CurrentMaze;
                MazeBlockBehavior[][] mappedObject = Singleton<MazeLoader>.Instance.mappedObject;

                float playerX = player.transform.localPosition.x;

                int cut = current.Height / 2;

                float mazeLeft = mappedObject[cut][0].transform.localPosition.x;
                float mazeRight = mappedObject[current.Width - cut][0].transform.localPosition.x;

                // For an even height, the left bound moves halfway toward row cut-1; for example,
                // x=50 and x=40 give dif -10 and mazeLeft 45.
                if(current.Height % 2 == 0)
                {
                    float dif = mappedObject[cut-1][0].transform.localPosition.x - mazeLeft;
                    mazeLeft += dif / 2.0f;
                }

                // Right of mazeRight, neither branch runs, so the camera keeps its last x.
                if(playerX >= mazeLeft && playerX <= mazeRight)
                {
                    transform.localPosition = new Vector3(player.transform.localPosition.x,transform.localPosition.y,transform.localPosition.z);
                }

                // At or left of the bound, x snaps to 0 rather than to mazeLeft; exactly at
                // mazeLeft this overrides the tracking set just above.
                if (playerX <= mazeLeft)
                    transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
              
            }
        }
        else
        {
            transform.localPosition = new Vector3(0, 0, 0);
        }
	}
}
