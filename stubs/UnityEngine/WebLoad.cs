// Stand-in plumbing for the Unity engine's WWW and UnityWebRequest: "file://" URLs and plain paths are read at once;
// http(s) is a real request on a background task (no network ends in an error string).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class WebLoad
    {
        /// <summary>
        /// Requests here give up after 30 seconds with "Request timeout"; Unity's WWW has no
        /// timeout, and UnityWebRequest's timeout defaults to none.
        /// </summary>
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public volatile bool done;
        public byte[] bytes;
        public string error;
        public long responseCode;

        Action<WebLoad> m_onDone;

        // onDone runs once the answer is in, before done turns true.
        public static WebLoad Start(string url, Action<WebLoad> onDone = null)
        {
            WebLoad load = new WebLoad();
            load.m_onDone = onDone;
            if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                Task.Run(() => load.Fetch(url));
                return load;
            }
            try
            {
                string path = url ?? "";
                if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    path = Uri.UnescapeDataString(path.Substring(7));
                load.bytes = File.ReadAllBytes(path);
                load.responseCode = 0;
            }
            catch (Exception e)
            {
                load.error = "Couldn't open file " + url + ": " + e.Message;
                load.bytes = new byte[0];
            }
            load.Finish();
            return load;
        }

        async Task Fetch(string url)
        {
            try
            {
                HttpResponseMessage res = await s_client.GetAsync(url);
                responseCode = (long)res.StatusCode;
                bytes = await res.Content.ReadAsByteArrayAsync();
                if (!res.IsSuccessStatusCode)
                    error = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception e)
            {
                Exception inner = e.InnerException ?? e;
                error = inner is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host: " + inner.Message;
                bytes = new byte[0];
            }
            Finish();
        }

        void Finish()
        {
            if (m_onDone != null)
                m_onDone(this);
            done = true;
        }

        // Text of the bytes as UTF-8, without a byte order mark.
        public static string Text(byte[] d)
        {
            if (d == null)
                return "";
            int skip = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
            return System.Text.Encoding.UTF8.GetString(d, skip, d.Length - skip);
        }

        public static string FileName(string url)
        {
            string s = url ?? "";
            int q = s.IndexOf('?');
            if (q >= 0)
                s = s.Substring(0, q);
            return Path.GetFileNameWithoutExtension(s);
        }
    }
}
