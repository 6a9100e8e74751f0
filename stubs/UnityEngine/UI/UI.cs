// Stand-in for the Unity engine's uGUI components (UnityEngine.UI Graphic, Text, Image): holders that keep what is set.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour { }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Image : Graphic { }
}
