/*
 * Waits until the main scene's UI reaches the attendance check, ready-to-touch or other-game check
 * state. It then starts the full save load and reads the stage table. If no scene reference is
 * assigned, it falls back to the SceneMain on "UI Root".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataManagerRunner : MonoBehaviour
{
	public SceneMain main;
    // Start is called before the first frame update
    void Start()
    {
		if(main == null)
		{
			main = GameObject.Find("UI Root").GetComponent<SceneMain>();
		}

        StartCoroutine(LoadDataManager());

        Debug.LogError("NOOOOOOOOO");
    }

    IEnumerator LoadDataManager()
    {
        bool outLoop = true;
        // Polls the UI state once per frame.
        while (outLoop)
        {
            switch (main.m_UI_SATATE)
            {
                case SceneMain.UI_STATE.CHECK_ATTENDANCE:
                case SceneMain.UI_STATE.READY_TOUCH:
                case SceneMain.UI_STATE.CHECK_OTHRTGAME:
                    outLoop = false;
                    break;
            }

            yield return null;
        }

        Singleton<DataManager>.Instance.ReadAllData();

        // This runs right after ReadAllData starts, not after it finishes.
        Singleton<DataManager>.Instance.ReadStageData();
    }
}
