using UnityEngine;

public class RenderQueue {
	/// <summary>
	/// Sets the render queue of every renderer's material in the object and its children.
	/// </summary>
	public static void ApplyRenderQueue(GameObject gameObject, int queue) {
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers) {
			rend.material.renderQueue = queue;
		}
	}
}
