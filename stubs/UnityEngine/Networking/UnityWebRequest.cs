// Stand-in for the Unity engine's UnityWebRequest: GET of a URL (file paths at once, http(s) in the background) whose
// Send()/SendWebRequest() gives a waitable AsyncOperation; the answer goes to its download handler.
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        WebLoad m_load;

        public UnityWebRequest(string url)
        {
            this.url = url;
            method = "GET";
        }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest r = new UnityWebRequest(uri);
            r.downloadHandler = new DownloadHandlerBuffer();
            return r;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public bool isDone { get { return m_load != null && m_load.done; } }
        public string error { get { return isDone ? m_load.error : null; } }
        public long responseCode { get { return isDone ? m_load.responseCode : 0; } }
        public bool isNetworkError { get { return isDone && m_load.error != null && m_load.responseCode == 0; } }
        public bool isHttpError { get { return isDone && m_load.responseCode >= 400; } }
        public bool isError { get { return isNetworkError; } }

        public AsyncOperation SendWebRequest()
        {
            DownloadHandler handler = downloadHandler;
            m_load = WebLoad.Start(url, null, load =>
            {
                if (handler != null)
                    handler.Receive(load.bytes, load.error == null && load.responseCode < 400);
            });
            return new AsyncOperation(() => m_load.done);
        }

        public AsyncOperation Send() { return SendWebRequest(); }

        public void Dispose() { }
    }

    public class DownloadHandler : IDisposable
    {
        byte[] m_data;

        internal virtual void Receive(byte[] data, bool ok)
        {
            m_data = data;
        }

        public byte[] data { get { return m_data; } }
        public string text { get { return WebLoad.Text(m_data); } }

        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        readonly bool m_readable;
        Texture2D m_texture;

        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { m_readable = readable; }

        internal override void Receive(byte[] data, bool ok)
        {
            base.Receive(data, ok);
            if (ok)
            {
                m_texture = new Texture2D(2, 2);
                m_texture.LoadImage(data);
            }
        }

        public Texture2D texture { get { return m_texture; } }
    }
}
