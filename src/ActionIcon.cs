/*
 * Holds one note icon on the track and its state: its scene object, lane position and side, a
 * linked enemy, and whether it was pressed or failed. When an enemy supplies an icon prefab, the
 * fail rate and score come from that enemy; otherwise kFailRate and a score of 1 apply. SetPressed
 * and SetFailed each swap the icon's material, play a sound once and destroy any tutorial arrow.
 * Clear strips the note's extra meshes and hands the hit icon index back to the pool.
 */
using UnityEngine;

public class ActionIcon
{
    public const float kFailRate = 0.08f;
    public const float kSuccessRate = 0.04f;

    public UnityEngine.GameObject icon;
    public int position;
    public bool rightSide;

    /// <summary>
    /// Starts at -1; Clear passes this value to the hit icon pool's ReleaseObject.
    /// </summary>
    public int hitIconIndex = -1;

    public Enemy enemy;

    public float offset;

    public bool pressed
    {
        get { return pressed_; }
    }
    private bool pressed_;

    public bool star;

    public float readyAnimationTime = -1.0f;

    public bool failed
    {
        get { return failed_; }
    }
    private bool failed_;

    public GameObject tutorialArrow;
    public bool tutorialArrowAssigned;

    public UnityEngine.GameObject GetEnemyIconPrefab()
    {
        return enemy != null ? enemy.GetIconPrefab() : null;
    }

    public UnityEngine.GameObject GetEnemyIconEffectPrefab()
    {
        return enemy != null ? enemy.GetIconEffectPrefab() : null;
    }

    public bool UseEnemyIcon()
    {
        // The GameObject converts to bool through Unity's object test, so this is true only when
        // an enemy exists and returns a non-null icon prefab; GetFailRate and GetScore rely on
        // that before calling into the enemy.
        return GetEnemyIconPrefab();
    }

    public float GetFailRate()
    {
        return UseEnemyIcon() ? enemy.GetIconFailRate() : kFailRate;
    }

    public int GetScore()
    {
        return UseEnemyIcon() ? enemy.GetIconScore() : 1;
    }

    public void Clear(ObjectPool hitIconPool)
    {
		if(tutorialArrow)
			MonoBehaviour.Destroy(tutorialArrow);
		
        GUINote icon_note = icon.GetComponent<GUINote>();
        icon_note.DisableAdditionalMeshes(true, true);
        hitIconPool.ReleaseObject(hitIconIndex);
    }

    public void SetFailed(UnityEngine.Material materialNoteFail, UnityEngine.AudioClip pressMissedSound)
    {
        icon.GetComponent<Renderer>().material = materialNoteFail;
        failed_ = true;
        AudioPlayer.GetInstance().PlaySingle(pressMissedSound, 1.0f);
		
		if(tutorialArrow)
			MonoBehaviour.Destroy(tutorialArrow);
    }

    public void SetPressed(UnityEngine.Material materialNoteSuccess, UnityEngine.AudioClip pressCorrectSound)
    {
        pressed_ = true;
        icon.GetComponent<Renderer>().material = materialNoteSuccess;
        AudioPlayer.GetInstance().PlaySingle(pressCorrectSound, 1.0f);
		if(tutorialArrow)
			MonoBehaviour.Destroy(tutorialArrow);
    }
    public void SetPrepared()
    {
		Debug.Log("PREPARED");
        icon.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.25f);
    }
}
