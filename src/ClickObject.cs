/*
 * A marker spawned by ClickTracker. While the mouse button is held, the marker follows the
 * pointer. Once the button is released, or at once when not waiting, it fades out and then
 * destroys itself.
 */
using System.Linq;
using UnityEngine;

public class ClickObject : MonoBehaviour
{
	ClickTracker ct;
	Material material;
	float startTime = -1.0f;

	public void Init(ClickTracker ct, bool waitForMouseUp)
	{
		this.ct = ct;
		material = renderer.material;
		material.renderQueue = 3500; //before gui's 4000
		if (!waitForMouseUp)
		{
			startTime = Time.time;
		}
	}

	void Update()
	{
		if (startTime >= 0)
		{
			float startDelay = 0.1f;
			float fadeTime = 0.6f;
			// The fade starts after a 0.1 s delay. For example, 0.4 s after startTime, t = (0.4 -
			// 0.1) / 0.6 = 0.5, so alpha is 0.5.
			float deltaTime = (Time.time - startDelay) - startTime;
			float t = deltaTime / fadeTime;
			if (t > 1.0f)
			{
				GameObject.Destroy(material);
				GameObject.Destroy(gameObject);
				return;
			}
			t = Mathf.Max(0, t);
			material.color = new Color(1, 1, 1, 1.0f - t);
		}
		else
		{
			if (Input.GetMouseButtonUp(0))
			{
				startTime = Time.time;
				return;
			}

			ct.UpdatePosition(transform);
		}
	}
}
