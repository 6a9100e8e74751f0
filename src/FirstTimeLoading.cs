using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading scene: reads data once, then switches scene when episode data is ready.
/// </summary>
public class FirstTimeLoading : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Singleton<DataManager>.Instance.ReadStageData();
        Singleton<DataManager>.Instance.ReadAllData();
	}
	
	// Update is called once per frame
	void Update () {
	
        // Checked every frame; LoadScene may be called again on frames before the switch
        // completes.
        if(Singleton<DataManager>.Instance.isEpisodeDataLoaded)
            SceneManager.LoadScene("game_scene");
	}
}
