using UnityEngine;

public class FrameRateLimit : MonoBehaviour
{
	public int frameLimit=30;

	// Use this for initialization
	void Start ()
	{
		// Applied once at start; changing frameLimit later has no effect.
		Application.targetFrameRate = frameLimit;
	}
	
}
