// Stand-in for the Unity engine's UnityWebRequest (the old Send/isError API): GET of a URL (file paths at once, http(s)
// in the background) whose Send() gives a waitable AsyncOperation; the answer goes to its download handler.
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string m_url;
        WebLoad m_load;

        public UnityWebRequest(string url) { m_url = url; }

        public DownloadHandler downloadHandler { get; set; }

        public bool isDone { get { return m_load != null && m_load.done; } }
        // a request that could not be made or read (an HTTP error status is not one)
        public bool isError { get { return isDone && m_load.error != null && m_load.responseCode == 0; } }

        public AsyncOperation Send()
        {
            DownloadHandler handler = downloadHandler;
            m_load = WebLoad.Start(m_url, load =>
            {
                if (handler != null)
                    handler.Receive(load.bytes, load.error == null);
            });
            return new AsyncOperation(() => m_load.done);
        }

        public void Dispose() { }
    }

    public class DownloadHandler
    {
        internal virtual void Receive(byte[] data, bool ok) { }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_texture;

        public DownloadHandlerTexture(bool readable) { }

        internal override void Receive(byte[] data, bool ok)
        {
            if (ok)
            {
                m_texture = new Texture2D(2, 2);
                m_texture.LoadImage(data);
            }
        }

        public Texture2D texture { get { return m_texture; } }
    }
}
