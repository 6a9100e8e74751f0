// Stand-in for the namespaces Mode and UI that PlatformManager.cs imports; their product is not shown and nothing
// from them is used, so each holds only a marker.
namespace Mode
{
    internal static class NamespaceMarker
    {
    }
}

namespace UI
{
    internal static class NamespaceMarker
    {
    }
}
