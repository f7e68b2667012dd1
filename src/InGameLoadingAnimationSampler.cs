/*
 * Drives the object's animation from real time, which Time.timeScale does not slow, instead of
 * from normal playback. It can play forward or reversed. Looping clips restart from the beginning;
 * other clips are pinned on their end frame, after which sampling turns off.
 */
using UnityEngine;

//for the guns which loading level
//can sample loading and finish loading animations
public class InGameLoadingAnimationSampler : MonoBehaviour
{
    private bool bEnableSampling;
    private float animStartTime;
    private bool bReversed;

    // Use this for initialization
    void Start()
    {
        bReversed = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (bEnableSampling)
        {
            // Elapsed real seconds since start. When reversed, time maps to clip length minus
            // elapsed, so the clip plays backward.
            float time = Time.realtimeSinceStartup - animStartTime;
            foreach (AnimationState state in this.animation)
            {
                state.time = bReversed ? (animation.clip.length - time) : time;
                if (time >= this.animation.clip.length)
                {
                    if (this.animation.wrapMode == WrapMode.Loop)
                    {
                        // Resetting the start time makes the next frame begin the clip again.
                        animStartTime = Time.realtimeSinceStartup;
                    }
                    else
                    {
                        // A non-looping clip ends on its final pose, or on the first pose when
                        // reversed, and sampling stops.
                        state.time = bReversed ? 0 : this.animation.clip.length;
                        this.animation.Sample();
                        this.animation.Stop();
                        bEnableSampling = false;
                    }
                }
            }
            this.animation.Sample();
        }
    }

    /// <summary>
    /// Passing false stops sampling and leaves the current pose in place.
    /// </summary>
    public void EnableSamplingAndPlay(bool bEnable)
    {
        bEnableSampling = bEnable;
        animStartTime = Time.realtimeSinceStartup;
        bReversed = false;
    }

    public void EnableSamplingAndPlayReversed(bool bEnable)
    {
        bEnableSampling = bEnable;
        animStartTime = Time.realtimeSinceStartup;
        bReversed = true;
    }
}
