// Stand-in for the Unity engine's AudioSource: plays nothing, but keeps its clip and loop and is playing
// for the clip's length (engine time) after Play, or until Stop/Pause.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        bool m_playing;
        bool m_paused;
        float m_startTime;   // engine time at position 0

        public bool isPlaying
        {
            get
            {
                if (!m_playing || m_paused)
                    return false;
                if (!loop && (clip == null || Time.time - m_startTime >= clip.length))
                    m_playing = false;
                return m_playing;
            }
        }

        public float time
        {
            get
            {
                if (clip == null || clip.length <= 0f)
                    return 0f;
                float t = (m_paused ? m_pausedAt : Time.time) - m_startTime;
                return loop ? t % clip.length : System.Math.Min(t, clip.length);
            }
            set { m_startTime = (m_paused ? m_pausedAt : Time.time) - value; }
        }

        float m_pausedAt;

        public void Play()
        {
            m_playing = true;
            m_paused = false;
            m_startTime = Time.time;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
        }

        public void Pause()
        {
            if (m_playing && !m_paused)
            {
                m_paused = true;
                m_pausedAt = Time.time;
            }
        }

        public void UnPause()
        {
            if (m_paused)
            {
                m_paused = false;
                m_startTime += Time.time - m_pausedAt;
            }
        }
    }
}
