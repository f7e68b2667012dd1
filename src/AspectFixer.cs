/*
 * Stretches the GUI background horizontally by the screen's aspect ratio relative to 3:2 when the
 * component starts.
 */
using UnityEngine;

public class AspectFixer : MonoBehaviour
{
	public GameObject guiBackground;
	
	// Use this for initialization
	void Start ()
	{
		float ratio = ScreenUtils.GetScreenAspectRatio() / (3.0f/2);
		guiBackground.transform.localScale = 
			new Vector3(ratio, 1.0f, 0.5f);
	}
}
