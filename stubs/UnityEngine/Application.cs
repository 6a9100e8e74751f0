// Stand-in for the Unity engine's Application: paths, platform, language and network settings taken from UNITY_* environment variables; OpenURL/Quit print.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // Debug.Log* raise it.
        public static event LogCallback logMessageReceived;

        // Set by Quit; Engine.QuitRequested reads it, Engine.Reset clears it.
        public static bool QuitRequested;

        public static int targetFrameRate = -1;

        static string Env(string name)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? null : v;
        }

        public static string dataPath
        {
            get { return (Env("UNITY_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Assets")).Replace('\\', '/').TrimEnd('/'); }
        }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Env("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-game", "persistent");
                Directory.CreateDirectory(path);
                return path.Replace('\\', '/').TrimEnd('/');
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage lang;
                string v = Env("UNITY_SYSTEM_LANGUAGE");
                if (v != null && Enum.TryParse(v, true, out lang))
                    return lang;
                return SystemLanguage.English;
            }
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                return string.Equals(Env("UNITY_INTERNET"), "none", StringComparison.OrdinalIgnoreCase)
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

#if UNITY_IPHONE
        public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
#else
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
#endif

        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
                handler(condition, stackTrace, type);
        }
    }
}
