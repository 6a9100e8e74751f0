// Stand-in for the Unity engine's Sprite: a named image (Resources loads it from a placeholder file).
namespace UnityEngine
{
    public sealed class Sprite : Object { }
}
