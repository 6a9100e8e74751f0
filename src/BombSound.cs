using UnityEngine;

/// <summary>
/// One-shot sound object that removes itself when playback ends.
/// </summary>
public class BombSound : MonoBehaviour {
    public AudioSource audio;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (audio.isPlaying == false)
            Destroy(gameObject);
	}
}
