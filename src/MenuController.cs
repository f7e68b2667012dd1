/*
 * Runs a Unity menu scene as a state machine over MenuStages. Update reads taps and the Escape
 * key, and OnMenuClick starts an exit clip and a camera move. Once both the component's animation
 * and the loading animation have stopped, each exit stage moves on to the next screen's intro
 * clip. In the level chooser the chapters form a horizontal strip: Update starts a drag,
 * ManageChapterScrolling follows it and detects taps on unlocked chapters, and FixedUpdate adds
 * inertia and springs the strip back into range. A chapter tap plays the loading animation; after
 * it ends, difficulty and level go into GameSettings and the scene "Level N" loads.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
	
	public  Material backgroundLogoMaterial;
	public GameObject backButton;
	public GameObject helpButton;
	public GameObject storyButton;
	public GameObject infiniteButton;
	
	public GameObject easyButton;
	public GameObject mediumButton;
	public GameObject expertButton;
	public GameObject hardButton;
	
	public GameObject loadingQuad;
	public GameObject leftMarkedQuad, rightMarkedQuad, handQuad;

	public GameObject multiplierx2, multiplierx3, multiplierx4;
	public GameObject punchGlove;
	public GameObject[] fullPowerBars;
	
	public  GameObject loadingAnimation;
	
	public GameObject levelLeftFade;
	public GameObject levelRightFade;
	
	public GameObject soundOn;
	public GameObject soundOff;
	public Vector3 soundOnAspectAdjustmentPosition;
	
	public  GameObject[] chapterObjects;
	public  GameObject[] hardnessObjects;
	
	public  Material unlockedLevels;
	public  Material lockedLevels;
	
	public  Material emptyBowl, fullBowl, skullBowl;

	public MenuCameraAnimator  menuCamAnimator;
	/// <summary>
	/// Index into menuCamAnimator's positions that the camera is at or heading to;
	/// OnMenuClick(stage) reads it to choose a different one.
	/// </summary>
	private int menuCamCurrentPosition = 1;
	
	public AudioClip clickSound;
	public AudioClip startLevelSound;
	
	/// <summary>
	/// When set, Start stores it in PlayerPrefs, OnGUI draws liteTexture, Update tests taps on that
	/// banner, and the easy, expert and hard difficulty taps are ignored.
	/// </summary>
	public bool     liteVersion;
	public Texture2D liteTexture;
	
	// -------------------------------------------
	
	enum MenuStages 
	{
		/// <summary>
		/// Screens and the transitions between them. Stages named Exit or Exit_To hold while their
		/// exit clip plays, and Update then moves them to the matching Init stage. The Infinite
		/// variants mirror the story path but end in LoadInfiniteLevel.
		/// </summary>
		MainMenu = 0,
		MainMenu_Exit,
		MainMenu_Exit_To_Infinite,

		Difficulty_Init,
		Difficulty_Init_Infinite,
		Difficulty_Exit,
		Difficulty_Exit_To_Mainmenu,
		
		LevelChooser_Init, 
		LevelChooser_Init_Infinite, 
		LevelChooser_Popup, 
		LevelChooser_Exit_To_Difficulty, 
		LevelChooser_Exit_To_Loading,
		LevelChooser_Popup_Infinite,
		LevelChooser_Exit_To_Menu,

		Difficulty_Exit_Infinite,
		LevelChooser_Exit_To_Difficulty_Infinite,
		LevelChooser_Exit_To_Loading_Infinite,
		
		MainMenu_FromLoading,

		
		MainMenu_Exit_To_About,
		About_Init_First_Stage,
		About_Init_Second_Stage,
		About_Init_Third_Stage,
		About_Init_Fourth_Stage,
		About_Init_Fifth_Stage,
		About_Init_Sixth_Stage,
	};
	
	private MenuStages stage;
	private int iDifficultySelected = 0;
	/// <summary>
	/// 1-based level number set by a chapter tap: chapterObjects[i] is level i + 1.
	/// </summary>
	private int iLevelToLoad = 0;
	// - chapter effect
	
	Vector3[] vecInitialChapterPositions;
	/// <summary>
	/// Set once the chapters' resting positions are captured; only Start clears it, so later visits
	/// to the chooser reuse the first capture.
	/// </summary>
	bool bIntialChapterPositionsAquired = false;
	/// <summary>
	/// Cleared on leaving the level chooser so the next popup resets scroll position and velocity
	/// to 0.
	/// </summary>
	bool bChapterStageInitialized = false;
	/// <summary>
	/// Strip offset in drag units, kept near [-1800, 0]; each unit moves every chapter by -0.004 in
	/// local x, so -1800 shifts them by 7.2.
	/// </summary>
	float fChapterScrollPosition = 0.0f;
	bool bChapterScrolling = false;
	Vector2 vecScrollingStartPosition = new Vector2(0, 0);
	Vector2 vecScrollingLastPosition;
	/// <summary>
	/// Scroll position at the moment the current drag began.
	/// </summary>
	float fInitialShapterScrollPosition;
	/// <summary>
	/// Scroll velocity: grows by each frame's pixel movement while dragging and loses 10% each
	/// FixedUpdate.
	/// </summary>
	float fChapterScrollAcceleration = 0.0f;
	
	/// <summary>
	/// Time.time when the current press began, used to tell a tap from a drag.
	/// </summary>
	float fChapterScrollTapTime = 0.0f;
	/// <summary>
	/// True on the press frame and the frame after it, so a release seen on that next frame counts
	/// as a tap whatever its timing.
	/// </summary>
	bool bLastFramePressed = false;
	
	// - About
	bool bInitialPunchGlovePositionAquired = false;
	Vector3 vecInitialPunchGlovePosition;
	/// <summary>
	/// Start of the current 4 second glove cycle.
	/// </summary>
	float fLastPunchGloveAnimationTime = 0.0f;
	/// <summary>
	/// With fTimeWhen2xAnimationStoped, times the one-second fade of the 2x multiplier on the third
	/// about stage.
	/// </summary>
	bool bNeedToFade2xOut = false;
	float fTimeWhen2xAnimationStoped = 0.0f;
	
	
	// -------------------------------------------
	// - LOADING THINGS ------------------- /
	void Start()
	{
		// GetInt returns 0 for a missing key, so a first run starts with one unlocked level.
		if(PlayerPrefs.GetInt("LevelsUnlocked") == 0)
		{
			PlayerPrefs.SetInt("LevelsUnlocked", 1);
		}
		// Higher render queues draw later: buttons (3010) sit under the loading quad and bowls
		// (3011), which sit under the level fades (3012). The background logo at 1999 draws before
		// the default opaque queue.
		for(int i = 0; i < fullPowerBars.GetLength(0); ++i)
		{
			fullPowerBars[i].renderer.material.renderQueue = 3010;
		}
		
			// - First layer
		backButton.renderer.material.renderQueue = 3010;
		helpButton.renderer.material.renderQueue = 3010;
		storyButton.renderer.material.renderQueue = 3010;
		infiniteButton.renderer.material.renderQueue = 3010;
		
		easyButton.renderer.material.renderQueue = 3010;
		mediumButton.renderer.material.renderQueue = 3010;
		expertButton.renderer.material.renderQueue = 3010;
		hardButton.renderer.material.renderQueue = 3010;
		leftMarkedQuad.renderer.material.renderQueue = 3010;
		rightMarkedQuad.renderer.material.renderQueue = 3010;
		handQuad.renderer.material.renderQueue = 3010;
		multiplierx2.renderer.material.renderQueue = 3010;
		multiplierx3.renderer.material.renderQueue = 3010;
		multiplierx4.renderer.material.renderQueue = 3010;
		punchGlove.renderer.material.renderQueue = 3010;
		
		loadingQuad.renderer.material.renderQueue = 3011;
		
		emptyBowl.renderQueue = 3011;
		fullBowl.renderQueue = 3011;
		skullBowl.renderQueue = 3011;
		
		levelLeftFade.renderer.material.renderQueue = 3012;
		levelRightFade.renderer.material.renderQueue = 3012;
		
		backgroundLogoMaterial.renderQueue = 1999;
	
		// Speed -1 from the clip's last frame plays the loading animation backwards to its start.
		if(GameSettings.GetInstance().bDisolveLoadingInMenu)
		{
			animation.Play("mainmenu_init");
		    stage = MenuStages.MainMenu;
		    
		    AnimationState state = loadingAnimation.animation["Take 001"];
		    state.speed = -1;
		    state.time = loadingAnimation.animation.clip.length;
		    loadingAnimation.animation.Play("Take 001");
		}
		else
		{
	    	stage = MenuStages.MainMenu;
		}
		
		GameSettings.GetInstance().ShowMenuLoadingScreenDisolve(true);
		
		UpdateMusicSettingRender();
		UnlockLevels(PlayerPrefs.GetInt("LevelsUnlocked"));
		
		fChapterScrollPosition = 0;
		bChapterScrolling = false;
       	vecScrollingStartPosition = new Vector2(0, 0);
       	bIntialChapterPositionsAquired = false;
		// Sized to the chapter count here because FixedUpdate and Update fill it before any
		// scrolling code reads it.
		vecInitialChapterPositions = new Vector3[chapterObjects.GetLength(0)];
		fChapterScrollAcceleration = 0;
		bChapterStageInitialized = false;
		fChapterScrollTapTime = 0;
		bLastFramePressed = false;
		
		fLastPunchGloveAnimationTime = 0;
		bInitialPunchGlovePositionAquired = false;
		
		bNeedToFade2xOut = false;
		
		iDifficultySelected = 0;
		
		PlayerPrefs.SetInt("LiteVersion", liteVersion ? 1 : 0);
		
		// Reset here so the story path, which never sets it, loads with challengeMode off;
		// LoadInfiniteLevel turns it on.
		GameSettings.GetInstance().challengeMode = false;
	}
	
	
	/// <summary>
	/// Used on the infinite path once the loading animation ends; e.g. iLevelToLoad 3 loads the
	/// scene named Level 3 with challengeMode on.
	/// </summary>
	private void LoadInfiniteLevel()
	{
		GameSettings.GetInstance().difficultyLevel = iDifficultySelected;
		GameSettings.GetInstance().challengeMode = true;
		GameSettings.GetInstance().levelIndex= iLevelToLoad;
		
		Application.LoadLevel("Level " + iLevelToLoad);		
	}
	
	/// <summary>
	/// While a level loads and the menu clip still plays, holds the chosen chapter at scale 30 and
	/// reapplies each chapter's scrolled position. LateUpdate runs after Update and animation
	/// evaluation, so these values are the ones rendered.
	/// </summary>
	private void LateUpdate()
	{
		if(stage == MenuStages.LevelChooser_Exit_To_Loading_Infinite || stage == MenuStages.LevelChooser_Exit_To_Loading)
		{
			if(animation.isPlaying)
			{
				for(int i = 0; i < chapterObjects.GetLength(0); ++i)
				{
					// iLevelToLoad is 1-based, so index iLevelToLoad - 1 is the chosen chapter.
					if((iLevelToLoad - 1) == i)
					{
						chapterObjects[i].transform.localScale = new Vector3(30, 30, 30);
					}
					
					chapterObjects[i].transform.localPosition = vecInitialChapterPositions[i] + new Vector3(fChapterScrollPosition * -0.004f, 0.0f, 0.0f);
				}
			}
		}
	}
	
	/// <summary>
	/// Called by Update on each frame of a drag. While the button is held it maps horizontal travel
	/// to scroll position; on release it ends the drag and, for a tap, hit-tests the chapters.
	/// </summary>
	private void ManageChapterScrolling()
	{
		
	   if (!Input.GetMouseButton(0))
       {
       	  bChapterScrolling = false;
       	  
       	  // A tap needs either a press under 0.3 s old or a release on the frame after the press,
       	  // and in both cases horizontal travel of at most 10 pixels.
       	  if(Time.time - fChapterScrollTapTime < 0.3f || bLastFramePressed)
	       	if (Mathf.Abs(Input.mousePosition.x - vecScrollingStartPosition.x) <= 10.0f)
	       	{
	       		  // Chapter hit boxes are 280x240 in the space of
	       		  // ScreenUtils.MousePosition480x320, 345 apart and shifted by 1.7 per scroll
	       		  // unit: with scroll -200, chapter 1 starts at 70 - 340 + 345 = 75.
	       		  Rect r = new Rect(70, 40, 280, 240);
				  for(int i = 0; i < chapterObjects.GetLength(0); ++i)
				  {
				  	Rect rDelta = new Rect(r.xMin + fChapterScrollPosition * 1.7f + i * 345, r.yMin, r.width, r.height);		 	
			        if (rDelta.Contains(ScreenUtils.MousePosition480x320()))
			        { 
			        	if(stage == MenuStages.LevelChooser_Popup_Infinite)
			        	{
				        	// Locked chapters ignore the tap: LevelsUnlocked 2 accepts only i = 0
				        	// and 1.
				        	if(PlayerPrefs.GetInt("LevelsUnlocked") >= (i + 1))
				        	{
				        		AudioPlayer.GetInstance().MuteSecondary();
					        	AudioPlayer.GetInstance().PlaySingle(startLevelSound, 1.0f);
	
						       	iLevelToLoad = (i + 1);
						       	
								// Plays the loading animation forwards from its start; Update
								// loads the scene once both it and the menu clip stop.
								AnimationState state = loadingAnimation.animation["Take 001"];
							    state.speed = 1;
							    state.time = 0;
							    loadingAnimation.animation.Play("Take 001");							    	
							    
						       	stage = MenuStages.LevelChooser_Exit_To_Loading_Infinite;
						       	
						       	// Enlarges the chosen chapter at once; LateUpdate then holds it at
						       	// 30 until the scene loads.
						       	chapterObjects[i].transform.localScale = new Vector3(31, 31, 31);
							}
						}
			        	else
			        	{
			        		if(PlayerPrefs.GetInt("LevelsUnlocked") >= (i + 1))
				        	{
				        		AudioPlayer.GetInstance().MuteSecondary();
					        	AudioPlayer.GetInstance().PlaySingle(startLevelSound, 1.0f);
	
						       	iLevelToLoad = (i + 1);
						       	
								AnimationState state = loadingAnimation.animation["Take 001"];
							    state.speed = 1;
							    state.time = 0;
							    loadingAnimation.animation.Play("Take 001");							    	
							    
						       	stage = MenuStages.LevelChooser_Exit_To_Loading;
						       	
						       	chapterObjects[i].transform.localScale = new Vector3(31, 31, 31);
							}						
						}	       	
			        }
			    }
	       	}	
       }
       else
       {
       	// Scroll follows the finger: dragging half the screen width to the right adds 0.5 * 281 =
       	// 140.5 to the position held at press time.
       	fChapterScrollPosition = fInitialShapterScrollPosition + ((Input.mousePosition.x - vecScrollingStartPosition.x) / Screen.width) * 281;

		// Velocity sums the raw pixel movement of each frame, so a fast flick leaves inertia for
		// ManageChapterAcceleration after release.
		fChapterScrollAcceleration += (Input.mousePosition.x - vecScrollingLastPosition.x) * 1.0f;
		
		vecScrollingLastPosition = Input.mousePosition;
		for(int i = 0; i < chapterObjects.GetLength(0); ++i)
		{
	      	chapterObjects[i].transform.localPosition = vecInitialChapterPositions[i] + new Vector3(fChapterScrollPosition * -0.004f, 0.0f, 0.0f);
	    }
       }
	}
	
	/// <summary>
	/// Run from FixedUpdate while the chooser is idle. Velocity decays 10% per step and adds 0.18
	/// of itself to the position. Past either end of [-1800, 0] the position eases 40% of the way
	/// back each step, e.g. 100 becomes 60, then 36.
	/// </summary>
	private void ManageChapterAcceleration()
	{
	    fChapterScrollAcceleration *= 0.9f;
		fChapterScrollPosition += fChapterScrollAcceleration * 0.18f;

		if(fChapterScrollPosition > 0.0f)
		{
			fChapterScrollPosition = Mathf.Lerp(fChapterScrollPosition, 0.0f, 0.4f);
		}
		if(fChapterScrollPosition < -1800.0f)
		{
			fChapterScrollPosition = Mathf.Lerp(fChapterScrollPosition, -1800, 0.4f);
		}
		
		for(int i = 0; i < chapterObjects.GetLength(0); ++i)
		{
	      	chapterObjects[i].transform.localPosition = vecInitialChapterPositions[i] + new Vector3(fChapterScrollPosition * -0.004f, 0.0f, 0.0f);
	    }
	}
	
	void FixedUpdate()
	{
		// Resting positions are captured only after the component's animation stops, and only
		// while no drag is under way.
		if(!bChapterScrolling && (stage == MenuStages.LevelChooser_Popup || stage == MenuStages.LevelChooser_Popup_Infinite))
		{
			if(!animation.isPlaying)
			{
				if(!bChapterStageInitialized)
				{
					 // Update runs the same one-time setup; whichever reaches it first sets the
					 // flags for the other.
					 if(!bIntialChapterPositionsAquired)
					 {
						for(int i = 0; i < chapterObjects.GetLength(0); ++i)
						{
					      	vecInitialChapterPositions[i] = chapterObjects[i].transform.localPosition;
					    }
					    
					    bIntialChapterPositionsAquired = true;
					}
					
					fChapterScrollAcceleration = 0;
					fChapterScrollPosition = 0.0f;
				    
					bChapterStageInitialized = true;
				}
				
				ManageChapterAcceleration();
			}
		}
		else if(bChapterScrolling)
		{
			fChapterScrollAcceleration *= 0.9f;
		}
		
		if(stage == MenuStages.About_Init_First_Stage ||
		   stage == MenuStages.About_Init_Second_Stage ||
		   stage == MenuStages.About_Init_Third_Stage ||
		   stage == MenuStages.About_Init_Fourth_Stage ||
		   stage == MenuStages.About_Init_Fifth_Stage ||
		   stage == MenuStages.About_Init_Sixth_Stage)
		{
			if(!animation.isPlaying)
			{
				// Time into the current 4 second cycle; past 4 s a new cycle starts at 0.
				float sinDelta = Time.time - fLastPunchGloveAnimationTime;
				if(sinDelta > 4.0f)
				{
					fLastPunchGloveAnimationTime = Time.time;
					sinDelta = 0.0f;
				}
				if(!bInitialPunchGlovePositionAquired)
				{
					bInitialPunchGlovePositionAquired = true;
					vecInitialPunchGlovePosition = punchGlove.transform.localPosition;
				}
				// In the first 0.5 s the glove moves right by 0.05 * |sin(2πt)| * (1 - t), with t
				// running from 0 to 1: two shrinking bumps, e.g. t = 0.25 gives 0.05 * 1 * 0.75 =
				// 0.0375. For the rest of the cycle it sits at its captured position.
				const float animationTime = 0.5f;
				if(sinDelta < animationTime)
				{
					
					sinDelta *= 1.0f / animationTime;
					
					punchGlove.transform.localPosition = vecInitialPunchGlovePosition + new Vector3(0.05f * Mathf.Abs(Mathf.Sin(sinDelta * Mathf.PI * 2.0f) * (1.0f - sinDelta)), 0.0f, 0.0f);
				}
				else
				{
					
					punchGlove.transform.localPosition = vecInitialPunchGlovePosition;
				}
			}
		}
	}
	
	void PlayClickSound()
	{
		AudioPlayer.GetInstance().PlaySingle(clickSound, 1);
	}
	
		// - Main actor
	void OnMenuClick(MenuStages newStage, int newCameraPos)
	{
		PlayClickSound();
		
		string currentStateString = null;
		
	    if(newStage == MenuStages.MainMenu_Exit || newStage == MenuStages.MainMenu_Exit_To_Infinite || newStage == MenuStages.MainMenu_Exit_To_About)
	    {
	    	currentStateString = "mainmenu_exit";
	    }
	    else if(newStage == MenuStages.Difficulty_Exit_To_Mainmenu || newStage == MenuStages.Difficulty_Exit || newStage == MenuStages.Difficulty_Exit_Infinite)
	    {
	    	currentStateString = "diff_exit";
	    }
	    else if(newStage == MenuStages.LevelChooser_Exit_To_Difficulty || newStage == MenuStages.LevelChooser_Exit_To_Difficulty_Infinite)
	    {
	    	currentStateString = "lvl_exit";
	    }
	    else if(newStage == MenuStages.MainMenu)
	    {
    		currentStateString = "mainmenu_init";
	    }
	    
	    if(newStage != MenuStages.LevelChooser_Exit_To_Difficulty && newStage != MenuStages.LevelChooser_Exit_To_Difficulty_Infinite)
	    {
	    	animation.Play(currentStateString);
	    }
	    
	    stage = newStage;
	    
	    menuCamCurrentPosition = newCameraPos;
	    
	    menuCamAnimator.AnimateTo(menuCamCurrentPosition, 0.5f);
	}
	
	/// <summary>
	/// Picks a camera position as Rand.RandInt(cameraData.Length - 1) + 1, retrying until it
	/// differs from the current one.
	/// </summary>
	void OnMenuClick(MenuStages newStage)
	{
		int newPos = menuCamCurrentPosition;
		while(newPos == menuCamCurrentPosition)
		{
			newPos = Rand.RandInt(menuCamAnimator.cameraData.Length - 1) + 1;
		}
		
		OnMenuClick(newStage, newPos);
	}
	
	void OnLevelChooserClickBack(bool infiniteMode)
	{
		EnableChapterImages(false);
		
		// Lets the next popup reset scroll position and velocity.
		bChapterStageInitialized = false;
		OnMenuClick(infiniteMode ? MenuStages.LevelChooser_Exit_To_Difficulty_Infinite : MenuStages.LevelChooser_Exit_To_Difficulty);
	}
	
	bool CheckReturnToMenu()
	{
		// Top-right quarter of the screen in raw pixels; Input.mousePosition has its origin at the
		// bottom left, so y from 0.75 to 1.0 of the height is the top.
		if(new Rect(Screen.width * 0.5f, Screen.height * 0.75f, Screen.width * 0.5f, Screen.height * 0.25f).Contains(Input.mousePosition))
		{
			OnMenuClick(MenuStages.MainMenu);
			return true;
		}
		
		return false;
   	}
   	
   	void CheckMusicSetting()
   	{
   		// Sound toggle hit box in the space of ScreenUtils.MousePosition480x320.
   		if(new Rect(430, 270, 40, 40).Contains(ScreenUtils.MousePosition480x320()))
		{
  			SwitchMusicSetting();
		}
   	}
   	
   	void CheckMoreGames()
   	{
   		// Bottom 18% of the screen in raw pixels opens an external page in the browser.
   		if(new Rect(0, 0, Screen.width, Screen.height * 0.18f).Contains(Input.mousePosition))
		{
			PlayClickSound();
			
			Application.OpenURL("http://www.studio.example");
		}
   	}
   	
   	/// <summary>
   	/// Moves one about stage. Forward (speed &gt; 0) plays the next stage's clip from its start.
   	/// Backward plays the current stage's clip in reverse from its end at the given speed, then
   	/// steps back. E.g. from the third stage, forward plays about_fourth_stage and sets the fourth;
   	/// backward plays about_third_stage and sets the second. AboutStageClick keeps the first stage
   	/// from going back and the sixth from going forward.
   	/// </summary>
   	void ClickAboutArrow(float speed)
   	{
   		PlayClickSound();
   		
   		MenuStages[] menuArray = {MenuStages.About_Init_First_Stage, 
		   MenuStages.About_Init_Second_Stage, 
		   MenuStages.About_Init_Third_Stage, 
		   MenuStages.About_Init_Fourth_Stage, 
		   MenuStages.About_Init_Fifth_Stage, 
		   MenuStages.About_Init_Sixth_Stage};
		
   		int currentIndex = System.Array.IndexOf(menuArray, stage);
   		int newIndex = speed > 0 ? currentIndex + 1 : currentIndex;

   		string[] stringArray = {"about_first_stage", 
   			"about_second_stage", 
   			"about_third_stage", 
   			"about_fourth_stage", 
   			"about_fifth_stage", 
   			"about_sixth_stage"};
   			
   		string animationName = stringArray[newIndex];

		AnimationState animationState = animation[animationName];
		
		if(animationState == null)
		{
			Debug.LogError("State not found");
		}
		
		animationState.speed = speed;
		animationState.time = speed > 0 ? 0 : animationState.length;
		animation.Play(animationName);
		
		int newMenuIndex = (speed > 0 ? currentIndex + 1 : currentIndex - 1);
		stage = menuArray[newMenuIndex];
   	}
   	
   	/// <summary>
   	/// Checks a tap on an about stage in turn: the bottom band, the return corner, the right half
   	/// to go forward, the left half to go back. The halves meet at half the width and Rect.Contains
   	/// excludes the right edge, so one tap moves at most one stage.
   	/// </summary>
   	void AboutStageClick()
   	{
   		CheckMoreGames();
   		
   		if(CheckReturnToMenu()) return;
   		
   		// -  Click right pressed
   		if(stage != MenuStages.About_Init_Sixth_Stage)
   		if(new Rect(Screen.width * 0.5f, 0, Screen.width * 0.5f, Screen.height).Contains(Input.mousePosition))
		{
			// - Show 2x
			if(stage == MenuStages.About_Init_Second_Stage)
			{
				// Shows the 2x multiplier when leaving the second stage forwards; Update fades it
				// out on the third.
				multiplierx2.renderer.material.color = new Color(1, 1, 1, 1);
			}
			
			ClickAboutArrow(1);
		}
   		
   		// -  Click left pressed
   		if(stage != MenuStages.About_Init_First_Stage)
   		if(new Rect(0, 0, Screen.width * 0.5f, Screen.height).Contains(Input.mousePosition))
		{
			// - Hide 2x
			if(stage == MenuStages.About_Init_Third_Stage)
			{
				// Hides it again when going back from the third stage.
				multiplierx2.renderer.material.color = new Color(1, 1, 1, 0);
			}
			
			ClickAboutArrow(-4.0f);
		}
   	}
   	
   	public static bool IsBackPressed()
   	{
   		return Input.GetKeyDown(KeyCode.Escape);
   	}
   	
   	/// <summary>
   	/// Tap test for the lite banner. The rect is built in GUI space, origin top left, as in OnGUI,
   	/// so mouse y is flipped with Screen.height - y. No link opens while a level is loading.
   	/// </summary>
   	void UpdateLiteInput()
   	{
   		if(Input.GetMouseButtonDown(0))
		{
   			float scale = 0.75f;
   		
			Rect r = new Rect(Screen.width * 0.5f - liteTexture.width * 0.5f * scale, Screen.height * 0.99f - liteTexture.height * scale, liteTexture.width * scale, liteTexture.height * scale);
		    if(stage != MenuStages.LevelChooser_Exit_To_Loading_Infinite && stage != MenuStages.LevelChooser_Exit_To_Loading)
			if(r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
			{
				Application.OpenURL("https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
			}
		}
   	}
   	
	/// <summary>
	/// Per-frame input and stage machine. Lite input runs even before the logo screen is done; a
	/// drag in progress takes the whole frame; taps and Escape are read only while the component's
	/// animation is idle; then finished exit stages advance.
	/// </summary>
	void Update()
	{
		if(liteVersion)
		{
			UpdateLiteInput();
		}
		if(!LogoScreen.GetIsDone()) return;
		
		
		if(IsBackPressed() && stage == MenuStages.MainMenu)
        {
        	Debug.Log("Quit");
        	
        	Application.Quit();
        }
		
		// Returning here keeps a drag's release from also reaching the tap handlers below.
		if(bChapterScrolling)
		{
			ManageChapterScrolling();
			bLastFramePressed = false;
			return;
		}
		
		if(stage == MenuStages.LevelChooser_Popup || stage == MenuStages.LevelChooser_Popup_Infinite)
		{
			if(!animation.isPlaying)
				if(!bChapterStageInitialized)
				{
					 if(!bIntialChapterPositionsAquired)
					 {
						for(int i = 0; i < chapterObjects.GetLength(0); ++i)
						{
					      	vecInitialChapterPositions[i] = chapterObjects[i].transform.localPosition;
					    }
					    
					    bIntialChapterPositionsAquired = true;
					}
					
					fChapterScrollAcceleration = 0;
					fChapterScrollPosition = 0.0f;
				    
					bChapterStageInitialized = true;
				}
			
		}
		
		if(bLastFramePressed)
			bLastFramePressed = false;
		
		// Input is ignored while a menu clip plays, so a transition cannot be cut short.
		if(!animation.isPlaying)
		{
	       	if (Input.GetMouseButtonDown(0))
	       	{
	       		if(stage == MenuStages.MainMenu)
	       		{
					CheckMusicSetting();
	       	
				   	// - Click Classic
				   	{
				   	  	Rect r = new Rect(20, 30, 140, 85);
				        if (r.Contains(ScreenUtils.MousePosition480x320())) 
				        {	
				        	OnMenuClick(MenuStages.MainMenu_Exit);	
				        }
				   	}
				   	// - Click Infinite
				   	{
				   	  	Rect r = new Rect(180, 40, 140, 80);
				        if (r.Contains(ScreenUtils.MousePosition480x320())) 
				        {
				        	OnMenuClick(MenuStages.MainMenu_Exit_To_Infinite);
				        }
				   	}
				   	// - Click Help
				   	{
				   	  	Rect r = new Rect(320, 50, 140, 85);
				        if (r.Contains(ScreenUtils.MousePosition480x320())) 
				        {
				        	// Help moves the camera to position 0 instead of a random one.
				        	OnMenuClick(MenuStages.MainMenu_Exit_To_About, 0);
				        }
				   	}
				   	return;
				}
				else if(stage == MenuStages.Difficulty_Init)
				{
					CheckMusicSetting();
				   	
				   	// - Back
				   	{
				   	  	// Boxes are in the space of ScreenUtils.MousePosition480x320. The four
				   	  	// difficulty boxes sit side by side at x 0, 110, 240 and 335, so one tap
				   	  	// selects at most one.
				   	  	Rect r = new Rect(0, 115, 120, 50);
				        if (r.Contains(ScreenUtils.MousePosition480x320())) 
				        {
				        	OnMenuClick(MenuStages.Difficulty_Exit_To_Mainmenu);
				        	return;
				        }
				   	}
				   	// - Click easy
				   	{
				   	  	Rect r = new Rect(0, 30, 110, 85);
				        if (r.Contains(ScreenUtils.MousePosition480x320()) && !liteVersion) 
				        {
				        	iDifficultySelected = 0;
				        	OnMenuClick(MenuStages.Difficulty_Exit);
				        }
				   	}
				   	// - Click medium
				   	{
				   	  	Rect r = new Rect(110, 40, 130, 80);
				        if (r.Contains(ScreenUtils.MousePosition480x320())) 
				        {
				        	iDifficultySelected = 1;
				        	OnMenuClick(MenuStages.Difficulty_Exit);
				        }
				   	}
				   	// - Click expert
				   	{
				   	  	Rect r = new Rect(240, 50, 95, 75);
				        if (r.Contains(ScreenUtils.MousePosition480x320()) && !liteVersion)
				        {
				        	iDifficultySelected = 2;
				        	OnMenuClick(MenuStages.Difficulty_Exit);
				        }
				   	}
				   	// - Click hard
				   	{
				   	  	Rect r = new Rect(335, 50, 120, 75);
				        if (r.Contains(ScreenUtils.MousePosition480x320()) && !liteVersion)
				        {
				        	iDifficultySelected = 3;
				        	OnMenuClick(MenuStages.Difficulty_Exit);
				        }
				   	}
				   	return;
				}
				else if(stage == MenuStages.LevelChooser_Popup)
				{
					CheckMusicSetting();
				   	
				   	// - Back
				   	{
				   	  	Rect r = new Rect(0, 0, 120, 50);
				        if (r.Contains(ScreenUtils.MousePosition480x320())) 
				        {
				        	OnLevelChooserClickBack(false);
				        	return;
				        }
				   	}
				   	
			   		// Any other tap starts a drag; the press time, scroll and mouse position
			   		// recorded here are what ManageChapterScrolling measures against.
			   		fChapterScrollTapTime = Time.time;
				   	fInitialShapterScrollPosition = fChapterScrollPosition;
			   		vecScrollingLastPosition = vecScrollingStartPosition = Input.mousePosition;
			   		bChapterScrolling = true;
			   		bLastFramePressed = true;
				}
				else if(stage == MenuStages.Difficulty_Init_Infinite)
				{
					CheckMusicSetting();
				   	
				   	// - Back
				   	{
				   	  	Rect r = new Rect(0, 115, 120, 50);
				        if (r.Contains(ScreenUtils.MousePosition480x320())) 
				        {
				        	// The infinite difficulty screen returns through the same stage as the
				        	// story one.
				        	OnMenuClick(MenuStages.Difficulty_Exit_To_Mainmenu);
				        	return;
				        }
				   	}
				   	// - Click easy
				   	{
				   	  	Rect r = new Rect(0, 30, 110, 85);
				        if (r.Contains(ScreenUtils.MousePosition480x320()) && !liteVersion) 
				        {
				        	iDifficultySelected = 0;
				        	OnMenuClick(MenuStages.Difficulty_Exit_Infinite);
				        }
				   	}
				   	// - Click medium
				   	{
				   	  	Rect r = new Rect(110, 40, 130, 80);
				        if (r.Contains(ScreenUtils.MousePosition480x320())) 
				        {
				        	iDifficultySelected = 1;
				        	OnMenuClick(MenuStages.Difficulty_Exit_Infinite);
				        }
				   	}
				   	// - Click expert
				   	{
				   	  	Rect r = new Rect(240, 50, 95, 75);
				        if (r.Contains(ScreenUtils.MousePosition480x320()) && !liteVersion)
				        {
				        	iDifficultySelected = 2;
				        	OnMenuClick(MenuStages.Difficulty_Exit_Infinite);
				        }
				   	}
				   	// - Click hard
				   	{
				   	  	Rect r = new Rect(335, 50, 120, 75);
				        if (r.Contains(ScreenUtils.MousePosition480x320()) && !liteVersion)
				        {
				        	iDifficultySelected = 3;
				        	OnMenuClick(MenuStages.Difficulty_Exit_Infinite);
				        }
				   	}
				   	return;
				}
				else if(stage == MenuStages.LevelChooser_Popup_Infinite)
				{
					CheckMusicSetting();
				   	
				   	// - Back
				   	{
				   	  	Rect r = new Rect(0, 0, 120, 50);
				        if (r.Contains(ScreenUtils.MousePosition480x320())) 
				        {
				        	OnLevelChooserClickBack(true);
				        	return;
				        }
				   	}
				   	
			   		fChapterScrollTapTime = Time.time;
				   	fInitialShapterScrollPosition = fChapterScrollPosition;
			   		vecScrollingLastPosition = vecScrollingStartPosition = Input.mousePosition;
			   		bChapterScrolling = true;
			   		bLastFramePressed = true;
				}
				else if(stage == MenuStages.About_Init_First_Stage ||
					    stage == MenuStages.About_Init_Second_Stage ||
					    stage == MenuStages.About_Init_Third_Stage ||
					    stage == MenuStages.About_Init_Fourth_Stage ||
					    stage == MenuStages.About_Init_Fifth_Stage ||
					    stage == MenuStages.About_Init_Sixth_Stage)
				{
					AboutStageClick();
				}
	       	}
	       	
	   		// Escape mirrors the on-screen back buttons; on the main menu the quit check above
	   		// handles it.
	   		if(IsBackPressed())
	        {
	        	switch(stage)
	        	{
		        	case MenuStages.MainMenu:
		        	break;
		        	
		        	case MenuStages.Difficulty_Init:
		        		OnMenuClick(MenuStages.Difficulty_Exit_To_Mainmenu);
		        		return;
		        		
		        	case MenuStages.LevelChooser_Popup:
		        		OnLevelChooserClickBack(false);
		        		return;
		        		
		        	case MenuStages.Difficulty_Init_Infinite:
		        		OnMenuClick(MenuStages.Difficulty_Exit_To_Mainmenu);
		        		return;
		        		
		        	case MenuStages.LevelChooser_Popup_Infinite:
		        		OnLevelChooserClickBack(true);
		        		return;
		        		
		        	case MenuStages.About_Init_First_Stage:
		        	case MenuStages.About_Init_Second_Stage:
		        	case MenuStages.About_Init_Third_Stage:
		        	case MenuStages.About_Init_Fourth_Stage:
		        	case MenuStages.About_Init_Fifth_Stage:
		        	case MenuStages.About_Init_Sixth_Stage:
		        		OnMenuClick(MenuStages.MainMenu);
		        		break;
		        		
	        		default:
	        			Debug.Log("Unhandled 'Back' button state");
	        		break;
	        	}
	        }
		}
		
	    // Exit stages advance only when both the menu clip and the loading animation have stopped,
	    // so a level loads only after the loading animation has played out.
	    if(!animation.isPlaying && !loadingAnimation.animation.isPlaying)
		{
		    if (stage == MenuStages.MainMenu_FromLoading)
		    {
		    	animation.Play("mainmenu_init");
	    		stage = MenuStages.MainMenu;
		    }
		    
		    // Main menu leads to difficulty (story or infinite) or the first about stage;
		    // difficulty leads to the chooser intro and then its popup; the chooser leads back to
		    // difficulty or into a level.
		    if (stage == MenuStages.MainMenu_Exit)
		    {
		    	animation.Play("diff_init");
		    	stage = MenuStages.Difficulty_Init;
		    }
		    else if(stage == MenuStages.MainMenu_Exit_To_About)
		    {
		    	animation.Play("about_first_stage");
		    	stage = MenuStages.About_Init_First_Stage;
		    }
		    else if(stage == MenuStages.MainMenu_Exit_To_Infinite)
		    {
		    	animation.Play("diff_init");
		    	stage = MenuStages.Difficulty_Init_Infinite;
		    }
		    else if(stage == MenuStages.Difficulty_Exit_Infinite)
		    {
		    	animation.Play("lvl_init");
		    	stage = MenuStages.LevelChooser_Init_Infinite;
		    }
		    else if(stage == MenuStages.LevelChooser_Exit_To_Difficulty_Infinite)
		    {
		    	animation.Play("diff_init");
		    	stage = MenuStages.Difficulty_Init_Infinite;
		    }
		    else if(stage == MenuStages.Difficulty_Exit)
		    {
		    	animation.Play("lvl_init");
		    	stage = MenuStages.LevelChooser_Init;
		    }
		    else if(stage == MenuStages.Difficulty_Exit_To_Mainmenu)
		    {
		    	animation.Play("mainmenu_init");
	    		stage = MenuStages.MainMenu;
		    }
		    else if(stage == MenuStages.LevelChooser_Init)
		    {
		    	animation.Play("lvl_popup");
				stage = MenuStages.LevelChooser_Popup;
				
		    	EnableChapterImages(true);
		    }
		    else if(stage == MenuStages.LevelChooser_Init_Infinite)
		    {
		    	animation.Play("lvl_popup");
				stage = MenuStages.LevelChooser_Popup_Infinite;
				
		    	EnableChapterImages(true);
		    }
		    else if(stage == MenuStages.LevelChooser_Exit_To_Difficulty)
		    {
		    	animation.Play("diff_init");
		    	stage = MenuStages.Difficulty_Init;
		    }
		    else if(stage == MenuStages.LevelChooser_Exit_To_Loading)
		    {
		    	// The story path stores difficulty and level and loads e.g. Level 2; challengeMode
		    	// keeps the false set in Start.
		    	GameSettings.GetInstance().difficultyLevel = iDifficultySelected;
				GameSettings.GetInstance().levelIndex= iLevelToLoad;

		    	Application.LoadLevel("Level " + iLevelToLoad);
		    }
		    else if(stage == MenuStages.LevelChooser_Exit_To_Loading_Infinite)
		    {
		    	LoadInfiniteLevel();
		    }
		    else if(stage == MenuStages.LevelChooser_Exit_To_Menu)
		    {
		    	animation.Play("mainmenu_init");
	    		stage = MenuStages.MainMenu;
		    }
	  	}
	  	
	  	// On the third about stage, once its clip ends, fades the 2x multiplier's alpha from 1 to
	  	// 0 over one second, e.g. 0.25 s in gives alpha 0.75. Leaving the stage clears the flag so
	  	// a later visit fades again.
	  	if(!animation.isPlaying && stage == MenuStages.About_Init_Third_Stage)
	  	{
	  		if(!bNeedToFade2xOut)
	  		{
	  			fTimeWhen2xAnimationStoped = Time.time;
	  			bNeedToFade2xOut = true;
	  		}
	  			
	  		if(bNeedToFade2xOut && (Time.time - fTimeWhen2xAnimationStoped) < 1.0f)
  			{
  				multiplierx2.renderer.material.color = new Color(1, 1, 1, 1 - (Time.time - fTimeWhen2xAnimationStoped));
  			}
  			else
  			{
  				multiplierx2.renderer.material.color = new Color(1, 1, 1, 0);
  			}
	  	}
	  	else
	  	{
	  		bNeedToFade2xOut = false;
	  	}
	}
	
	// -  Sound settings
	void SwitchMusicSetting()
	{
		// Flips the mute state, updates the icon, then plays the click.
		AudioPlayer.GetInstance().MuteAll(AudioPlayer.GetInstance().IsMuted() == false);
		UpdateMusicSettingRender();
		
		PlayClickSound();
	}
	
	void UpdateMusicSettingRender()
	{
		// When muted, soundOn's texture shifts horizontally by -0.112; unmuted uses offset 0.
		Vector2 offset = new Vector2(AudioPlayer.GetInstance().IsMuted() ? -0.112f : 0, 0);
		soundOn.renderer.material.mainTextureOffset = offset;
	}
	
	// - Levels
	void UnlockLevels(int iLevels)
	{
		// Colours chapters and medal bowls from progress; an iLevels above the chapter count is
		// logged and clamped.
		if(iLevels > chapterObjects.GetLength(0))
		{
			Debug.LogError("trying to unlock too much levels! unlocking " + iLevels + " out of " + chapterObjects.GetLength(0) + ".");
			iLevels = chapterObjects.GetLength(0);
		}
		
		int i = 0;
		// The first iLevels chapters get the unlocked material, the rest the locked one.
		for(; i < iLevels; ++i)
		{
			chapterObjects[i].renderer.material = unlockedLevels;
		}
		
		for(i = iLevels; i < chapterObjects.GetLength(0); ++i)
		{
			chapterObjects[i].renderer.material = lockedLevels;
		}
		
		// hardnessObjects holds three bowls per chapter; bowls of unlocked chapters show, the rest
		// hide, e.g. iLevels 2 shows bowls 0 to 5. Each group's first bowl reads LevelCompDiff n,
		// n = i / 3 + 1, default -1, and sets all three: -1 all empty, 0 to 2 fill one to three, 3
		// all skulls. Other values leave the materials as they were. The array length is expected
		// to be a multiple of three.
		for(i = 0; i < hardnessObjects.GetLength(0); ++i)
		{
			if(i < (iLevels * 3))
			{
				if(i % 3 == 0)
				{
					int iDifficulty = PlayerPrefs.GetInt("LevelCompDiff" + (i / 3 + 1), -1);
					switch(iDifficulty)
					{
						// - No medals
						case -1:
							hardnessObjects[i].renderer.material = emptyBowl;
							hardnessObjects[i + 1].renderer.material = emptyBowl;
							hardnessObjects[i + 2].renderer.material = emptyBowl;
						break;
						
						// - First medal
						case 0:
							hardnessObjects[i].renderer.material = fullBowl;
							hardnessObjects[i + 1].renderer.material = emptyBowl;
							hardnessObjects[i + 2].renderer.material = emptyBowl;
						break;
						
						// - 2nd medal
						case 1:
							hardnessObjects[i].renderer.material = fullBowl;
							hardnessObjects[i + 1].renderer.material = fullBowl;
							hardnessObjects[i + 2].renderer.material = emptyBowl;
						break;
						
						// - 3rd medal
						case 2:
							hardnessObjects[i].renderer.material = fullBowl;
							hardnessObjects[i + 1].renderer.material = fullBowl;
							hardnessObjects[i + 2].renderer.material = fullBowl;
						break;
						
						// - Skull
						case 3:
							hardnessObjects[i].renderer.material = skullBowl;
							hardnessObjects[i + 1].renderer.material = skullBowl;
							hardnessObjects[i + 2].renderer.material = skullBowl;
						break;
					}
				}
				
				hardnessObjects[i].renderer.enabled = true;
			}
			else
			{
				hardnessObjects[i].renderer.enabled = false;
			}
		}
	}
	
	void EnableChapterImages(bool bEnable)
	{
	}
	
	/// <summary>
	/// Draws the lite banner at 75% size, centred horizontally with its bottom at 99% of the height
	/// in GUI space; it is hidden while a level loads. UpdateLiteInput tests the same rect.
	/// </summary>
	void OnGUI() 
	{
		if(liteVersion)
		{
			float scale = 0.75f;
			Rect r = new Rect(Screen.width * 0.5f - liteTexture.width * 0.5f * scale, Screen.height * 0.99f - liteTexture.height * scale, liteTexture.width * scale, liteTexture.height * scale);
		    if(stage != MenuStages.LevelChooser_Exit_To_Loading_Infinite && stage != MenuStages.LevelChooser_Exit_To_Loading)
			GUI.DrawTexture(r, liteTexture);
		}
    }
}
