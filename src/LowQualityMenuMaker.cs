using UnityEngine;

public class LowQualityMenuMaker : MonoBehaviour {

	/// <summary>
	/// objects to disable on low quality platforms
	/// </summary>
	public GameObject m_goPlayerObject;
	public GameObject m_goFlames;

	// Use this for initialization
	void Start () {
		// Android is treated as low quality; the player and flame objects are hidden there.
		if(Application.platform == RuntimePlatform.Android)
			EnableLowQualityMenu();

	}
	
	void EnableLowQualityMenu()
	{
		m_goPlayerObject.SetActiveRecursively(false);
		m_goFlames.SetActiveRecursively(false);
	}

}
