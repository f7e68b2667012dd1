/*
 * Serializable per-level data: enemy choices with weights, road blocks, a generation seed, and
 * sky, colour, shadow, light, fog and rain settings; ComicInfo pairs a frame with how long it
 * shows.
 */
using UnityEngine;

[System.Serializable]
public class LevelEnemyInfo {
	public int enemyIndex;
	public float probability;
}

[System.Serializable]
public class LevelInfo {
	public LevelEnemyInfo[] enemies;
	public LevelBlockInfo[] roadBlocks;
	public int levelGenerationSeed;

	public Texture skydomeTexture;
	public Color skydomeColor = Color.white;
	public float skydomeTiling = 3.0f;
	
	public Color playerDiffuse = Color.white;
	public Color enemyDiffuse = Color.white;
	
	public Color shadowColor = new Color(0, 0, 0, 0.5f);
	public float shadowLength = 2;
	
	public Vector3 lightDirection = new Vector3(0, -1, 0);
	
	/// <summary>
	/// LevelSetup writes this colour into the first level's road materials.
	/// </summary>
	public Color roadFog = new Color(0,0,0,0);
	
	public bool showRain;
	public AudioClip rainSound;
}

[System.Serializable]
public class ComicInfo {
	public Texture2D frame;
	public float duration;
}
