// Stand-in for the Unity engine's WWW: loads a URL (file paths at once, http(s) in the background) and is waitable in a coroutine.
using System;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_url;
        readonly WebLoad m_load;
        Texture2D m_texture;

        public WWW(string url)
        {
            m_url = url;
            m_load = WebLoad.Start(url);
        }

        public override bool keepWaiting { get { return !isDone; } }

        public bool isDone { get { return m_load.done; } }
        public string error { get { return isDone ? m_load.error : null; } }
        public string text { get { return isDone ? WebLoad.Text(m_load.bytes) : ""; } }

        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    m_texture = new Texture2D(2, 2);
                    m_texture.name = WebLoad.FileName(m_url);
                    if (isDone && m_load.bytes != null)
                        m_texture.LoadImage(m_load.bytes);
                }
                return m_texture;
            }
        }

        public AudioClip GetAudioClip()
        {
            return AudioClip.FromBytes(WebLoad.FileName(m_url), isDone ? m_load.bytes : null);
        }

        public void Dispose() { }

        public static string EscapeURL(string s)
        {
            // form-style: spaces as '+', the rest percent-encoded
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }
    }
}
