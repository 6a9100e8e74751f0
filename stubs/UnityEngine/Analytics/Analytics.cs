// Stand-in for the Unity engine's Analytics namespace (UnityEngine.Analytics): MainTestScene imports it and calls
// nothing in it, so it holds only a marker.
namespace UnityEngine.Analytics
{
    internal static class NamespaceMarker
    {
    }
}
