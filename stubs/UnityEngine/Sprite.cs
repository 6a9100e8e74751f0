// Stand-in for the Unity engine's Sprite: a named part of a texture (its rect and pivot are kept).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Texture2D m_texture;
        Rect m_rect;
        Vector2 m_pivot;

        public Texture2D texture { get { return m_texture; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.m_texture = texture;
            s.m_rect = rect;
            s.m_pivot = pivot;
            if (texture != null)
                s.name = texture.name;
            return s;
        }
    }
}
