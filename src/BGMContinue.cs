/*
 * Keeps one music player object alive across scene loads and lets its playback position carry
 * over. The first instance registers itself as BGMManager's BGMPlayer and survives loads, while
 * later copies destroy themselves. While save is on, Update copies the audio time into a static
 * field each frame, and PlayWithSavedTime resumes from that field.
 */
using UnityEngine;

public class BGMContinue : MonoBehaviour
{
    public AudioSource audio;
    static float timeSaved;

    // Start is called before the first frame update
    void Start()
    {
        if (Singleton<BGMManager>.Instance.BGMPlayer == null)
        {
            Singleton<BGMManager>.Instance.BGMPlayer = gameObject;
            DontDestroyOnLoad(gameObject);
            if( playWithSaved)
            {
                PlayWithSavedTime();
                save = true;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public bool save;
    public bool playWithSaved;

    public void SaveTimeFromNowOn(bool save)
    {
        this.save = save;
    }

    public void PlayWithSavedTime()
    {
        audio.Play();
        // The time is set after Play, so playback starts and then jumps to the stored position;
        // timeSaved is zero until something has been recorded.
        audio.time = timeSaved;
    }

    // Update is called once per frame
    void Update()
    {
        audio.enabled = STD.I.OPTION_BGM;
        if(save)
        {
            timeSaved = audio.time;
        }
    }
}
