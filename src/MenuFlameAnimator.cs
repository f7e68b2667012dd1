using UnityEngine;

public class MenuFlameAnimator : MonoBehaviour {

	public float fFireSpeed;	
	
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {		
		// Offsets grow with Time.time, so the texture scrolls steadily; the two layers move in
		// opposite directions at different speeds, scaled by fFireSpeed.
		renderer.material.SetTextureOffset("_MainTex", new Vector2(Time.time/-6*fFireSpeed, 0));
		renderer.material.SetTextureOffset("_SecondTex", new Vector2(Time.time/10*fFireSpeed, 0));		
	}
}
