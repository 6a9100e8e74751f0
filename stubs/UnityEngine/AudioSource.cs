// Stand-in for the Unity engine's AudioSource: plays nothing, but keeps its clip and loop and is playing (while enabled)
// for the clip's length (engine time) after Play; time is the position in the clip.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        bool m_playing;
        float m_startTime;   // engine time at position 0

        public bool isPlaying
        {
            get
            {
                if (m_playing && !loop && (clip == null || Time.time - m_startTime >= clip.length))
                    m_playing = false;
                return m_playing && enabled;
            }
        }

        public float time
        {
            get
            {
                if (clip == null || clip.length <= 0f)
                    return 0f;
                float t = Time.time - m_startTime;
                return loop ? t % clip.length : System.Math.Min(t, clip.length);
            }
            set { m_startTime = Time.time - value; }
        }

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
        }

        // Nothing here pauses a source, so there is nothing to resume.
        public void UnPause() { }
    }
}
