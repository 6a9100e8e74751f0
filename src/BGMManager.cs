/*
 * Plays one of six fixed tracks on the shared player object registered by BGMContinue. PlayAudio
 * first looks up the AudioSource from BGMPlayer and caches it. It then builds a Resources path
 * under "bgm/" from the type and sets looping, which is off only for CLEAR and FAIL. Finally it
 * loads the clip and restarts playback from the start.
 */
using UnityEngine;

public class BGMManager : Singleton<BGMManager>
{
    /// <summary>
    /// BGM의 타입.
    /// </summary>
    public enum BGM_TYPE
    {
        NORMAL = 0,//각 에피소드별 일반 BGM
        PREMIUM = 1,//각 에피소드별 특별 BGM
        DAILY = 2,//데일리 BGM
        CLEAR = 3,//클리어 시 BGM
        FAIL = 4,//실패 시 BGM
        TITLE = 5,//초기 로딩 시 BGM
    }

    public GameObject BGMPlayer;
    public AudioSource audio;
    public void PlayAudio(BGM_TYPE type)
    {
        if(audio == null)
        {
            // BGMPlayer must already be assigned when the first PlayAudio call arrives; later
            // calls reuse the cached source.
            audio = BGMPlayer.GetComponent<AudioSource>();
        }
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
        // For example, TITLE loads "bgm/b00_title" with loop on, and FAIL loads "bgm/b05_fail"
        // with loop off.
        audio.clip = Resources.Load<AudioClip>(path);
        audio.UnPause();
        audio.Play();
    }
}
