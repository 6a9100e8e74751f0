// Stand-in support shared by the outside-SDK stand-ins (ads, sign-in, billing, Tapjoy, Android calls): a hidden
// DontDestroyOnLoad MonoBehaviour that raises their callbacks on a later frame, as the real SDKs answer asynchronously,
// plus the local player's id file and the "no fill" switch.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace StandIns
{
    public static class SdkSettings
    {
        /// <summary>Ads (AdMob, Audience Network, Tapjoy) answer "no fill" while set; env UNITY_AD_NO_FILL=1 sets it.</summary>
        public static bool NoFill = Environment.GetEnvironmentVariable("UNITY_AD_NO_FILL") == "1";

        /// <summary>A local player's id for a sign-in service, kept in a file under Application.persistentDataPath.</summary>
        internal static string LocalPlayerId(string service)
        {
            var path = Path.Combine(Application.persistentDataPath, service + "_player_id.txt");
            if (File.Exists(path))
            {
                return File.ReadAllText(path).Trim();
            }
            var id = new System.Random().Next(100000000, 999999999).ToString();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, id);
            return id;
        }

        /// <summary>A blank picture file the stand-ins hand out as image URLs (profile pictures, ad images).</summary>
        internal static string PictureUrl()
        {
            var path = Path.Combine(Application.persistentDataPath, "standin_picture.png");
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, new Texture2D(1, 1).EncodeToPNG());
            }
            return "file://" + path;
        }
    }

    internal class SdkRunner : MonoBehaviour
    {
        private static SdkRunner _instance;

        /// <summary>Raised when the engine is reset (the runner destroyed): the SDKs forget their in-memory state and
        /// listeners, as on a new app start.</summary>
        internal static event Action DeviceReset;
        private readonly List<KeyValuePair<float, Action>> _queue = new List<KeyValuePair<float, Action>>();

        /// <summary>Runs action on a later frame (not the current one), once at least delay seconds have passed.</summary>
        public static void Post(Action action, float delay = 0f)
        {
            if (_instance == null)
            {
                var go = new GameObject("_SdkStandIns");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<SdkRunner>();
            }
            _instance._queue.Add(new KeyValuePair<float, Action>(Time.unscaledTime + delay, action));
        }

        private void Update()
        {
            var due = _queue.FindAll(p => p.Key <= Time.unscaledTime);
            foreach (var item in due)
            {
                _queue.Remove(item);
            }
            foreach (var item in due)
            {
                item.Value();
            }
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
                if (DeviceReset != null)
                    DeviceReset();
            }
        }
    }
}
