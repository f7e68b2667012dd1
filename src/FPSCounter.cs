/*
 * Counts frames over windows longer than updateRate seconds and shows the average in the top-right
 * corner. With debugOnly set, counting and display happen only in debug builds.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	public float updateRate = 1.0f;
	public bool debugOnly=true;
	
	private int frames;
	private float timePassed;
	private float frameRate;
	
	// Use this for initialization
	void Start ()
	{
		frames = 0;
		timePassed = 0;
		frameRate = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ((debugOnly && Debug.isDebugBuild) || !debugOnly)
		{
			timePassed += Time.deltaTime;
			frames++;
			if (timePassed > updateRate)
			{
				// For example, 62 frames in 1.02 s gives about 60.8.
				frameRate = frames/timePassed;
				timePassed = 0;
				frames = 0;
			}
		}
	}

	void OnGUI()
	{
		if ((debugOnly && Debug.isDebugBuild) || !debugOnly)
		{
			GUI.Label(new Rect(Screen.width - 40, 0, 40, 23), frameRate.ToString());
		}
	}
}
