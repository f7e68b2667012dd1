/*
 * Adds extras to a note icon: a rotating glow mesh and, for enemy notes, an enemy picture and a
 * hidden effect picture parented to the note. Both pictures share one material whose texture
 * offset Update scrolls, swaying in a ping-pong while the picture exists and scrolling steadily
 * from the click time once OnClick has removed it and shown the effect. DisableAdditionalMeshes
 * tears these down, and clearing the material reference there lets the next enemy note create a
 * fresh one.
 */
using UnityEngine;

public class GUINote : MonoBehaviour
{
	public GameObject glowMesh;
	private bool glowMeshEnabled;

	private GameObject enemyNote;
	private GameObject enemyNoteEffect;
	private Material enemyNoteMaterial;
	/// <summary>
	/// Stays -1 until OnClick; Update reads it only after the enemy picture is gone.
	/// </summary>
	private float clickTime = -1.0f;

	void Awake()
	{
		// Disable glow mesh during init.
		glowMesh.GetComponent<Renderer>().enabled = false;
		glowMeshEnabled = false;
	}

	void Update()
	{
		// Rotate glow mesh.
		if (glowMeshEnabled)
		{
			glowMesh.transform.Rotate(new Vector3(0.0f, 0.0f, Time.deltaTime * 30.0f));
		}

		// Move enemy icon.
		if (enemyNoteMaterial)
			enemyNoteMaterial.mainTextureOffset = new Vector2((enemyNote ? -Mathf.PingPong(Time.time * 1.5f, 0.6f) : (Time.time - clickTime) * -15.0f), 0.0f);
	}

	private static GameObject InstantiateEnemyNote(Transform parent, GameObject enemyNotePrefab, bool rightSide, ref Material enemyNoteMaterial)
	{
		// Create enemy icon.
		GameObject instance = (GameObject)GameObject.Instantiate(enemyNotePrefab);
		instance.transform.parent = parent;
		// The picture sits 0.05 in front of or behind the note depending on side, and the
		// left-side copy is turned 180 degrees about Y so it faces the other way.
		instance.transform.localPosition = new Vector3(0.0f, 0.0f, (rightSide ? 1 : -1) * 0.05f);
		instance.transform.localEulerAngles = new Vector3(0.0f, 0.0f + (rightSide ? 0 : 180), 0.0f);
		instance.transform.localScale = new Vector3(0.005f, 0.005f, 0.002f);

		// Assign enemy note material (maybe new instance).
		if (!enemyNoteMaterial)	
		{
			// The first call takes the instance's own material and sets queue 2002; the second
			// call reuses it through the ref, so note and effect scroll together.
			enemyNoteMaterial = instance.GetComponent<Renderer>().material;
			enemyNoteMaterial.renderQueue = 2002;
		}
		else
			instance.GetComponent<Renderer>().material = enemyNoteMaterial;
		
		// Return instance.
		return instance;
	}

	public void EnableAdditionalMeshes(bool bEnable, GameObject enemyNotePrefab, GameObject enemyNoteEffectPrefab, bool rightSide)
	{
		// Enable/disable 'glow' mesh.
		glowMesh.GetComponent<Renderer>().enabled = bEnable;
		glowMeshEnabled = bEnable;
		
		// Create enemy pictures.
		if (enemyNotePrefab)
		{
			enemyNote = InstantiateEnemyNote(transform, enemyNotePrefab, rightSide, ref enemyNoteMaterial);
			enemyNoteEffect = InstantiateEnemyNote(transform, enemyNoteEffectPrefab, rightSide, ref enemyNoteMaterial);

			enemyNoteEffect.SetActive(false);
		}
	}

	public void DisableAdditionalMeshes(bool disableEnemyNote, bool disableEnemyEffect)
	{
		// Disable glow mesh.
		glowMesh.GetComponent<Renderer>().enabled = false;
		glowMeshEnabled = false;

		// Disable enemy pictures.
		if (disableEnemyNote)
		{
			Destroy(enemyNote);
		}
		
		if (disableEnemyEffect)
		{
			Destroy(enemyNoteEffect);
			enemyNoteMaterial = null;
		}
	}

	public void OnClick()
	{
		DisableAdditionalMeshes(true, false);

		if (enemyNote)
		{
			clickTime = Time.time;
			Destroy(enemyNote);
			enemyNote = null;

			enemyNoteEffect.SetActive(true);
		}
	}
}
