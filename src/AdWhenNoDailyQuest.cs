/*
 * On Start, counts one game-scene load toward AdController's interstitial cadence.
 */
using UnityEngine;

public class AdWhenNoDailyQuest : MonoBehaviour
{

    void Start()
    {
        Singleton<AdController>.Instance.OnGameSceneLoad();
    }

    void Update()
    {

    }
}
