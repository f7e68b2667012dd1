// Stand-in for the Unity engine: assets (materials, shaders, textures, meshes, text, sound clips).
// They hold settings only; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Find gives a shader for any name in this stub. Unity gives null for a name it has no shader
    /// for.
    /// </summary>
    public class Shader : Object
    {
        /// <summary>Any name gives a shader of that name.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        /// <summary>
        /// Here every material starts at queue 2000, whatever its shader. In Unity the default
        /// queue comes from the material's shader.
        /// </summary>
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source) {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            renderQueue = source.renderQueue;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetColor(string propertyName, Color value) {
            if (propertyName == "_Color") color = value;
            else properties[propertyName] = value;
        }

        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 value) { properties[propertyName] = value; }

        public void SetTextureOffset(string propertyName, Vector2 offset) {
            if (propertyName == "_MainTex") mainTextureOffset = offset;
            else properties[propertyName + "_Offset"] = offset;
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored here. Unity keeps it as the texture's depth.
        /// </summary>
        public RenderTexture(int width, int height, int depth) {
            this.width = width;
            this.height = height;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
        public int[] triangles = new int[0];

        public void Clear() {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            uv2 = new Vector2[0];
            triangles = new int[0];
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public AudioClip(string name, float length) {
            this.name = name;
            this.length = length;
        }
    }
}
