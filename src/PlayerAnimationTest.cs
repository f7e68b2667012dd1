/*
 * Previews paired Low/High player clips. Digit keys 1 to 9 pick a pair from a fixed list, and
 * up/down blend from the Low clip to the High clip. Left/right scrub a shared normalized time that
 * wraps around instead of clamping.
 */
using UnityEngine;

public class PlayerAnimationTest : MonoBehaviour
{
	private AnimationState state1, state2;

	void Start()
	{
		animation.playAutomatically = false;
		// Index 1 selects the Run2 pair.
		SetState(1);
	}

	void SetState(int index)
	{
		if (state1)
		{
			state2.enabled = state1.enabled = false;
		}
		string[] animationList = { "Run", "Run2", "Hit1", "Hit2", "Hit3", "Hit4", "SwingBack1", "SwingBack2", "SwingForward1" };
		// Assigning name also renames this GameObject to the chosen clip base name.
		name = animationList[index];
		state1 = animation[name + "Low"];
		state2 = animation[name + "High"];
		state2.enabled = state1.enabled = true;
		state1.speed = state2.speed = 0;
	}

	void Update()
	{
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
		// Wraps once per frame. For example, 1.02 becomes 0.02. Each frame's step is only
		// deltaTime.
		if (time > 1.0f)
		{
			time -= 1.0f;
		}
		else if (time < 0)
		{
			time += 1.0f;
		}

		state1.weight = 1 - blend;
		state2.weight = blend;
		state1.normalizedTime = state2.normalizedTime = time;


		int idx = 0;
		// Key '1' maps to index 0 and key '9' to index 8, the last entry. If several keys are
		// held, the highest one is applied last and wins.
		for (char c = '1'; c <= '9'; c++)
		{
			if (Input.GetKey(c.ToString()))
			{
				SetState(idx);
			}
			idx++;
		}
	}
}
