/*
 * Small factories that the scene builders call for named textures, materials, unit quads, child
 * objects, clips, sounds and data files. Quad goes through Material, which goes through Texture,
 * so every quad gets a material and a 4x4 texture of its own, all carrying the quad's name; Prefab
 * hands an existing object to Driver.MakeAsset and returns that same object.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Blank placeholder art for the example's scenes: empty textures, unit quads, named clips of a
/// set length and silent sounds. The game's real art is not part of these scripts.
/// </summary>
public static class Art
{
    public static Texture2D Texture(string name)
    {
        Texture2D texture = new Texture2D(4, 4);
        texture.name = name;
        return texture;
    }

    /// <summary>
    /// Each call builds a new material, so changing one quad's material colour touches no other
    /// quad.
    /// </summary>
    public static Material Material(string name, string shader = "Diffuse")
    {
        Material material = new Material(Shader.Find(shader));
        material.name = name;
        material.mainTexture = Texture(name);
        return material;
    }

    public static GameObject Quad(string name, Transform parent = null)
    {
        GameObject quad = new GameObject(name);
        Mesh mesh = new Mesh();
        // A 1x1 square in the local xy plane, centred on the origin, with UVs from (0,0) at bottom
        // left to (1,1) at top right.
        mesh.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
        mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
        mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
        quad.AddComponent<MeshFilter>().sharedMesh = mesh;
        quad.AddComponent<MeshRenderer>().sharedMaterial = Material(name);
        quad.transform.parent = parent;
        return quad;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    public static AnimationClip Clip(string name, float length)
    {
        return new AnimationClip(name, length);
    }

    public static AudioClip Sound(string name)
    {
        return new AudioClip(name, 1f);
    }

    public static GameObject Prefab(GameObject go)
    {
        Driver.MakeAsset(go);
        return go;
    }

    public static TextAsset Data(string file)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Data", file)));
    }
}
