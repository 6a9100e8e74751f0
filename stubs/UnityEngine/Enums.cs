// Stand-in for the Unity engine's small enums: RuntimePlatform, SystemLanguage, LogType, NetworkReachability, KeyCode.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android, IPhonePlayer, WindowsEditor
    }

    public enum SystemLanguage
    {
        English, Japanese, Korean
    }

    public enum LogType
    {
        Error, Warning, Log, Exception
    }

    public enum NetworkReachability
    {
        NotReachable, ReachableViaLocalAreaNetwork
    }

    public enum KeyCode
    {
        Escape
    }
}
