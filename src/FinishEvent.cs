/*
 * Ends a round when the player enters this trigger while a game is running. Daily games clear
 * after half a second. Otherwise, if GameManager has contiguous stage data, the next stage starts
 * at once; without it, the game clears after the same delay.
 */
using UnityEngine;

public class FinishEvent : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (!Singleton<GameManager>.Instance.gameStarted)
                return;

            Singleton<GameManager>.Instance.gameStarted = false; // not to trigger OnTriggerEnter second time

            Debug.Log("Game Finished");


            if (Singleton<DailyQuestManager>.Instance.isDaily)
            {
                // Invoke looks the method up by name, so renaming GameClear silently stops the
                // delayed clear.
                Invoke("GameClear", 0.5f);
            }
            else
            {
                TextAsset asset = Singleton<GameManager>.Instance.GetContiguousStageData();

                if (asset != null)
                {
                    Singleton<GameManager>.Instance.GameStart(asset,null);
                }
                else
                {
                    Invoke("GameClear", 0.5f);
                }
            }
        }
    }

    void GameClear()
    {
        Singleton<GameManager>.Instance.GameClear();
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
