// Stand-in for the Unity engine's CrashReport: the stand-in never crashes natively, so there are no reports.
namespace UnityEngine
{
    public sealed class CrashReport
    {
        public static CrashReport lastReport { get { return null; } }
        public static CrashReport[] reports { get { return new CrashReport[0]; } }
        public static void RemoveAll() { }
    }
}
