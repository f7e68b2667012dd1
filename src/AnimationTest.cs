/*
 * Scrubs and blends two attack animation states by hand. Start freezes both states, and each
 * Update moves their shared normalized time with left/right and splits their weight with up/down,
 * each clamped to 0..1.
 */
using UnityEngine;

public class AnimationTest : MonoBehaviour
{
	private AnimationState state1, state2;
	
	// Use this for initialization
	void Start () {
		animation.playAutomatically = false;
		state1 = animation["Attack1"];
		state2 = animation["Attack1Fail"];
		state1.enabled = state2.enabled = true;
		// With speed zero the clips never advance on their own, so only the writes in Update move
		// them.
		state1.speed = state2.speed = 0;
	}
	
	// Update is called once per frame
	void Update () {
		float blend = state2.weight;
		float time = state2.normalizedTime;
		float blendSpeed = Time.deltaTime * 1.0f;
        float timeSpeed = Time.deltaTime * 1.0f;
		if (Input.GetKey("up"))
		{
			blend += blendSpeed;
		}
		else if (Input.GetKey("down"))
		{
			blend -= blendSpeed;
		}
		if (Input.GetKey("left"))
		{
			time -= timeSpeed;
		}
		else if (Input.GetKey("right"))
		{
			time += timeSpeed;
		}
		blend = Mathf.Clamp(blend, 0, 1);
		time = Mathf.Clamp(time, 0, 1);

		// The two weights always sum to 1. For example, blend 0.3 gives Attack1 0.7 and
		// Attack1Fail 0.3.
		state1.weight = 1 - blend;
		state2.weight = blend;
		state1.normalizedTime = state2.normalizedTime = time;
	}
}
