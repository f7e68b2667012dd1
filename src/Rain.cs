using UnityEngine;

public class Rain : MonoBehaviour {
	
	private Material material;
	public float speed = 1.0f;

	void Start ( ) {
		//make a copy of the materaial to be safe 
		material = Instantiate(renderer.material) as Material;
		renderer.material = material;
	}

	void Update ( ) {
		Vector2 offset = material.mainTextureOffset;
		// Speed is texture widths per second.
		offset.x += Time.deltaTime * speed;
		
		// Only wraps upward; negative speed is never wrapped.
		if (offset.x > 1) 
			offset.x -= 1;
		
		material.mainTextureOffset = offset;
		
	}
}
