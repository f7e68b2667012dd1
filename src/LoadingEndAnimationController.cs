/*
 * On start, draws every child renderer in queue 5000, after the usual queues, and hides the
 * loading text.
 */
using UnityEngine;

public class LoadingEndAnimationController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers) {
			rend.material.renderQueue = 5000;
		}
		
		LoadingInGameAnimationController.InitializeLoadingTips(transform);
	}
}
