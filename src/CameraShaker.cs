/*
 * Rocks the transform about its Z axis for shakeTime seconds after ShakeIt runs on the first
 * instance to start. The sway fades out linearly.
 */
using UnityEngine;


public class CameraShaker : MonoBehaviour
{
	public float shakeTime = 1.0f;
	public float shakeScale = 5.0f;
	
	private bool shaking = false;
	private float shakingStartTime;

	private static CameraShaker instance = null;

	void Start()
	{
		if (instance==null)
			instance = this;

		shaking = false;
	}
	
	void LateUpdate()
	{
		if (shaking)
		{
			float elapsedTime = Time.time - shakingStartTime;
			float t = elapsedTime / shakeTime;
			if(t>1)
			{
				shaking = false;
				return;
			}

			// Over t from 0 to 1 this makes four full sine swings. The per-frame rotation shrinks
			// from shakeScale to zero as t reaches 1.
			float alpha = Mathf.Sin(t * Mathf.PI * 8) * shakeScale * (1.0f - t);

			transform.Rotate(new Vector3(0,0,alpha));
		}
	}

	static public void ShakeIt()
	{
		if (instance)
			instance.StartShakingAnimation();
	}

	public void StartShakingAnimation ()
	{
		shaking = true;
		shakingStartTime = Time.time;
	}
}
