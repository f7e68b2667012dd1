using UnityEngine;

/// <summary>
/// Writes each enabled animation state of its object (name, weight, normalized time) into text.
/// </summary>
public class AnimationDebugOutput : MonoBehaviour {
	public GUIText text;

	void LateUpdate () {
		Profiler.debugOutput.Open();
		string s = "";
		foreach (AnimationState state in animation) {
			if (state.enabled) {
				s += state.name + " " + state.weight.ToString("0.00") + " " + state.normalizedTime.ToString("0.00") + "\n";
			}
		}
		text.text = s;
		Profiler.debugOutput.Close();
	}
}
