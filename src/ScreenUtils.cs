/*
 * Maps layouts written for a 480x320 reference screen onto the real screen. Rects and GUITexture
 * insets are scaled by separate width and height factors.
 */
using UnityEngine;

public class ScreenUtils
{
	public static float GetScreenHFactor()
	{
		return Screen.width / 480.0f;
	}

	public static float GetScreenVFactor()
	{
		return Screen.height / 320.0f;
	}

	public static float GetScreenAspectRatio()
	{
		return (float) Screen.width / Screen.height;
	}

	public static void Scale(ref Rect r)
	{
		float hFactor = GetScreenHFactor();
		float vFactor = GetScreenVFactor();

		r.x *= hFactor;
		r.y *= vFactor;
		r.width *= hFactor;
		r.height *= vFactor;
	}

	public static void Scale(GUITexture tex)
	{
		Rect r = tex.pixelInset;
		Scale(ref r);
		tex.pixelInset = r;
	}

	public static void ScaleGUITexture(GameObject go)
	{
		GUITexture tex = (GUITexture)go.GetComponent(typeof(GUITexture));
		Scale(tex);
	}

	public static Vector2 MousePosition480x320()
	{
		Vector2 v = Input.mousePosition;
		
		v.y = v.y / Screen.height * 320;
		// x is scaled by height rather than width and is kept centred, so the screen centre stays
		// at 240. For example, on 960x640 the mouse at (480, 320) gives (240, 160).
		v.x = (v.x - Screen.width / 2) / Screen.height * 320 + 240;
		
		return v;
	}
}
