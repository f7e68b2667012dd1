using UnityEngine;

public class MenuFullscreenSmoke : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The main layer drifts diagonally while the second layer scrolls horizontally more
		// slowly, both driven by elapsed time.
		renderer.material.SetTextureOffset("_MainTex", new Vector2(Time.time/-3.5f, Time.time/(-2.5f)));
		renderer.material.SetTextureOffset("_SecondTex", new Vector2(Time.time/10, 0));
	}
}
