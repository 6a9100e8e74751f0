/*
 * Pans a camera over the maze while the game is paused, then hands control back to the character
 * camera. Init hides the character camera and starts a tween from the maze's left reference block
 * to its right one. Each call to TweenDone then advances the sequence, and the leftToRightDone
 * flag tells it which leg has just finished.
 */
using UnityEngine;

public class BigMapObservingCamera : MonoBehaviour {

    public CharacterCamera characterCam;
    public TweenPosition tween;
    bool leftToRightDone = false;
    Vector3 startPos;
    Vector3 rightPos;
    Vector3 endPos;
    public void Init()
    {
        Singleton<GameManager>.Instance.isPaused = true;
        GetComponent<Camera>().enabled = true;
        this.gameObject.SetActive(true);
        characterCam.enabled = false;
        characterCam.gameObject.SetActive(false);
        // The character camera is zeroed before endPos is read, so the return leg always ends at
        // (0,0,0).
        characterCam.transform.localPosition = new Vector3(0, 0, 0);
        leftToRightDone = false;

        Maze current = Singleton<MazeLoader>.Instance.CurrentMaze;
        MazeBlockBehavior[][] mappedObject = Singleton<MazeLoader>.Instance.mappedObject;
        // Both pan ends come from element 0 of rows indexed by half the height; for example,
        // Height 10 and Width 30 read rows 5 and 25.
        int cut = current.Height / 2 ;
        float mazeLeft = mappedObject[cut][0].transform.localPosition.x;
        float mazeRight = mappedObject[current.Width - cut][0].transform.localPosition.x;

        startPos = new Vector3(mazeLeft, 0, 0);
        rightPos = new Vector3(mazeRight, 0, 0);
        endPos = characterCam.transform.localPosition;

        tween.from = startPos;
        tween.to = rightPos;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    public void TweenDone()
    {
        // The first finish starts the return leg. The second finish restores the character camera,
        // starts the countdown and unpauses the game.
        if(!leftToRightDone)
        {
            leftToRightDone = true;

            tween.from = rightPos;
            tween.to = endPos;
            tween.ResetToBeginning();
            tween.PlayForward();
        }
        else
        {
            this.gameObject.SetActive(false);
            characterCam.enabled = true;
            characterCam.gameObject.SetActive(true);

            Singleton<GameManager>.Instance.countdown.Init();
            Singleton<GameManager>.Instance.isPaused = false;
        }

    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
