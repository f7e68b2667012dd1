/*
 * Moves the menu camera between preset position and target pairs with an eased transition, and
 * slides the logo along with it. Start puts the camera at node 1 and gives each node a logo
 * position: node 0 shifts the logo 40 units left, and every other node keeps its original spot.
 * AnimateTo starts a transition from the current node. Update interpolates on real time and snaps
 * to the destination at the end, making it current.
 */
using UnityEngine;

[System.Serializable]
public class CameraInfo
{
	public GameObject cameraPosition;
	public GameObject cameraTarget;
}

public class MenuCameraAnimator : MonoBehaviour {
	
	public CameraInfo[] cameraData;

	bool bAnimating;
	float fStartTime;
	float fAnimationDuration;
	int iFromCamera;
	int iToCamera;
	int iCurrentCamera;
	
	public MenuCharacterController menuCharacter;
	public AudioClip cameraTransitionSound;
	public Transform logo;

	Vector3[] logoPositions;

	// Use this for initialization
	void Start () {
		bAnimating = false;
		
		if(cameraData.Length > 0)
		{
			iCurrentCamera = 1;
			
			transform.position = cameraData[iCurrentCamera].cameraPosition.transform.position;
	
			transform.LookAt(cameraData[iCurrentCamera].cameraTarget.transform.position);
		}
		else
			iCurrentCamera = -1;

		Vector3 nominalLogoPos = logo.position;
		logoPositions = new Vector3[cameraData.Length];
		if(logoPositions.Length > 0)
			logoPositions[0] = nominalLogoPos - Vector3.right * 40f;
		for(int i = 1; i < logoPositions.Length; i++)
			logoPositions[i] = nominalLogoPos;

	}
	
	// Update is called once per frame
	void Update () {
		
		if(bAnimating)
		{
			float fPercent = (Time.realtimeSinceStartup-fStartTime)/fAnimationDuration;
			
			if(fPercent < 1.0f)
			{
				// Eases as (sin(p·π − π/2) + 1) / 2, which keeps 0 at 0, 0.5 at 0.5 and 1 at 1 and
				// moves slowly at both ends; p = 0.25 gives about 0.146.
				fPercent = (Mathf.Sin(fPercent*Mathf.PI - Mathf.PI*0.5f)+1.0f)*0.5f;

				transform.position = cameraData[iFromCamera].cameraPosition.transform.position + ((cameraData[iToCamera].cameraPosition.transform.position - cameraData[iFromCamera].cameraPosition.transform.position)*fPercent);
		
				transform.LookAt(cameraData[iFromCamera].cameraTarget.transform.position + ((cameraData[iToCamera].cameraTarget.transform.position - cameraData[iFromCamera].cameraTarget.transform.position)*fPercent));

				logo.position = Vector3.Lerp(logoPositions[iFromCamera], logoPositions[iToCamera], fPercent);
			}
			else
			{
				transform.position = cameraData[iToCamera].cameraPosition.transform.position;
		
				transform.LookAt(cameraData[iToCamera].cameraTarget.transform.position);

				logo.position = logoPositions[iToCamera];

				bAnimating = false;
				iCurrentCamera = iToCamera;
			}
		}
	}
	
	// eases between positions over given duration seconds
	public void AnimateTo(int iDestinationCameraIndex, float _fAnimationDuration)
	{
		// Only the upper bound is checked.
		if(iDestinationCameraIndex >= cameraData.Length)
		{
			Debug.LogError("trying to animate to non-existant camera node! Current camera node array size: " + cameraData.Length + ". Trying to animate to " + iDestinationCameraIndex + ".");

			return;
		}

		bAnimating = true;

		fStartTime = Time.realtimeSinceStartup;
		fAnimationDuration = _fAnimationDuration;

		// iCurrentCamera changes only when a transition completes, so a call made mid-transition
		// starts from the previous node.
		iFromCamera = iCurrentCamera;
		iToCamera = iDestinationCameraIndex;

		// Every transition also switches the character's idle animation and plays the transition
		// sound.
		menuCharacter.ToggleIdle();
		AudioPlayer.GetInstance().PlaySingle(cameraTransitionSound, 1f);
	}
}
