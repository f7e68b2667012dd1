/*
 * Plays a one-shot animation showing the score multiplier: Play picks textures[factor - 2], so
 * factor 2 uses the first texture, and Update hides the object once the clip's normalized time
 * reaches 1.
 */
using UnityEngine;

public class GUIScoreFactor : MonoBehaviour {
    
	public Texture[] textures;
	AnimationState state;
	Animation anim;

	public void Play(int factor) {
		gameObject.SetActiveRecursively(true);
		GetComponentInChildren<Renderer>().material.mainTexture = textures[factor-2];
		state.normalizedTime = 0.0f;
		anim.Play(state.name);
	}
	
	void Awake() {
		GetComponentInChildren<Renderer>().material.renderQueue = 2005;
		anim = GetComponentInChildren<Animation>();
		state = anim[anim.clip.name];
		state.speed = 0.9F;
		gameObject.SetActiveRecursively(false);
	}


	void Update() {
		if (state.normalizedTime >= 1) {
			gameObject.SetActiveRecursively(false);
		}
	}

} //class
