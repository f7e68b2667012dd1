using UnityEngine;

//for all that objects which have to play the game animation in game
//protects the game animation from environment updates
public class InGameAnimationSampler : MonoBehaviour
{
	private bool bEnableSampling;
	private float animStartTime;
	private float m_fSpeed;
	private float m_fAnimationTime;
    private float m_fLastFrameTime;

	// this parameter have to be true for the New UI game menu loading animation . false by default.
	private bool bHideOnAnimationEnd;

	// Use this for initialization
	void Start ()
	{
		m_fSpeed = 1.0f;
		m_fAnimationTime = 0;
		RenderQueue.ApplyRenderQueue(this.gameObject, 4000);
        bHideOnAnimationEnd = false;
	}
	
	// Update is called once per frame
	void Update ()
	{		
		if(bEnableSampling)
		{
		    // The time step is scaled by the speed, so changing the speed mid-animation does not
		    // make the pose jump.
		    m_fAnimationTime += (Time.realtimeSinceStartup - m_fLastFrameTime) * m_fSpeed;
		    m_fLastFrameTime = Time.realtimeSinceStartup;

			foreach (AnimationState state in animation)
			{
				state.normalizedTime = m_fAnimationTime / animation.clip.length;
				if (state.normalizedTime >= 1)
				{
					if (animation.wrapMode == WrapMode.Loop)
					{
						// The time wraps back into the clip, so the loop plays from its start again.
						animStartTime = Time.realtimeSinceStartup;
						m_fAnimationTime %= animation.clip.length;
						state.normalizedTime = m_fAnimationTime / animation.clip.length;
					}
                    else if (bHideOnAnimationEnd == true)
                    {
                        ShowObjects(false);
                        bEnableSampling = false;
                        animation.Stop();

                        // get out here so its not re-sampled in the last two statements!
                        return;
                    }
                    else
					{
						state.normalizedTime = 1.0f;
						state.time = animation.clip.length;
						animation.Sample();
						animation.Stop();
					}
				}
			}
			animation.Sample();		
		}
	}

	public float GetAnimationTime()
	{
		return m_fAnimationTime;
	}

	public void EnableSamplingAndPlay(bool bEnable)
	{
        m_fSpeed = 1.0f;
        m_fAnimationTime = 0;
        
		bEnableSampling = bEnable;
		animStartTime = Time.realtimeSinceStartup;
        m_fLastFrameTime = Time.realtimeSinceStartup;
		// Every play resets hiding to off; call HideOnAnimationEnd afterwards to hide at the end.
		HideOnAnimationEnd(false);				//in this controller this value is false by default

		ShowObjects(true);
	}

	public void SampleFirstFrame()
	{
		this.animation.Play();
		foreach (AnimationState state in this.animation)
		{
			state.time = 0;
		}
		this.animation.Sample();
		HideOnAnimationEnd(false);
		ShowObjects (true);
	}

	public void SampleLastFrame()
	{
		this.animation.Play();
		foreach (AnimationState state in this.animation)
		{
			state.normalizedTime = 1.0f;
		}
		this.animation.Sample();
		this.animation.Stop();	
		HideOnAnimationEnd(false);
		ShowObjects (true);
	}

	public void HideOnAnimationEnd(bool bHide)
	{
		bHideOnAnimationEnd = bHide;
	}

	void ShowObjects(bool bShow)
	{
		//sceene game objects like players, enemies, guns
		Renderer[] sceneModels = this.gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer model in sceneModels)
		{
			model.enabled = bShow;
		}
	}

	public void SetAnimationSpeed(float fSpeed)
    {
        m_fSpeed = fSpeed;
    }
}
