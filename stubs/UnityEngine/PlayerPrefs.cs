// Stand-in for the Unity engine's PlayerPrefs: key/value settings kept in one JSON file, playerprefs.json, in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> s_values;
        static string s_path;

        static Dictionary<string, JToken> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_path = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                    s_values = new Dictionary<string, JToken>();
                    if (File.Exists(s_path))
                    {
                        JObject obj = JObject.Parse(File.ReadAllText(s_path));
                        foreach (KeyValuePair<string, JToken> kv in obj)
                            s_values[kv.Key] = kv.Value;
                    }
                }
                return s_values;
            }
        }

        // Drops the cache so the next call reads the file again (Engine.Reset).
        public static void Reload()
        {
            s_values = null;
        }

        static void Set(string key, JToken value)
        {
            Values[key] = value;
            // Unity keeps set values in memory until Save is called or the application quits,
            // while this stub rewrites playerprefs.json on every set.
            Save();
        }

        public static void SetString(string key, string value) { Set(key, new JValue(value)); }
        public static void SetInt(string key, int value) { Set(key, new JValue(value)); }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            JToken v;
            return Values.TryGetValue(key, out v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            JToken v;
            return Values.TryGetValue(key, out v) && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            if (s_values == null)
                return;
            JObject obj = new JObject();
            foreach (KeyValuePair<string, JToken> kv in s_values)
                obj[kv.Key] = kv.Value;
            File.WriteAllText(s_path, obj.ToString(Formatting.Indented));
        }
    }
}
