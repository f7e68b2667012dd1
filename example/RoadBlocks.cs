using UnityEngine;

/// <summary>
/// The example level's road blocks: a left turn, a right turn and a straight block, each a mesh
/// laid out as ExtractPath reads it (left and right vertex pairs from the start of the road to its
/// end), starting at the origin heading along +z with up +y. LevelBlockInfo.Init computes all of
/// a block's fields. The turns come first because RoadBuilder takes the first block whose
/// leftTurn fits a drift, and the straight block's leftTurn is false, as a right turn's is.
/// </summary>
public static class RoadBlocks
{
    public static LevelBlockInfo[] Build()
    {
        return new LevelBlockInfo[] { Block("RoadLeft", -30f), Block("RoadRight", 30f), Block("RoadStraight", 0f) };
    }

    /// <summary>
    /// A road 3 wide and 8 steps of 0.97 long whose heading turns by turn degrees (positive to the
    /// right) along a circular arc.
    /// </summary>
    static LevelBlockInfo Block(string name, float turn)
    {
        const int steps = 8;
        Vector3[] vertices = new Vector3[2 * steps + 2];
        Vector3[] normals = new Vector3[vertices.Length];
        int[] triangles = new int[6 * steps];
        Vector3 centre = Vector3.zero;
        for (int i = 0; i <= steps; i++)
        {
            Vector3 halfSide = Quaternion.Euler(0, turn * i / steps, 0) * Vector3.right * 1.5f;
            vertices[2 * i] = centre - halfSide;
            vertices[2 * i + 1] = centre + halfSide;
            normals[2 * i] = normals[2 * i + 1] = Vector3.up;
            // Each step is a chord of the arc, so it takes the heading halfway along it.
            centre += Quaternion.Euler(0, turn * (i + 0.5f) / steps, 0) * Vector3.forward * 0.97f;
            if (i < steps)
            {
                new int[] { 2 * i, 2 * i + 2, 2 * i + 1, 2 * i + 1, 2 * i + 2, 2 * i + 3 }.CopyTo(triangles, 6 * i);
            }
        }

        GameObject block = new GameObject(name);
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.triangles = triangles;
        block.AddComponent<MeshFilter>().sharedMesh = mesh;
        block.AddComponent<MeshRenderer>().sharedMaterial = Art.Material(name, "LightmappedRoad");
        LevelBlockInfo info = block.AddComponent<LevelBlockInfo>();
        Art.Prefab(block);
        return info;
    }
}
