/*
 * Picks a track by type and plays it on its own AudioSource, using the same path and loop table as
 * BGMManager. It coordinates with a BGMContinue so the title track resumes where it left off,
 * while other tracks start fresh. Those other tracks also stop the title position from being
 * overwritten.
 */
using UnityEngine;

public class BGMSelector : MonoBehaviour
{
    public AudioSource audio;
    public BGMContinue continuer;

    public enum BGM_TYPE
    {
        NORMAL = 0,//각 에피소드별 일반 BGM
        PREMIUM = 1,//각 에피소드별 특별 BGM
        DAILY = 2,//데일리 BGM
        CLEAR = 3,//클리어 시 BGM
        FAIL = 4,//실패 시 BGM
        TITLE = 5,//초기 로딩 시 BGM
    }

    public void PlayAudio(BGM_TYPE type)
    {
        string path = "bgm/";
        switch (type)
        {
            case BGM_TYPE.TITLE:
                path += "b00_title";
                audio.loop = true;
                break;
            case BGM_TYPE.CLEAR:
                path += "b04_clear";
                audio.loop = false;
                break;
            case BGM_TYPE.PREMIUM:
                path += "b02_premium";
                audio.loop = true;
                break;
            case BGM_TYPE.NORMAL:
                path += "b01_normal";
                audio.loop = true;
                break;
            case BGM_TYPE.DAILY:
                path += "b03_daily";
                audio.loop = true;
                break;
            case BGM_TYPE.FAIL:
                path += "b05_fail";
                audio.loop = false;
                break;
        }
        audio.clip = Resources.Load<AudioClip>(path);
        audio.UnPause(); 
        // TITLE goes through the continuer, which plays its own audio from the stored time and
        // then keeps recording. Any other track plays from the start with recording switched off,
        // so the saved title position stays where the title stopped.
        if(type == BGM_TYPE.TITLE)
        {
            continuer.PlayWithSavedTime();
            continuer.SaveTimeFromNowOn(true);
        }
        else
        {
            audio.Play();
            continuer.SaveTimeFromNowOn(false);
        }
    }

    private void BGMPlay(string path)
    {
        // Loads and plays a clip from a given path without touching loop or the continuer.
        audio.clip = Resources.Load<AudioClip>(path);
        audio.UnPause();
        audio.Play();
    }
}
