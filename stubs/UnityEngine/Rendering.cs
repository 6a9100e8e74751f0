// Stand-in for the Unity engine's rendering holders: Shader, Material, Mesh, Renderer, MeshRenderer, MeshFilter,
// SpriteRenderer and Camera. Nothing is drawn; they keep what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        /// <summary>
        /// Unity's Shader.Find returns null when no shader has the name, while this stub always
        /// returns a new Shader carrying it.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            if (shader != null)
                name = shader.name;
        }

        public Texture mainTexture { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color32[] colors32 = new Color32[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            colors32 = new Color32[0];
            triangles = new int[0];
        }

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetColors(List<Color32> inColors) { colors32 = inColors.ToArray(); }
        /// <summary>
        /// Both are empty here, where Unity computes the mesh's normals and bounds from its
        /// vertices; this Mesh keeps neither.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
        public Material material { set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { set { sharedMesh = value; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public bool flipX { get; set; }
    }

    public sealed class Camera : Behaviour { }
}
