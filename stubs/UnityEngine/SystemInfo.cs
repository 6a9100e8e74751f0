// Stand-in for the Unity engine's SystemInfo: a stable device id kept in a file in Application.persistentDataPath, and the host's model and OS.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "device_id.txt");
                if (File.Exists(path))
                    return File.ReadAllText(path).Trim();
                string id = Guid.NewGuid().ToString("N");
                File.WriteAllText(path, id);
                return id;
            }
        }

        public static string deviceModel { get { return "Stand-in Phone"; } }

        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }
}
