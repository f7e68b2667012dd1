/*
 * Tests path extraction by chaining a copy of a mesh onto itself. Frames are built at the
 * extracted path's start and end, and the copy is given the transform that carries the start frame
 * onto the end frame. A cube marks the end frame.
 */
using UnityEngine;

public class ExtractPathTest : MonoBehaviour
{
	private Vector3[] path;
	private Vector3 sideStart, sideEnd;
	public GameObject meshGO;

	void Start()
	{
		Vector3[] sides;
		ExtractPath.FindPath(meshGO, out path, out sides, out sideStart, out sideEnd);
		Debug.Log(sides.Length + " " + path.Length);


		int idxe = path.Length-1;
		Vector3 start = path[0];
		Vector3 end = path[idxe];
		Vector3 s0 = sides[0];
		// The path's last index is also used for sides, so this code takes the two arrays to be
		// the same length.
		Vector3 s1 = sides[idxe];

		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.transform.localPosition = end;
		go.transform.localRotation = Quaternion.LookRotation(-Vector3.Cross(sideEnd, s1), -s1);

		Matrix4x4 mstart = new Matrix4x4();
		mstart.SetTRS(start, Quaternion.LookRotation(-Vector3.Cross(sideStart, s0), -s0), Vector3.one);
		Matrix4x4 mend = new Matrix4x4();
		mend.SetTRS(end, Quaternion.LookRotation(-Vector3.Cross(sideEnd, s1), -s1), Vector3.one);

		Matrix4x4 mtransform = meshGO.transform.localToWorldMatrix;

		// Moving both frames into the mesh's local space means mtransform * mend * mstart⁻¹ maps
		// the copy's start frame onto the original's end.
		mstart = mtransform.inverse * mstart;
		mend = mtransform.inverse * mend;

		mtransform = mtransform * mend * mstart.inverse;

		GameObject go2 = (GameObject)Instantiate(meshGO);
		// Columns 1 and 2 are the matrix's Y and Z axes, and column 3 is its translation.
		// LookRotation(up, forward) rebuilds a rotation with those same axes.
		Vector3 forward = ExtractPath.toVec3(mtransform.GetColumn(1));
		Vector3 up = ExtractPath.toVec3(mtransform.GetColumn(2));
		Vector3 pos = ExtractPath.toVec3(mtransform.GetColumn(3));

		go2.transform.localRotation = Quaternion.LookRotation(up,forward);

		go2.transform.localPosition = pos;
	}

	void Update()
	{
	}
}
