/*
 * Plain data holders for per-level icon settings and for timed position and rotation samples.
 */
using UnityEngine;

public struct IconInfo
{
	public float frame;
	public bool rightSide;
	public bool isHit;
	public bool hideIcon;
}

public struct LevelIcons
{
	public IconInfo[] icons;
}

struct TransformInfo
{
	public float time;
	public Vector3 pos;
	public Quaternion rot;
}
