using UnityEngine;

/// <summary>
/// One kind of enemy: its animated prefab (clips "Attack1", "Attack1Fail", "Attack2" and
/// "Attack2Fail") and the note it brings. Without an icon prefab its note is a plain one.
/// </summary>
[System.Serializable]
public class EnemySetup {
	public GameObject enemyAnimated;
	
	public GameObject iconPrefab;
	public GameObject iconEffectPrefab;
	public float iconFailRate = ActionIcon.kFailRate;
	public int iconScore = 1;
}
