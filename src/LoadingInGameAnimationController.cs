/*
 * Draws the loading model in render queue 5000, plays its animation backwards from the end, and
 * hides the loading text.
 */
using UnityEngine;

public class LoadingInGameAnimationController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers) {
			rend.material.renderQueue = 5000;
		}
		
		// Negative speed with the time set to the clip's end plays it in reverse.
		AnimationState aniState = animation["Take 001"];
		aniState.speed = -1.0f;
		aniState.time = animation.clip.length;
		animation.Play(aniState.name);

		InitializeLoadingTips(transform);
	}
	
	/// <summary>
	/// Shared with LoadingEndAnimationController; expects a child named loading_text01.
	/// </summary>
	public static void InitializeLoadingTips(Transform loadingRoot) {
		loadingRoot.Find("loading_text01").gameObject.active = false;
	}
}
