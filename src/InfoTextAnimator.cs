/*
 * Pops text when AnimateText is called. Over animationDuration the scale shrinks from (1 +
 * animationScale) times its start size back to that size, easing by 1 - t^4. The z tilt goes from
 * a random angle to 10% of it, and that residual tilt remains afterwards.
 */
using UnityEngine;

public class InfoTextAnimator : MonoBehaviour
{
    public float animationScale = 1.0f;
    public float animationDuration = 1.0f;

    private float fAnimationTime;
    private bool bAnimate;
    private Vector3 vecInitialScale;
    private float fAnimationAngle;

    // Use this for initialization
    void Start()
    {
        bAnimate = false;
        vecInitialScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (bAnimate == true)
        {
            float fTemp = Mathf.Min(fAnimationTime / animationDuration, 1.0f);
            // For example, with animationScale 1 at halfway, 1 - 0.5^4 = 0.9375, so the scale is
            // 1.9375 times the initial one.
            float fScaleFactor = (1.0f - fTemp * fTemp * fTemp * fTemp) * animationScale;
            transform.localScale = new Vector3(vecInitialScale.x + vecInitialScale.x * fScaleFactor, vecInitialScale.y + vecInitialScale.y * fScaleFactor, vecInitialScale.z + vecInitialScale.z * fScaleFactor);

            fScaleFactor = (1.0f - fTemp) * fAnimationAngle + fAnimationAngle * 0.1f;
            transform.eulerAngles = new Vector3(0.0f, 0.0f, fScaleFactor);

            // Time advances after the pose is applied, so the frame where fTemp reaches 1 still
            // draws the final pose before the animation stops.
            fAnimationTime += Time.deltaTime;

            if (fTemp >= 1.0f)
            {
                bAnimate = false;
            }
        }
    }

    public void AnimateText()
    {
        fAnimationTime = 0.0f;
        bAnimate = true;

        // The random draw chooses a clockwise or counter-clockwise tilt between 10 and 25 degrees.
        if (Rand.RandInt(0, 10) > 5)
        {
            fAnimationAngle = Rand.RandFloat(10, 25);
        }
        else
        {
            fAnimationAngle = Rand.RandFloat(-25, -10);
        }
    }
}
