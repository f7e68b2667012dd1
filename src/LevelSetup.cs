/*
 * Holds the game's enemy, level, comic, music and credits settings, and on start loads the shared
 * scene additively and tints the first level's road materials with its roadFog colour.
 */
using UnityEngine;

public class LevelSetup : MonoBehaviour {
	public EnemySetup[] enemies;
	public LevelInfo[] levels;
	
	public ComicInfo[] comics;
	public ComicInfo[] afterFinishComics;
	public AudioClip comicFlipSound;
	
	public AudioClip music;
	
	public bool playCredits;
	public Texture creditsTexture;
	
	// Use this for initialization
	void Start () {
		Application.LoadLevelAdditive("Shared Assets");
		foreach(LevelBlockInfo block in levels[0].roadBlocks)
			ApplyRoadProperties(block.transform, levels[0].roadFog);
	}
	
	/// <summary>
	/// Walks the hierarchy depth-first and edits sharedMaterial, so every renderer using that
	/// material changes too.
	/// </summary>
	void ApplyRoadProperties(Transform t, Color roadColor) {
		Renderer r = t.renderer;
		if(r && r.sharedMaterial.shader.name == "LightmappedRoad") {
			r.sharedMaterial.color = roadColor;
		}
		foreach(Transform sub in t) {
			ApplyRoadProperties(sub, roadColor);	
		}
	}
}
