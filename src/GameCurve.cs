/*
 * Samples the road as a curve by offset. Each query asks RoadBuilder for the block covering the
 * offset, which may build new blocks, and returns that block's world position or normal. The out
 * overloads split the position into components.
 */
using UnityEngine;

public class GameCurve
{
		RoadBuilder road;

		public GameCurve (RoadBuilder road)
		{
				this.road = road;
		}

		public static float kDT = 0.5f;

		public Vector3 GetElevation (float offset)
		{
				RoadBlock curBlock = road.GetBlock (offset);
				return curBlock.GetPosition (offset);
		}

		public void GetElevation (float offset, out float x, out float y, out float z)
		{
				Vector3 pos = GetElevation (offset);
				x = pos.x;
				y = pos.y;
				z = pos.z;
		}

		public Vector3 GetNormal (float offset)
		{
				RoadBlock curBlock = road.GetBlock (offset);
				return curBlock.GetNormal (offset);
		}

		public void GetCurveness (float offset, out float x, out float y, out float z)
		{
				GetElevation (offset, out x, out y, out z);
		}
}
