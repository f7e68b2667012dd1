/*
 * Drives the menu character's idle animations. It loops a main idle, and when a random countdown
 * expires it plays one of three choices: the secondary idle for a random time, or one of two
 * AnimationManager animations until 90% through. It then crossfades back to the main idle and
 * draws new random values. ToggleIdle swaps which of RunHigh and RunLow counts as main; the camera
 * animator calls it at each transition.
 */
using UnityEngine;

public class MenuCharacterController : MonoBehaviour {

	AnimationManager animationManager;

    AnimationState mainIdle;
    AnimationState secondaryIdle;
    AnimationState randomAnim1;
    AnimationState randomAnim2;

	int nextRandom;
    float nextRandomTime;

    float secondaryIdleLength;

	// Use this for initialization
	void Start () {
        animationManager = gameObject.GetComponent("AnimationManager") as AnimationManager;
        mainIdle = animation["RunHigh"];
        secondaryIdle = animation["RunLow"];
        // Entries 2 and 3 of the AnimationManager are the two random animations.
        randomAnim1 = animationManager[2];
        randomAnim2 = animationManager[3];

        animation.wrapMode = WrapMode.Loop;
        animation.Play(mainIdle.name);

		UpdateRandom();
	}

    void UpdateRandom()
    {
        // The switches below handle choices 0, 1 and 2. The countdown comes from RandFloat(10f,
        // 40f), and the secondary idle length from RandFloat(8f, 20f).
        nextRandom = Rand.RandInt(3);
        secondaryIdleLength = Rand.RandFloat(8f, 20f);
        nextRandomTime = Rand.RandFloat(10f, 40f);
    }

    public void ToggleIdle()
    {
        animation.CrossFade(secondaryIdle.name, 0.5f);
        AnimationState tmp = secondaryIdle;
        secondaryIdle = mainIdle;
        mainIdle = tmp;
    }
	
	// Update is called once per frame
	void Update () {

        // nextRandomTime also serves as the state: a non-negative value means the main idle is
        // counting down, and a negative value means a secondary animation is running until
        // UpdateRandom resets it.
        if (nextRandomTime >= 0) // still main idle
        {
            nextRandomTime -= Time.deltaTime;

            if (nextRandomTime < 0) // Switch to secondary idle
            {
                switch (nextRandom)
                {
                    case 0:
                        animation.CrossFade(secondaryIdle.name, 0.5f);
                        break;
                    case 1:
                        animation.CrossFade(randomAnim1.name, 0.2f);
                        break;
                    case 2:
                        animation.CrossFade(randomAnim2.name, 0.2f);
                        break;
                }
            }
        }
        else // secondary animation
        {
            bool bSwitch = false;
            switch (nextRandom)
            {
                case 0:
                    // let secondary idle run for its duration.
                    secondaryIdleLength -= Time.deltaTime;

                    if (secondaryIdleLength < 0)
                    {
                        bSwitch = true;
                    }

                    break;
                case 1:
                    // run this random animation until its done

                    if (randomAnim1.normalizedTime > 0.9f)
                    {
                        bSwitch = true;
                    }

                    break;
                case 2:
                    if (randomAnim2.normalizedTime > 0.9f)
                    {
                        bSwitch = true;
                    }

                    break;
            }

            if (bSwitch)
            {
                // back to main idle
                animation.CrossFade(mainIdle.name, 0.4f);
                UpdateRandom();
            }
        }
	}
}
