/*
 * Builds a repeating vertical wave from sine terms and shows it as a row of GUI icons led by a
 * head, which move toward the player while the wave slides along them over time. MaggotPoints
 * holds the sampled wave and answers height and slope queries with wrap-around. MaggotIcons takes
 * one such set in GenerateNewMaggot, moves and fades its objects in UpdateMaggot, and scores the
 * player's tracing through OnClickHeld and OnClickNotHeld. A hold set by OnClickHeld is judged by
 * the next UpdateMaggot, which then ages it. HasMaggotEnded and DestroyObjects close one run
 * before the next GenerateNewMaggot.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds 2*iElements points fStep apart in x; the second half lets time-shifted lookups run past
/// the shown length before wrapping back to the first point.
/// </summary>
public class MaggotPoints {
	
	public Vector2[] controlPoints;
	int iElements;
	float fStep;
	
	public int GetElementNum()
	{
		return iElements;
	}
	
	public float GetStepVal()
	{
		return fStep;
	}
	
	/// <summary>
	/// Example: toughness 0.6 and length 5 take the third branch, giving fStep 0.25, iElements 20
	/// and 40 points with x from 0 to 9.75; y depends only on the point index.
	/// </summary>
	public void Init(float fToughness, float fLength)
	{		
		// Higher toughness gives a smaller step and more overlapping sine terms; toughness above 1
		// gets the hardest wave.
		if (fToughness < 0.25f)
		{
			fStep = 0.3f;
			// The cast truncates, so a length under fStep gives zero elements and an empty array.
			iElements = (int)(fLength / fStep);
			controlPoints = new Vector2[iElements * 2];
			
			for (int i = 0; i < iElements*2; i++)
			{
				controlPoints[i].x = (i*fStep);
				controlPoints[i].y = 0.5f + Mathf.Sin(i*Mathf.PI*0.04f) * 1.5f - 0.5f;
			}	
		}
		else if (fToughness < 0.5f)
		{
			fStep = 0.3f;
			iElements = (int)(fLength / fStep);
			controlPoints = new Vector2[iElements * 2];
			
			for (int i = 0; i < iElements*2; i++)
			{
				controlPoints[i].x = i*fStep;
				controlPoints[i].y = 0.5f + Mathf.Sin(i*Mathf.PI*0.06f) * (1.25f + Mathf.Sin(i*Mathf.PI*0.1f) * 0.25f) - 0.5f;
			}	
		}
		else if (fToughness < 0.75f)
		{
			fStep = 0.25f;
			iElements = (int)(fLength / fStep);
			controlPoints = new Vector2[iElements * 2];
			
			for (int i = 0; i < iElements*2; i++)
			{
				controlPoints[i].x = (i*fStep);
				controlPoints[i].y = 0.5f + (Mathf.Sin(i*Mathf.PI*0.12f) * 0.75f - 0.5f - 1.25f*Mathf.Sin(i*Mathf.PI*0.08f)) * 0.75f;
			}	
		}
		else
		{
			fStep = 0.2f;
			iElements = (int)(fLength / fStep);
			controlPoints = new Vector2[iElements * 2];
			
			for (int i = 0; i < iElements*2; i++)
			{
				controlPoints[i].x = (i*fStep);
				controlPoints[i].y = 0.5f + (Mathf.Sin(i*Mathf.PI*0.1f) * (1.0f+Mathf.Sin(i*Mathf.PI*0.06f)*0.25f) - 0.5f - 0.75f*Mathf.Sin(i*Mathf.PI*0.06f)) * 0.75f;
			}	
		}
	}
	
	/// <summary>
	/// Interpolates linearly between neighbouring points, with indices wrapping modulo 2*iElements
	/// so the wave repeats. Example with fStep 0.25 and 40 points: offset 10.1 gives iFirst 40, i
	/// 0, j 1 and weight 0.4 toward point 1; at index 39 the next point is point 0.
	/// </summary>
	public float GetHeightValueAtOffset(float fOffset)
	{
		int iFirst = (int)(Mathf.Abs(fOffset) / fStep);
		int iSecond = iFirst+1;
		
		int i = iFirst % (iElements*2);
		int j = iSecond % (iElements*2);
		
		return controlPoints[i].y + (controlPoints[j].y - controlPoints[i].y) * (( (fOffset) - iFirst * fStep) / fStep);
	}
	
	/// <summary>
	/// Blends the backward difference into point i with the forward difference out of it by the
	/// position inside the step, so the slope turns smoothly across points; before the first point
	/// the backward term is zero. The x part is fStep except across the wrap, where it is negative.
	/// </summary>
	public Vector2 GetSlopeValueAtOffset(float fOffset)
	{
		int iFirst = (int)(Mathf.Abs(fOffset) / fStep);
		int iSecond = iFirst+1;
		int iPrev = iFirst-1;
		int i, j, k;
		
		i = iFirst % (iElements*2);
		j = iSecond % (iElements*2);
		
		Vector2 slope1 = controlPoints[j] - controlPoints[i];
		Vector2 slope2;
		
		if (iPrev >= 0)
		{
			k = iPrev % (iElements*2);			
			slope2 = controlPoints[i] - controlPoints[k];
		}
		else
			slope2 = new Vector2(0.0f,0.0f);
				
		float fRatio = (Mathf.Abs(fOffset) - iFirst * fStep) / fStep;
		
		return slope1 * fRatio + slope2 * (1.0f - fRatio);		
	}
}



[System.Serializable]
public class MaggotIcons {
	/// <summary>
	/// Objects beyond z 17.5 are hidden; between 12.5 and 17.5 alpha rises as z falls, e.g. z 15
	/// gives 0.5.
	/// </summary>
	private const float kGUIMaggotIconFadeStart = 17.5f;
	private const float kGUIMaggotIconFadeDistance = 5.0f;
	/// <summary>
	/// Rest z of the arrow, where it stops once its start distance is covered.
	/// </summary>
	private const float kMaggotArrowLocalOffset = 3.7f;
	
	public GameObject templateMaggotIcon;
	public GameObject templateMaggotHead;
	public GameObject templateBrokenNote;
	public GameObject templateMaggotArrow;
	public GameObject templateMaggotLine;
	public GameObject templateMaggotLineRed;
	
	
	public AudioClip dragonStart;
	
	public AudioClip dragonLoop;
	/// <summary>
	/// Started when the head crosses z 8 in UpdateMaggot; stopped and destroyed in HasMaggotEnded.
	/// </summary>
	private AudioSource dragonLoopSource;
	
	public GameObject matBackgroundGUI;
	public Material matMaggotArrowYellow;
	public Material matMaggotArrowGreen;
	
	
	private MaggotPoints maggotPoints;
	
	private List<GameObject> hitIconPool;
	
	private float creationTime;
	/// <summary>
	/// Distance left to the wave start: fOffset plus the empty lead, lowered by each offsetDelta;
	/// negative values measure how far into the wave the player is.
	/// </summary>
	private float distanceVal;
	private float initialOffset;
	private float initialEmptySpaceLength;
	private float totalMaggotLength;
	
	private bool rightSidedMaggot;
	
	private GameObject dragonHead;
	private GameObject rightMaggotArrow;
	private GameObject tutorialArrow;
	
	private GameObject maggotLine;
	private GameObject maggotLineRed;
	
	/// <summary>
	/// Seconds since the last hold OnClickHeld registered; zero means held since the last update,
	/// and 1 or more hides the trace lines.
	/// </summary>
	private float fMaggotPressTime;
	private float fMaggotLineHeight;
	/// <summary>
	/// Signed tracing error from OnClickHeld, zero inside a 0.3 dead zone and within -1 to 1;
	/// release leaves it unchanged.
	/// </summary>
	private float fMaggotLineDiff;
	private float fLastMaggotHitTime;
	private bool bMaggotLineRequired;
	
	/// <summary>
	/// Starts true so DestroyObjects does nothing before the first maggot.
	/// </summary>
	private bool bMaggotDestroyed = true;
	
	private Enemy[] enemies;
	private float[] enemyOffsets;
	/// <summary>
	/// Cursor into enemyOffsets; enemies are judged in array order, so the offsets must ascend.
	/// </summary>
	private int nextEnemyHit;
	
	private InGameTutorialArrowCounter tutorialArrowCounter;
	
	/// <summary>
	/// The flag makes repeated calls do nothing until the next GenerateNewMaggot.
	/// </summary>
	public void DestroyObjects() {
		if(bMaggotDestroyed) return;
		
		Object.Destroy(maggotLine);
		Object.Destroy(maggotLineRed);
		Object.Destroy(rightMaggotArrow);
		Object.Destroy(tutorialArrow);
		Object.Destroy(dragonHead);
		
		for(int i=0; i<hitIconPool.Count; ++i)
		{
			Object.Destroy(hitIconPool[i]);
		}
		
		bMaggotDestroyed = true;
	}
	
	/// <summary>
	/// Both trace lines share one position and scale and differ only in alpha; the arrow starts
	/// kMaggotArrowLocalOffset beyond the given distance, so it reaches its rest z when that
	/// distance is covered.
	/// </summary>
	private void InitLocalObjects(float fOffset)
	{
		maggotLine = (GameObject)(Object.Instantiate(templateMaggotLine));
		maggotLineRed = (GameObject)(Object.Instantiate(templateMaggotLineRed));
		
		maggotLine.transform.position = maggotLineRed.transform.position = Icons.GetGUIPosition(rightSidedMaggot, 0, Icons.kGUILinesZ);
		maggotLine.transform.localScale = maggotLineRed.transform.localScale = new Vector3(12.0f,1.45f,4.0f);
		
		rightMaggotArrow = (GameObject)(Object.Instantiate(templateMaggotArrow));
		rightMaggotArrow.transform.position = Icons.GetGUIPosition(rightSidedMaggot, 0, kMaggotArrowLocalOffset+fOffset);
		rightMaggotArrow.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
		rightMaggotArrow.renderer.material.renderQueue = 3008;
	}
	
	/// <summary>
	/// Only logs when the last maggot is still live and leaves its objects in place, so
	/// DestroyObjects must run first. The head sits at the first point's x and icon i at point i+1,
	/// all pushed out by the start distance, so the head leads the row.
	/// </summary>
	public void GenerateNewMaggot(MaggotPoints points, float fOffset, float fEmptyOffsetBeforeDragon, bool bRight, Enemy[] enemies, float[] enemyOffsets, InGameTutorialArrowCounter tutorialArrowCounter)
	{
		if(!bMaggotDestroyed) Debug.LogError("Generating new maggot object without releasing the last one!");
		
		creationTime = Time.timeSinceLevelLoad;
		this.enemies = enemies;
		this.enemyOffsets = enemyOffsets;
		nextEnemyHit = 0;
		
		maggotPoints = points;
		
		rightSidedMaggot = bRight;
		
		distanceVal = fOffset + fEmptyOffsetBeforeDragon;
		initialOffset = fOffset;
		initialEmptySpaceLength = fEmptyOffsetBeforeDragon;
		
		// 1 keeps the trace lines hidden and no hold registered until the first OnClickHeld.
		fMaggotPressTime = 1.0f;
		
		this.tutorialArrowCounter = tutorialArrowCounter;
		
		InitLocalObjects(distanceVal);

		dragonHead = (GameObject)(Object.Instantiate(templateMaggotHead));
		dragonHead.transform.position = Icons.GetGUIPosition(bRight, 0, distanceVal+points.controlPoints[0].x+Icons.kGUIButtonZ);
		dragonHead.transform.localScale = new Vector3(4.0f, 4.0f, 4.0f);
		dragonHead.renderer.material.renderQueue = 3007;
		
		hitIconPool = new List<GameObject>();		
		// One icon per point after the first; the second half of controlPoints is reached only by
		// time-shifted lookups.
		for(int i=0; i<points.GetElementNum()-1; ++i)
		{
			GameObject newMaggotIcon = (GameObject)(Object.Instantiate(templateMaggotIcon));
			newMaggotIcon.transform.position = Icons.GetGUIPosition(bRight, 0, distanceVal + points.controlPoints[i+1].x+Icons.kGUIButtonZ);
			newMaggotIcon.transform.localScale = new Vector3(2, 2, 2);
			newMaggotIcon.renderer.material.renderQueue = 3007;
			hitIconPool.Add(newMaggotIcon);
		}
		
		// Head-to-last-icon length, (iElements-1)*fStep, e.g. 4.75 for 20 points at 0.25.
		totalMaggotLength = points.controlPoints[points.GetElementNum()-1].x;
		bMaggotDestroyed = false;
		
	}
	
	/// <summary>
	/// Every object's z drops by this frame's travel; heights are read at fTimeDiff plus a fixed
	/// index per object (head iElements-1, icon i iElements-2-i), so the wave slides along the row
	/// over time.
	/// </summary>
	public void UpdateMaggot(float offsetDelta, float currentGlobalOffset)
	{
		if(bMaggotDestroyed) return;
		
		Vector3 temp;
		Vector2 tempVec2;
		float fTimeDiff = Time.timeSinceLevelLoad - creationTime;
		int iElements = maggotPoints.GetElementNum();
		float fStep = maggotPoints.GetStepVal();
		
		
		distanceVal -= offsetDelta;
		
		// Each enemy whose offset has been passed counts as hit only when the wave is held this
		// frame and the tracing error at that moment is under 0.5.
		while(nextEnemyHit < enemyOffsets.Length && currentGlobalOffset > enemyOffsets[nextEnemyHit])
		{
			// A hold within 0.4 of the arrow always gives an error under 0.5 and any wider hold
			// gives 0.5 or more, so a hit means the cursor was near the arrow.
			if(fMaggotPressTime == 0 && Mathf.Abs(GetSuccessFactor()) < 0.5f) enemies[nextEnemyHit].SetIsHit();
			nextEnemyHit++;
		}
		
		if(rightMaggotArrow)
		{
			temp = rightMaggotArrow.transform.position;
			// The arrow moves in with the row until it passes its rest z, then is clamped there;
			// adding the now negative distanceVal steps back one element per fStep travelled, so
			// it reads the height of the icon the row has carried to it.
			if(temp.z > kMaggotArrowLocalOffset)
			{
				temp.y = maggotPoints.GetHeightValueAtOffset(fTimeDiff+(iElements-2)*fStep);
				temp.z -= offsetDelta;
			}
			else
			{
				temp.y = maggotPoints.GetHeightValueAtOffset(fTimeDiff+(iElements-2)*fStep+distanceVal);
				temp.z = kMaggotArrowLocalOffset;
			}
			
			// Green only if OnClickHeld registered a hold since the previous update and the error
			// is under 0.5.
			rightMaggotArrow.renderer.material = fMaggotPressTime == 0 && Mathf.Abs(fMaggotLineDiff) < 0.5f ? matMaggotArrowGreen : matMaggotArrowYellow;
			if(temp.z > kGUIMaggotIconFadeStart) rightMaggotArrow.renderer.enabled = false;
			else if(temp.z > kGUIMaggotIconFadeStart-kGUIMaggotIconFadeDistance && temp.z < kGUIMaggotIconFadeStart)
			{
				rightMaggotArrow.renderer.enabled = true;
				rightMaggotArrow.renderer.material.color = new Color(1,1,1,(kGUIMaggotIconFadeStart-temp.z)/kGUIMaggotIconFadeDistance);
			}
			else
			{
				rightMaggotArrow.renderer.enabled = true;
				rightMaggotArrow.renderer.material.color = new Color(1,1,1,1);
			}
			
			rightMaggotArrow.transform.position = temp;
			// The arrow tilts with the tracing error.
			rightMaggotArrow.transform.localEulerAngles = new Vector3(0.0f, 270.0f, bMaggotLineRequired ? (fMaggotLineDiff * Mathf.Rad2Deg) * -0.5f + 180.0f : 180.0f); 
			rightMaggotArrow.renderer.material.renderQueue = 3008;
		}
		
		// Aged after the hit and colour checks above, so one hold counts in one update only.
		fMaggotPressTime += Time.deltaTime;
		if(fMaggotPressTime < 1)
		{
			// Lines fade out over one second after the last hold and the error splits alpha
			// between them, e.g. press time 0.25 and error 0.4 give 0.45 plain and 0.3 red.
			maggotLine.renderer.material.color = new Color(1,1,1,(1-fMaggotPressTime)*(1-Mathf.Abs(fMaggotLineDiff)));
			maggotLineRed.renderer.material.color = new Color(1,1,1,(1-fMaggotPressTime)*Mathf.Abs(fMaggotLineDiff));
		}
		else
		{
			maggotLine.renderer.material.color = new Color(1,1,1,0);
			maggotLineRed.renderer.material.color = new Color(1,1,1,0);
		}
		
		temp = maggotLine.transform.position;
		temp.y = fMaggotLineHeight;
		maggotLine.transform.position = temp;
		maggotLineRed.transform.position = temp;
		
		tempVec2 = maggotPoints.GetSlopeValueAtOffset(fTimeDiff+(iElements-1)*fStep);
		// Head rotation follows the wave's slope at the head's sample point.
		dragonHead.transform.localEulerAngles = new Vector3(0.0f, 270.0f, Mathf.Atan2(-tempVec2.x, -tempVec2.y) * Mathf.Rad2Deg);
		temp = dragonHead.transform.position;
		
		// True only in the frame the head crosses z 8 moving in: plays the start sound, spawns the
		// follow arrow tied to the right arrow, and starts the loop silent until OnClickHeld sets
		// its volume.
		if(temp.z > 8.0f && temp.z - offsetDelta < 8.0f)
		{
			AudioPlayer.GetInstance().PlaySingle(dragonStart, 1.0f);
			tutorialArrow = tutorialArrowCounter.SpawnArrow(rightSidedMaggot, rightMaggotArrow.transform, InGameTutorialArrow.Type.Follow);
			dragonLoopSource = AudioPlayer.GetInstance().PlayLoop(dragonLoop, 0.0f);
		}
		
		temp.z -= offsetDelta;
		temp.y = maggotPoints.GetHeightValueAtOffset(fTimeDiff+(iElements-1)*fStep);
		dragonHead.transform.position = temp;
		
		if(temp.z > kGUIMaggotIconFadeStart) dragonHead.renderer.enabled = false;
		else if(temp.z > kGUIMaggotIconFadeStart-kGUIMaggotIconFadeDistance && temp.z < kGUIMaggotIconFadeStart)
		{
			dragonHead.renderer.enabled = true;
			dragonHead.renderer.material.color = new Color(1,1,1,(kGUIMaggotIconFadeStart-temp.z)/kGUIMaggotIconFadeDistance);
		}
		else
		{
			dragonHead.renderer.enabled = true;
			dragonHead.renderer.material.color = new Color(1,1,1,1);
		}
		
		// Dims the background as the head moves from z 8 to 6, alpha going from near 1 to near
		// 0.5; HasMaggotEnded sets it back to 1.
		if(temp.z < 8.0f && temp.z > 6.0f)
		{
			matBackgroundGUI.renderer.material.color = new Color(1.0f,1.0f,1.0f,(temp.z-6.0f)*0.25f+0.5f);
		}
		
		// Move towards the player
		for(int i=0; i<iElements-1; ++i)
		{
			GameObject newMaggotIcon = hitIconPool[i];
			
			// Icon i reads one point behind icon i-1, so the chain keeps its shape while the wave
			// slides.
			tempVec2 = maggotPoints.GetSlopeValueAtOffset(fTimeDiff+(iElements-2-i)*fStep);
			newMaggotIcon.transform.localEulerAngles = new Vector3(0.0f, 270.0f, Mathf.Atan2(-tempVec2.x, -tempVec2.y) * Mathf.Rad2Deg);
			
			temp = newMaggotIcon.transform.position;
			temp.z -= offsetDelta;
			temp.y = maggotPoints.GetHeightValueAtOffset(fTimeDiff+(iElements-2-i)*fStep);
			
			if(temp.z > kGUIMaggotIconFadeStart) newMaggotIcon.renderer.enabled = false;
			else if(temp.z > kGUIMaggotIconFadeStart-kGUIMaggotIconFadeDistance && temp.z < kGUIMaggotIconFadeStart)
			{
				newMaggotIcon.renderer.enabled = true;
				newMaggotIcon.renderer.material.color = new Color(1,1,1,(kGUIMaggotIconFadeStart-temp.z)/kGUIMaggotIconFadeDistance);
			}
			else
			{
				newMaggotIcon.renderer.enabled = true;
				newMaggotIcon.renderer.material.color = new Color(1,1,1,1);
			}
			
			newMaggotIcon.transform.position = temp;
		}
	}
	
	/// <summary>
	/// True once the player is 18 units past the wave start.
	/// </summary>
	public bool MustNewIconsBeGenerated()
	{
		return (distanceVal < -18.0f);
	}
	
	/// <summary>
	/// Destroys the arrow once travel passes the wave length, nulling it so this happens once, and
	/// reports the end once travel also passes the empty lead; by then the loop source must have
	/// been started by the head crossing z 8.
	/// </summary>
	public bool HasMaggotEnded()
	{
		if(distanceVal < -totalMaggotLength && rightMaggotArrow)
		{
			Object.Destroy(rightMaggotArrow);
			rightMaggotArrow = null;
		}
		
		if(distanceVal < -(totalMaggotLength+initialEmptySpaceLength))
		{
			matBackgroundGUI.renderer.material.color = new Color(1.0f,1.0f,1.0f,1.0f);
			dragonLoopSource.Stop();
			UnityEngine.Object.Destroy(dragonLoopSource);
			dragonLoopSource = null;
			return true;
		}
			
		return false;
	}
	
	/// <summary>
	/// Fraction of the wave passed: 0 before the start, then -distanceVal/totalMaggotLength, e.g.
	/// -2.375 over 4.75 gives 0.5; it is not capped at 1.
	/// </summary>
	public float GetProgress()
	{
		if(distanceVal > 0) return 0.0f;
		else return distanceVal/(-totalMaggotLength);
	}
	
	/// <summary>
	/// True inside a window running from the empty lead before the wave start to the empty length
	/// after its end.
	/// </summary>
	public bool IsOnMaggotZone(float fOffset)
	{
		return (fOffset >= (distanceVal - initialEmptySpaceLength) && fOffset <= (distanceVal + totalMaggotLength + initialEmptySpaceLength));
	}
	
	/// <summary>
	/// Acts only on the maggot's side of the screen and once the arrow is near rest (z under 3.8);
	/// mouse y maps from pixels to -1.5..1.5. Within 0.4 of the arrow the error is (|d|-0.3)*5 with
	/// d's sign, e.g. d 0.36 gives 0.3; the line sits on the cursor outside the dead zone and
	/// midway inside it.
	/// </summary>
	public void OnClickHeld(float fCurrentOffset, Vector2 mousePos) {
		if(rightMaggotArrow == null) return;
		
		float diffVal = 0.3f;
		
		mousePos.x /= Screen.width;
		mousePos.y /= Screen.height;
		mousePos.y = mousePos.y * 3.0f - 1.5f;
		
		if(rightSidedMaggot == true && mousePos.x > 0.7f ||
				 rightSidedMaggot == false && mousePos.x < 0.3f)
		{
			if(rightMaggotArrow.transform.position.z < 3.8f)
			{
				if(rightMaggotArrow.transform.position.y + 0.4f > mousePos.y &&	
				   rightMaggotArrow.transform.position.y - 0.4f < mousePos.y)
				{	 
					rightMaggotArrow.renderer.material = matMaggotArrowGreen;
					
					float lineDiff = rightMaggotArrow.transform.position.y - mousePos.y;
					fMaggotLineDiff = Mathf.Abs(lineDiff) > diffVal ? (Mathf.Abs(lineDiff)-diffVal) * 5.0f * Mathf.Sign(lineDiff) : 0.0f;
					
					if(Mathf.Abs(lineDiff) > diffVal)	
					{
						fMaggotLineHeight = mousePos.y;	
					}
					else
					{
						fMaggotLineHeight = rightMaggotArrow.transform.position.y - (rightMaggotArrow.transform.position.y - mousePos.y) * 0.5f;
					}
					
					fMaggotPressTime = 0.0f;
					
					bMaggotLineRequired = true;
					
					// Broken notes spawn at most every 0.1 seconds of near hold and are kept in no
					// field.
					if(Time.time - fLastMaggotHitTime > 0.1f)
					{
						GameObject brokenNote = (GameObject)(Object.Instantiate(templateBrokenNote));
						brokenNote.transform.position = rightMaggotArrow.transform.position + new Vector3(0,0,0.5f);
						brokenNote.transform.localEulerAngles = rightMaggotArrow.transform.localEulerAngles;
						fLastMaggotHitTime = Time.time;
					}
					
					dragonLoopSource.volume = 1.0f-Mathf.Abs(fMaggotLineDiff);
				}
				else
				{
					// Farther away the same formula is clamped to -1..1, e.g. d 0.6 gives 1.5 then
					// 1, and loop volume drops toward 0.3.
					fMaggotLineDiff = rightMaggotArrow.transform.position.y - mousePos.y;
					fMaggotLineDiff = Mathf.Abs(fMaggotLineDiff) > diffVal ? (Mathf.Abs(fMaggotLineDiff)-diffVal) * 5.0f * Mathf.Sign(fMaggotLineDiff) : 0.0f;
					if(fMaggotLineDiff > 1) fMaggotLineDiff = 1; 
					if(fMaggotLineDiff < -1) fMaggotLineDiff = -1;
					
					fMaggotLineHeight = mousePos.y;
					
					fMaggotPressTime = 0.0f;
					
					bMaggotLineRequired = true;
					dragonLoopSource.volume = Mathf.Lerp(1.0f, 0.30f, Mathf.Abs(fMaggotLineDiff));
				}
			}
		}
	}
	
	/// <summary>
	/// Stops the arrow tilt on the next update; the last error and press time stay.
	/// </summary>
	public void OnClickNotHeld()
	{
		bMaggotLineRequired = false;
	}
	
	/// <summary>
	/// Signed error from the latest hold; UpdateMaggot counts an enemy hit when its magnitude is
	/// under 0.5.
	/// </summary>
	public float GetSuccessFactor()
	{
		return fMaggotLineDiff;
	}
}
