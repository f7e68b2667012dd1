/*
 * Builds the road lazily as a chain of RoadBlock pieces from the first level's block infos and
 * serves them by offset to GameCurve. GetBlock returns a block covering the offset, appending
 * blocks after the last one until one does. RebuildRoad keeps blocks up to kVisibleRoadLimit ahead
 * and drops the oldest once it is behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoadBuilder
{
		LevelSetup levelSetup;
		LevelBlockInfo[] blockInfos;
		GameCurve gameCurve;
		ArrayList blocks = new ArrayList ();

		public RoadBuilder (LevelSetup levelSetup_)
		{
				levelSetup = levelSetup_;
				LevelInfo levelInfo = levelSetup.levels [0];
				blockInfos = levelInfo.roadBlocks;
				foreach (LevelBlockInfo blockInfo in blockInfos) blockInfo.Init ();
				gameCurve = new GameCurve (this);
		}

		public GameCurve GetGameCurve ()
		{
				return gameCurve;
		}

		/// <summary>
		/// An offset behind the last block's end that no block covers gives null; otherwise the
		/// method recurses, adding one block per call, until a new block covers the offset.
		/// </summary>
		public RoadBlock GetBlock (float offset)
		{
				foreach (RoadBlock roadBlock in blocks)
				{
						if (roadBlock.Contains (offset))
						{
								return roadBlock;
						}
				}

				// When the last block's end frame has turned past the 0.2 threshold, the next
				// block is the first info whose leftTurn equals dot < 0; otherwise, or with no
				// match, a random info is used.
				LevelBlockInfo blockInfo = null;
				if (blocks.Count > 0)
				{
						RoadBlock lastRoadBlock = (RoadBlock)blocks [blocks.Count - 1];
						Vector3 localUp = lastRoadBlock.info.matEnd.MultiplyVector (Vector3.up);
						Vector3 localLeft = lastRoadBlock.info.matEnd.MultiplyVector (Vector3.left);
						localUp = lastRoadBlock.gameObject.transform.TransformDirection (localUp);
						localLeft = lastRoadBlock.gameObject.transform.TransformDirection (localLeft);

						Vector3 forward = Vector3.Cross (Vector3.left, localUp);
						float epsilon = 0.2f;
						float dot = -Vector3.Dot (forward, localLeft);
						if (Mathf.Abs (dot) > epsilon)
						{
								bool leftTurn = dot < 0;
								foreach (LevelBlockInfo lbi in blockInfos)
								{
										if (lbi.leftTurn == leftTurn)
										{
												blockInfo = lbi;
												break;
										}
								}
						}
				}

				if (blockInfo == null)
				{
						blockInfo = blockInfos [Rand.RandInt (blockInfos.Length)];
				}

				// The first block starts at -10 with identity placement; later ones start at the
				// previous end offset, placed so their start frame meets the previous block's end
				// frame.
				float lastEndOffset = -10;
				Matrix4x4 matrix = Matrix4x4.identity;
				if (blocks.Count > 0)
				{
						RoadBlock lastRoadBlock = (RoadBlock)blocks [blocks.Count - 1];
						lastEndOffset = lastRoadBlock.endOffset;
						matrix = lastRoadBlock.gameObject.transform.localToWorldMatrix;
						matrix = matrix * lastRoadBlock.info.matEnd * blockInfo.matStartInverse;
				}

				if (offset < lastEndOffset)
				{
						Debug.LogError ("Invalid offset: " + offset);
						return null;
				}

				RoadBlock rb = new RoadBlock (blockInfo, matrix, lastEndOffset);
				blocks.Add (rb);

				if (!rb.Contains (offset))
				{
						Debug.Log ("Failed to get block: " + offset);
						return GetBlock (offset); // return one more time to fight
				}

				return rb;
		}

		public void RebuildRoad (float currentOffset)
		{
				Profiler.road.Open ();

				if (blocks.Count == 0 || ((RoadBlock)blocks [blocks.Count - 1]).endOffset < currentOffset + MainController.kVisibleRoadLimit)
				{
						GetBlock (currentOffset + MainController.kVisibleRoadLimit);
				}

				if (blocks.Count > 0)
				{
						RoadBlock rb = (RoadBlock)blocks [0];
						// At most one block is dropped per call, once it ends more than 2.5 units
						// behind; its instance is destroyed.
						if (rb.endOffset < currentOffset + -2.5f)
						{
								blocks.Remove (rb);
								rb.Clear ();
						}
				}

				Profiler.road.Close ();
		}
}
