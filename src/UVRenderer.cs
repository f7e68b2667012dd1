/*
 * Every frame, in edit mode as well, draws the wireframe of this mesh's second UV set as debug
 * lines mapped through the renderer's lightmap scale and offset. Each lightmap index shifts the
 * drawing sideways by 1.1 units before the 10x scale, so meshes in different lightmaps appear side
 * by side.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class UVRenderer : MonoBehaviour
{
	public void Update()
	{
		RenderUV(GetComponent<MeshFilter>().sharedMesh, renderer.lightmapIndex, renderer.lightmapTilingOffset);
	}

	Vector3 Trans(Vector2 v, int offset, Vector4 lightmapTilingOffset)
	{
		Vector3 v2 = new Vector3(v.x, v.y, 0);
		v2.x *= lightmapTilingOffset.x;
		v2.y *= lightmapTilingOffset.y;
		v2.x += lightmapTilingOffset.z;
		v2.y += lightmapTilingOffset.w;
		// For example, with lightmap index 2, uv (0.5, 0.5) and tiling (1, 1, 0, 0), the result is
		// x = (0.5 + 2.2) * 10 = 27 and y = 5.
		v2.x += offset*1.1f;
		v2 *= 10;
		return v2;
	}

	void RenderLine(Vector2 v1, Vector2 v2, int offset, Vector4 lightmapTilingOffset, Color col)
	{
		Debug.DrawLine(Trans(v1, offset, lightmapTilingOffset), Trans(v2, offset, lightmapTilingOffset), col);
	}

	void RenderUV(Mesh mesh, int offset, Vector4 lightmapTilingOffset)
	{
		Color col = Color.white;

		int[] tris = mesh.triangles;
		Vector2[] uvs = mesh.uv2;

		for (int i = 0; i < tris.Length; i += 3)
		{
			RenderLine(uvs[tris[i + 0]], uvs[tris[i + 1]], offset, lightmapTilingOffset, col);
			RenderLine(uvs[tris[i + 1]], uvs[tris[i + 2]], offset, lightmapTilingOffset, col);
			RenderLine(uvs[tris[i + 2]], uvs[tris[i + 0]], offset, lightmapTilingOffset, col);
		}
		
	}
}
