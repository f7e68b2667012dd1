/*
 * Drives the animation states of one player action. If a bonus state exists, only it is weighted
 * and timed. Otherwise the low and high states are blended by highFactor, and when fail states
 * exist each half is split again between success and fail by successFactor. AddAnimations must run
 * before SetEnabled, UpdateState or GetNormalizedTime, since they read the states it fills in, and
 * Clear releases them through the stored stateIndex.
 */
using UnityEngine;

internal class PlayerAction {
	public PlayerAnimation animation;

	public float offset;

	public float start;
	public float end = PlayerAnimator.kDoubleLoop;
	/// <summary>
	/// Stays -2 until AddAnimations assigns it.
	/// </summary>
	private int stateIndex = -2;

	UnityEngine.AnimationState stateBonus;
	UnityEngine.AnimationState stateLow;
	UnityEngine.AnimationState stateHigh;

	UnityEngine.AnimationState failStateLow;
	UnityEngine.AnimationState failStateHigh;
	
	bool enabled = false;
	
	public int iGeneratedForDifficulty;


	// Interface
	public bool IsEnabled() {
		return enabled;
	}
	
	public float GetTotalFrames() {
		return animation.loopCount*PlayerAnimator.kDoubleLoop;
	}
	
	public void SetEnabled(bool v) {
		if(stateBonus)
			stateBonus.enabled = v;
		// stateHigh is read whenever stateLow exists, and failStateHigh whenever failStateLow
		// exists.
		if(stateLow) {	// there is no boost running
			stateLow.enabled = stateHigh.enabled = v;
			if(failStateLow) {
				failStateLow.enabled = failStateHigh.enabled = v;
			}
		}
		enabled = v;
	}
	
	public float GetNormalizedTime() {
		return stateBonus ? stateBonus.normalizedTime : stateLow.normalizedTime;
	}

	public void UpdateState(float normalizedTime, float weight, float highFactor, float successFactor) {
		if(stateBonus) {
			stateBonus.weight = weight;
			stateBonus.normalizedTime = normalizedTime;
			
		}
		else {
			// With weight 1, highFactor 0.25 and successFactor 0.8: low gets 0.6, high 0.2,
			// fail-low 0.15 and fail-high 0.05, which adds up to 1. Without fail states the factor
			// is 1, and low plus high carry the full weight.
			float successFactorAbsolute = failStateLow != null ? successFactor : 1.0f;
			
			float weightLow = weight*(1-highFactor);
			float weightHigh = weight*highFactor;
			stateLow.weight = weightLow * successFactorAbsolute;
			stateHigh.weight = weightHigh * successFactorAbsolute;
			
			stateLow.normalizedTime = stateHigh.normalizedTime = normalizedTime;
	
			if(failStateLow != null) {
				failStateLow.normalizedTime = failStateHigh.normalizedTime = normalizedTime;
							
				failStateLow.weight = weightLow * (1-successFactorAbsolute);
				failStateHigh.weight = weightHigh * (1-successFactorAbsolute);
			}
		}
	}
	
	public float GetLengthOffset() {
		// Converts the frame span from start to end into offset units.
		return (end-start)*PlayerAnimator.kOffsetPerAnimationFrame;
	}

	public void AddAnimations(Animation animationComponent, AnimationDebugOutput debugOutput) {
		animation.GetAnimationStates(animationComponent, out stateBonus, out stateLow, out stateHigh, out failStateLow, out failStateHigh, out stateIndex);
	}
	
	public void Clear(Animation animationComponent, AnimationDebugOutput debugOutput) {
		animation.ReleaseStates(stateIndex);
	}
	
	public float GetOffset(float frame, float currentOffset) {
		// Returns the offset reached at frame, counted from start and added to currentOffset.
		return currentOffset + (frame-start)*PlayerAnimator.kOffsetPerAnimationFrame;
	}
}
