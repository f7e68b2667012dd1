/*
 * One placed road piece: the constructor instantiates the block prefab, orients it from the up and
 * forward columns of m, places it at the translation column and covers offsets from lastOffset to
 * lastOffset plus the block length, both ends inclusive. Position and normal queries turn a global
 * offset into a local one clamped to the block's end and transform the local curve result into
 * world space.
 */
using System;
using UnityEngine;

public class RoadBlock
{
		public GameObject gameObject;
		public LevelBlockInfo info;
		public float startOffset;
		public float endOffset;

		public RoadBlock (LevelBlockInfo info, Matrix4x4 m, float lastOffset)
		{
				this.info = info;
				gameObject = (GameObject)GameObject.Instantiate (info.gameObject);
	
				startOffset = lastOffset;
				endOffset = startOffset + info.endOffset;

				Vector3 up = ExtractPath.toVec3 (m.GetColumn (1));
				Vector3 forward = ExtractPath.toVec3 (m.GetColumn (2));
				Vector3 pos = ExtractPath.toVec3 (m.GetColumn (3));
		gameObject.transform.localRotation = Quaternion.LookRotation (forward, up);
		gameObject.transform.localPosition = pos;
		}

		public bool Contains (float offset)
		{
				return offset >= startOffset && offset <= endOffset;
		}

		public Vector3 GetPosition (float offset)
		{
				return gameObject.transform.TransformPoint (info.GetPosition (Mathf.Min (offset - startOffset, info.endOffset)));
		}

		public Vector3 GetNormal (float offset)
		{
				return gameObject.transform.TransformDirection (info.GetNormal (Mathf.Min (offset - startOffset, info.endOffset)));
		}

		public void Clear ()
		{
				UnityEngine.Object.Destroy (gameObject);
		}
}
