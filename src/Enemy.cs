using UnityEngine;

/// <summary>
/// One enemy, taken from its kind's pool and standing beside the road at offset, facing the
/// oncoming hero. Its attack and fail clips share one normalized time; a hit moves the weight
/// from the attack to the fail clip.
/// </summary>
public class Enemy {
	const float kSideDistance = 2.0f;
	const float kFailBlendTime = 0.2f;
	
	public GameObject gameObject;
	public float offset;
	// Set by Icons for an enemy that comes with a note; the dragon's bonus enemies have none.
	public bool hasNote;
	
	DynamicObjectPool pool;
	int poolIndex;
	EnemySetup setup;
	AnimationState attackState;
	AnimationState failState;
	bool isHit;
	float failWeight;
	
	public Enemy(DynamicObjectPool pool_, EnemySetup setup_, GameCurve curve, float offset_, bool rightSide) {
		pool = pool_;
		setup = setup_;
		offset = offset_;
		gameObject = pool.GetObject(out poolIndex);
		
		Vector3 position = curve.GetElevation(offset);
		Vector3 normal = curve.GetNormal(offset);
		Vector3 forward = curve.GetElevation(offset + GameCurve.kDT) - position;
		Vector3 right = Vector3.Cross(normal, forward).normalized;
		gameObject.transform.localPosition = position + (rightSide ? right : -right) * kSideDistance;
		gameObject.transform.localRotation = Quaternion.LookRotation(-forward, normal);
		
		// A pooled object keeps the states of its last use, so they are all stopped first.
		Animation anim = gameObject.animation;
		anim.Stop();
		string attack = Random.value < 0.5f ? "Attack1" : "Attack2";
		attackState = anim[attack];
		failState = anim[attack + "Fail"];
		attackState.enabled = failState.enabled = true;
		// UpdateAnimation sets the time, so the engine must not advance it.
		attackState.speed = failState.speed = 0;
		attackState.time = failState.time = failState.weight = 0;
		attackState.weight = 1;
	}
	
	public void SetIsHit() {
		isHit = true;
	}
	
	public bool IsHit() {
		return isHit;
	}
	
	public GameObject GetIconPrefab() {
		return setup.iconPrefab;
	}
	
	public GameObject GetIconEffectPrefab() {
		return setup.iconEffectPrefab;
	}
	
	public float GetIconFailRate() {
		return setup.iconFailRate;
	}
	
	public int GetIconScore() {
		return setup.iconScore;
	}
	
	/// <summary>
	/// The attack plays at its clip's own speed and ends as the hero draws level (localOffset 0).
	/// </summary>
	public void UpdateAnimation(float localOffset, float movementSpeed) {
		if (isHit) {
			failWeight = Mathf.Min(1, failWeight + Time.deltaTime / kFailBlendTime);
		}
		attackState.normalizedTime = failState.normalizedTime = Mathf.Clamp01(1 - localOffset / (movementSpeed * attackState.length));
		attackState.weight = 1 - failWeight;
		failState.weight = failWeight;
	}
	
	public void Release() {
		pool.ReleaseObject(poolIndex);
	}
}
