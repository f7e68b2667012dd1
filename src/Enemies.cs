using UnityEngine;
using System.Collections;

/// <summary>
/// The level's enemies in offset order, one pool per kind. An unhit enemy strikes the hero as its
/// note fails (a bonus enemy as he draws level with it) and leaves behind him; a hit one is taken
/// away before he reaches it.
/// </summary>
public class Enemies {
	const int kPoolWarnLevel = 10;
	// An enemy stands this far beyond its note, so its blow begins as the note fails at the line,
	// by the hero's hit frame, which plays no sword hit while the damage weight is up.
	const float kNoteBlowStart = 0.25f;
	
	LevelSetup levelSetup;
	DynamicObjectPool[] pools;
	ArrayList enemies = new ArrayList();
	Enemy striking;
	
	public void Start(LevelSetup levelSetup_) {
		levelSetup = levelSetup_;
		pools = new DynamicObjectPool[levelSetup.enemies.Length];
		for (int k = 0; k < pools.Length; k++) {
			pools[k] = new DynamicObjectPool(levelSetup.enemies[k].enemyAnimated, kPoolWarnLevel, levelSetup);
		}
	}
	
	/// <summary>
	/// Picks a kind by the level's probabilities, which add up to 1.
	/// </summary>
	public Enemy InsertEnemy(GameCurve curve, float offset, bool rightSide) {
		LevelEnemyInfo[] infos = levelSetup.levels[0].enemies;
		int enemyIndex = infos[infos.Length - 1].enemyIndex;
		float r = Random.value;
		foreach (LevelEnemyInfo info in infos) {
			r -= info.probability;
			if (r < 0) {
				enemyIndex = info.enemyIndex;
				break;
			}
		}
		
		Enemy enemy = new Enemy(pools[enemyIndex], levelSetup.enemies[enemyIndex], curve, offset, rightSide);
		enemies.Add(enemy);
		return enemy;
	}
	
	/// <summary>
	/// The outs are the hero's impact while an unhit enemy is between its blow's start and
	/// kEnemyOffsetLimit behind the hero: its blow's progress, and a weight that jumps to 1 as the
	/// blow lands (PlayerAnimator starts an impact when the weight goes from 0 past 0.5) and falls
	/// back to 0.
	/// </summary>
	public void Update(float currentOffset, float movementSpeed, out float damageNormalizedTime, out float damageWeight) {
		Profiler.levelEnemies.Open();
		damageNormalizedTime = 0;
		damageWeight = 0;
		Enemy lastStriking = striking;
		striking = null;
		
		for (int k = 0; k < enemies.Count; k++) {
			Enemy enemy = (Enemy) enemies[k];
			float localOffset = enemy.offset - currentOffset;
			// The list is in offset order, and enemies beyond the visible road are left as they are.
			if (localOffset > MainController.kVisibleRoadLimit) {
				break;
			}
			
			if (localOffset < (enemy.IsHit() ? 0 : MainController.kOffsetLimit)) {
				Profiler.levelRemoveEnemies.Open();
				enemy.Release();
				enemies.RemoveAt(k--);
				Profiler.levelRemoveEnemies.Close();
				continue;
			}
			
			enemy.UpdateAnimation(localOffset, movementSpeed);
			// The dragon's bonus enemies are judged at the hit frame, after this update, so theirs
			// begins at the hero.
			float blowStart = enemy.hasNote ? kNoteBlowStart : 0;
			if (!enemy.IsHit() && localOffset < blowStart && localOffset > MainController.kEnemyOffsetLimit) {
				striking = enemy;
				damageNormalizedTime = (blowStart - localOffset) / (blowStart - MainController.kEnemyOffsetLimit);
				damageWeight = 1 - damageNormalizedTime;
			}
		}
		// A blow that lands during another one gets a frame of weight 0, so that it starts its own impact.
		if (lastStriking != null && striking != lastStriking) {
			damageWeight = 0;
		}
		Profiler.levelEnemies.Close();
	}
}
