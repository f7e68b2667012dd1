using UnityEngine;

/// <summary>
/// Reads a road block's path from its mesh. The mesh holds its vertices in left and right pairs
/// (left at even, right at odd indices) from the start of the road to its end, each with the up
/// normal of the road surface. The path runs through the middle of each pair, its normals are the
/// pair's mean normal, and sideStart and sideEnd run from left to right across the first and last
/// pair, so they point to the right of travel. All results are in world space.
/// </summary>
public class ExtractPath {
	public static void FindPath(GameObject go, out Vector3[] path, out Vector3[] normals, out Vector3 sideStart, out Vector3 sideEnd) {
		Transform t = go.transform;
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v = mesh.vertices;
		Vector3[] n = mesh.normals;
		path = new Vector3[v.Length / 2];
		normals = new Vector3[path.Length];
		for(int i=0; i<path.Length; ++i) {
			path[i] = t.TransformPoint((v[2*i] + v[2*i+1]) * 0.5f);
			normals[i] = t.TransformDirection((n[2*i] + n[2*i+1]).normalized);
		}
		int last = 2*path.Length - 2;
		sideStart = t.TransformDirection(v[1] - v[0]);
		sideEnd = t.TransformDirection(v[last+1] - v[last]);
	}

	public static Vector3 toVec3(Vector4 v) {
		return new Vector3(v.x, v.y, v.z);
	}
}
