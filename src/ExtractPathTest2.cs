/*
 * Runs the same chaining check with a LevelBlockInfo. The block is moved to the origin and Init is
 * called before its end and start-inverse matrices are read, and a copy is placed at the block's
 * end frame.
 */
using UnityEngine;

public class ExtractPathTest2 : MonoBehaviour
{
	public LevelBlockInfo levelBlock;

	void Start()
	{
		levelBlock.gameObject.transform.position = Vector3.zero;
		levelBlock.Init();
		Matrix4x4 mtransform = levelBlock.gameObject.transform.localToWorldMatrix;

		mtransform = mtransform * levelBlock.matEnd * levelBlock.matStartInverse;

		GameObject go2 = (GameObject)Instantiate(levelBlock.gameObject);
		Vector3 forward = ExtractPath.toVec3(mtransform.GetColumn(1));
		Vector3 up = ExtractPath.toVec3(mtransform.GetColumn(2));
		Vector3 pos = ExtractPath.toVec3(mtransform.GetColumn(3));

		go2.transform.localRotation = Quaternion.LookRotation(up, forward);

		go2.transform.localPosition = pos;
	}

	void Update()
	{
	}
}
