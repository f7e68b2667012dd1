/*
 * Random helpers over UnityEngine.Random.value. RandInt scales by 0.9999, so a value of exactly 1
 * still floors to at most size - 1, giving from..to-1.
 */
using System;
using UnityEngine;

public class Rand
{
	public static int RandInt(int from, int to)
	{
		return from + RandInt(to - from);
	}

	public static int RandInt(int size)
	{
		return (int)Mathf.Floor(UnityEngine.Random.value * size * 0.9999f);
	}

	public static float RandFloat(float from, float to)
	{
		return from + RandFloat(to - from);
	}

	public static float RandFloat(float size)
	{
		return UnityEngine.Random.value * size * 1f;
	}
}
