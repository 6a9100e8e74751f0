// Stand-in for the Unity engine's Resources: loads from Application.dataPath + "/Resources/": a TextAsset (the path as
// given, else with a text extension), a GameObject prefab from "<path>.prefab.json" (an inactive template, kept), or an
// art/sound asset from the blank placeholder file found under the path with any extension. Missing: null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly string[] s_textExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml", ".u8csv" };

        internal static void ClearCache() { s_cache.Clear(); }

        static string Root { get { return Application.dataPath + "/Resources/"; } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            string file = Root + path;
            bool component = typeof(Component).IsAssignableFrom(type);
            if (type == typeof(GameObject) || component || type == typeof(Object))
            {
                GameObject prefab = LoadPrefab(path);
                if (prefab != null) return component ? prefab.GetComponent(type) : prefab;
                if (type != typeof(Object)) return null;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                // Unity hands back the same TextAsset for repeated loads of one path. Here a new
                // TextAsset is read from disk on each call and none is cached.
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                foreach (string ext in s_textExtensions)
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
                if (type == typeof(TextAsset)) return null;
            }
            string key = path + "|" + type.FullName;
            Object asset;
            if (s_cache.TryGetValue(key, out asset) && asset) return asset;
            string found = FindPlaceholder(file);
            if (found == null || type.IsAbstract) return null;
            string name = Path.GetFileName(path);
            byte[] bytes = File.ReadAllBytes(found);
            if (type == typeof(AudioClip)) asset = AudioClip.FromBytes(name, bytes);
            else if (type == typeof(Sprite) || type.IsAssignableFrom(typeof(Texture2D)))
            {
                Texture2D tex = new Texture2D(1, 1);
                tex.LoadImage(bytes);
                tex.name = name;
                asset = type == typeof(Sprite) ? new Sprite() : tex;
            }
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            s_cache[key] = asset;
            return asset;
        }

        static string FindPlaceholder(string file)
        {
            string dir = Path.GetDirectoryName(file), name = Path.GetFileName(file);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, name + ".*"))
                if (!f.EndsWith(".prefab.json") && Path.GetFileNameWithoutExtension(f) == name) return f;
            return null;
        }

        static GameObject LoadPrefab(string path)
        {
            string key = path + "|prefab";
            Object cached;
            if (s_cache.TryGetValue(key, out cached) && cached) return (GameObject)cached;
            string file = Root + path + ".prefab.json";
            if (!File.Exists(file)) return null;
            return PrefabLoader.Load(File.ReadAllText(file), path, go => s_cache[key] = go);
        }
    }
}
