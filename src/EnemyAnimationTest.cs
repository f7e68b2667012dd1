/*
 * Spawns the enemy's animated model and lets the arrow keys scrub and blend an attack pair. Start
 * fetches the states, enables the first pair and freezes it at speed zero. Each Update then writes
 * one normalized time and a complementary weight split to that pair.
 */
using UnityEngine;

public class EnemyAnimationTest : MonoBehaviour
{
	AnimationState[] states1 = new AnimationState[2];
	AnimationState[] states2 = new AnimationState[2];

	public EnemySetup enemy;
	public GUIText debugText;

	private AnimationState[] states;
	float factor, time;

	void Start()
	{
		GameObject go = (GameObject) Instantiate(enemy.enemyAnimated);
		AnimationDebugOutput debug = go.AddComponent<AnimationDebugOutput>();
		debug.text = debugText;

		go.animation.playAutomatically = false;
		states1[0] = go.animation["Attack1"];
		states1[1] = go.animation["Attack1Fail"];
		states2[0] = go.animation["Attack2"];
		states2[1] = go.animation["Attack2Fail"];
		states = states1;
		factor = 0;
		time = 0;
		states[0].enabled = states[1].enabled = true;
		states[0].speed = states[1].speed = 0;
	}

	void Update()
	{
		// At half a unit per second, a full sweep from 0 to 1 takes two seconds of holding a key.
		float timeSpeed = 0.5f;
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			time -= timeSpeed*Time.deltaTime;
		}
		else if (Input.GetKey(KeyCode.RightArrow))
		{
			time += timeSpeed * Time.deltaTime;
		}
		time = Mathf.Clamp(time, 0, 1);

		float factorSpeed = 0.5f;
		if (Input.GetKey(KeyCode.UpArrow))
		{
			// Up lowers factor, which moves weight onto the Fail state. For example, factor 0.25
			// gives Attack1 0.25 and Attack1Fail 0.75.
			factor -= factorSpeed * Time.deltaTime;
		}
		else if (Input.GetKey(KeyCode.DownArrow))
		{
			factor += factorSpeed * Time.deltaTime;
		}
		factor = Mathf.Clamp(factor, 0, 1);

		states[0].weight = factor;
		states[1].weight = 1-factor;
		states[0].normalizedTime = time;
		states[1].normalizedTime = time;
	}

}
