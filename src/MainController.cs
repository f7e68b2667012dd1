/*
 * Runs one level. Start builds the road curve from the scene's LevelSetup, seeds the random
 * generator, and sets up icons, enemies, the player animator, the skydome material and audio; it
 * also plays intro comics outside challenge mode. Each Update, unless a menu is open or a comic is
 * playing, it reads pause and tap input and advances currentOffset along the curve by speed times
 * frame time. It then places the camera, skydome and player from that offset and updates enemies,
 * icons, the road and the player animation in that order. The level ends when the animator reports
 * the end or the icons' success rate drops to -1.
 */
using UnityEngine;
using System;

public class MainController : MonoBehaviour
{
    private const int kBlockCount = 10;
    private const float kBlockLength = 4.5f;

    public const float kMaxInitOffset = 45f;
    /// <summary>
    /// With kMaxInitOffset at 45, this evaluates to 11.25.
    /// </summary>
    public const float kMaxActionInitOffset = kMaxInitOffset / 4f; // Action events need to happen faster

    private const float kCameraOffset = -2.5f;

    public const float kHitMinOffset = 0.1f;
    public const float kHitShowOffset = 8f;
    public const float kHitMaxOffset = 2.2f;

    private const float kPlayerOffset = 0f;
    
    public const float kOffsetLimit = -7f;
    public const float kEnemyOffsetLimit = -2.5f; // Enemies blocked by an icon have to be removed before they reach the player.    
    public const float kVisibleRoadLimit = 25f;

	
	/// <summary>
	/// How fast the player moves along the road, if challenge mode isn't being used.
	/// </summary>
    private float movementSpeed = 2f;
    /// <summary>
    /// The icon click handlers receive this by ref and may change it, and the player animator reads
    /// it every frame.
    /// </summary>
    private float targetHitPosition = 1.5f;

    public Icons icons = new Icons();

    private RoadBuilder roadBuilder;
    public GameObject skydome;
    public GameObject player;
    private PlayerAnimator playerAnimator;
    public GameObject playerCamera;
    public PauseMenu pauseMenu;
    private GameCurve gameCurve;
    private Enemies enemies;

    public ComicPlayer comicPlayer;

    LevelSetup levelSetup;

    Transform cameraTransform;
    Transform playerTransform;
    Transform skydomeTransform;

    public GameObject rain;

    bool liteVersion;
    public Texture2D liteTexture;

    /// <summary>
    /// Distance travelled along the game curve; at speed 2 and a 0.02 s frame it grows by 0.04.
    /// </summary>
    private float currentOffset;

    /// <summary>
    /// Delegates to Enemies using this level's curve, so it needs Start to have created both.
    /// </summary>
    public Enemy InsertEnemy(float offset, bool rightSide)
    {
        return this.enemies.InsertEnemy(this.gameCurve, offset, rightSide);
    }

    void Start()
    {
        Debug.Log("START");

        // A missing key reads as 0, which counts as the full version.
        liteVersion = PlayerPrefs.GetInt("LiteVersion") == 1;

        levelSetup = GameObject.Find("_LevelSetup").GetComponent<LevelSetup>();
        this.roadBuilder = new RoadBuilder(levelSetup);
        this.gameCurve = this.roadBuilder.GetGameCurve();

        // Challenge runs seed from elapsed milliseconds so each run differs, while normal levels
        // reuse the level's stored seed; in both cases the seed is set before icons and enemies
        // start.
        if (GameSettings.GetInstance().challengeMode)
        {
            UnityEngine.Random.seed = (int)(Time.realtimeSinceStartup*1000f);
        }
        else
        {
            UnityEngine.Random.seed = levelSetup.levels[0].levelGenerationSeed;
        }

        icons.Start();

        this.enemies = new Enemies();
        this.enemies.Start( levelSetup );
        playerAnimator = (PlayerAnimator)this.player.GetComponent(typeof(PlayerAnimator));
        playerAnimator.Init();

        cameraTransform = playerCamera.transform;
        playerTransform = player.transform;
        skydomeTransform = skydome.transform;

        this.movementSpeed = GameSettings.GetInstance().GetMovementSpeed();

        // The changes below go to a copy, which is then assigned back to the skydome renderer.
        Material skydomeMaterial = (Material)GameObject.Instantiate(skydome.renderer.material);

        // USE OBJECT 0
        skydomeMaterial.mainTexture = levelSetup.levels[0].skydomeTexture;
        skydomeMaterial.color = levelSetup.levels[0].skydomeColor;
        skydomeMaterial.mainTextureScale = new Vector2(levelSetup.levels[0].skydomeTiling, 1);


        skydome.renderer.material = skydomeMaterial;

        // VERY IMPORTANT: CAUSES SHADOWS TO WORK
        ChangeMaterial(player, true, levelSetup);

        AudioPlayer.GetInstance().PlayLoop(levelSetup.music, 0.7f);

        // MAKE SURE RAIN ON LEVELS IS OFF;
        if (!levelSetup.levels[0].showRain)
        {
            GameObject.Destroy(rain);
            rain = null;
        }
        else
        {
            AudioClip rainClip = levelSetup.levels[0].rainSound;

            if (rainClip == null)
                Debug.LogError("Rain sound is not set");

            AudioPlayer.GetInstance().PlayLoop(rainClip, 0.9f);
        }

        if (!GameSettings.GetInstance().challengeMode)
        {
            comicPlayer.Play(levelSetup.comics, levelSetup.comicFlipSound, true);
        }

    }

    /// <summary>
    /// Gives every renderer except those named "Shadow", inactive ones included, one shared
    /// material cloned from the first matching renderer and tinted from level 0. The player gets
    /// the player diffuse plus the shadow color, shadow length and normalized light direction;
    /// other objects get the enemy diffuse. If no renderer matches, nothing changes.
    /// </summary>
    public static void ChangeMaterial(GameObject go, bool player, LevelSetup levelSetup)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        Material material = null;

        foreach (Renderer renderer in renderers)
        {
            if (renderer.name != "Shadow")
            {
                if (material == null)
                {
                    material = (Material)GameObject.Instantiate(renderer.material);

                    //  USE 0 !!!!
                    LevelInfo levelInfo = levelSetup.levels[0];

                    material.color = player ? levelInfo.playerDiffuse : levelInfo.enemyDiffuse;

                    if (player)
                    {
                        material.SetColor("_ShadowColor", levelInfo.shadowColor);
                        material.SetFloat("_ShadowLength", levelInfo.shadowLength);
                        material.SetVector("_LightDirection", Vector3.Normalize(levelInfo.lightDirection));
                    }
                }

                renderer.material = material;
            }
        }
    }

    /// <summary>
    /// While a pause, victory or lost menu is up, this does nothing. Otherwise a playing comic
    /// receives the pause state, or a pause opens the pause menu; resuming needs no action here.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pauseMenu.IsPaused() || pauseMenu.IsVictory() || pauseMenu.IsLost())
            return;

        if (comicPlayer != null && comicPlayer.IsPlaying())
        {
            comicPlayer.OnPause(pause);
        }
        else
        {
            if (pause)
                pauseMenu.EnablePauseMenu(false);
        }
    }

    /// <summary>
    /// Uses the same rectangle that OnGUI draws. The mouse y is flipped because GUI rectangles
    /// measure from the top. For example, an 800-pixel-wide screen and a 512-pixel texture give a
    /// 384-pixel-wide banner starting at x = 208.
    /// </summary>
    void UpdateLiteInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            float scale = 0.75f;

            Rect r = new Rect(Screen.width * 0.5f - liteTexture.width * 0.5f * scale, 0,
                liteTexture.width * scale, liteTexture.height * scale);


            if (r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.fullversion");
            }
        }

    }

    void Update()
    {
        if (liteVersion)
        {
            UpdateLiteInput();
        }

        // In these states gameplay stops advancing; only the lite banner tap above is still
        // checked.
        if (pauseMenu.IsPaused() || pauseMenu.IsVictory() || pauseMenu.IsLost())
            return;

        if (comicPlayer != null && comicPlayer.IsPlaying())
        {
            return;
        }


        Profiler.input.Open();
        if (MenuController.IsBackPressed())
        {
            pauseMenu.EnablePauseMenu(true);
        }


        if (Input.GetButtonDown("Fire1"))
        {
            // PAUSE BUTTON
            Rect r = new Rect(Screen.width * 0.5f - 32f, 0, 64f, Screen.height * 0.3f);
            if (r.Contains(Input.mousePosition))
            {
                pauseMenu.EnablePauseMenu(true);
                return;
            }
            else
            {
                icons.OnClick(this.currentOffset, ref this.targetHitPosition);
            }
        }
		
		
        // This is checked on every frame, including the frame of the initial press.
        if (Input.GetButton("Fire1"))
        {
            icons.OnClickHeld(this.currentOffset, ref this.targetHitPosition);
        }
        else
        {
            icons.OnClickNotHeld();
        }
        Profiler.input.Close();


        Profiler.level.Open();
		
		
        if (GameSettings.GetInstance().challengeMode)
		{
            // In challenge mode the speed is recomputed from the offset each frame instead of
            // keeping the value read in Start.
            this.movementSpeed = GameSettings.GetInstance().GetChallengeMovementSpeedFromOffset(this.currentOffset);
		}
        float deltaOffset = Time.deltaTime * this.movementSpeed;

        this.currentOffset += deltaOffset;

        // Camera, skydome and player follow the new offset before enemies and the animator update.
        this.UpdatePositions();

        float damageNormalizedTime, damageWeight;

        // The damage time and weight produced here are passed to the player animator below.
        this.enemies.Update(this.currentOffset, 
                            this.movementSpeed, 
                            out damageNormalizedTime, 
                            out damageWeight);

        Profiler.levelUI.Open();
        this.icons.UpdateUI(this.currentOffset, deltaOffset);
        Profiler.levelUI.Close();

        // FAR AWAY GEOMETRY OPTIMIZATION
        roadBuilder.RebuildRoad(currentOffset);

		
		
        // ----- UPDATE PLAYERLOCATION, UPDATE CAMERA, AND UPDATE SPRITE SO THEY DONT CONFLICT
        bool hasReachedEnd = playerAnimator.Update(deltaOffset, 
                                                   this.currentOffset, 
                                                   damageWeight, 
                                                   damageNormalizedTime, 
                                                   this.icons, 
                                                   this.targetHitPosition);

        // The first end plays the post-game comics, which nulls afterFinishComics, so a later end
        // reaches FinishLevel.
        if (hasReachedEnd)
        {
            if ( levelSetup.afterFinishComics != null &&
                 levelSetup.afterFinishComics.Length > 0 &&
                 comicPlayer != null )
            {
                InitiatePostGameComics();
            }
            else
            {
                FinishLevel();
            }
        }



        // A success rate of -1 or below ends challenge runs with the victory menu and score, but
        // fails normal levels; once a menu is open, the early return stops these checks.
        if (this.icons.GetSuccessRate() <= -1)
        {
            if (GameSettings.GetInstance().challengeMode)
            {
                FinishLevel();
            }
            else
            {
                FailLevel();
            }
        }


    }

    void InitiatePostGameComics()
    {
        comicPlayer.Play(levelSetup.afterFinishComics, levelSetup.comicFlipSound, false);
        levelSetup.afterFinishComics = null; // played once, so after them the finish shows the victory menu

        if (levelSetup.playCredits)
        {
            comicPlayer.EnableCreditsAfterComic(levelSetup.creditsTexture);
        }
    }


    void FinishLevel()
    {
        pauseMenu.EnableVictoryMenu(this.icons.GetScore(), 
                                    this.icons.GetHitRate(),
                                    this.icons.GetLongestStreak(), 
                                    this.icons.GetMaxScoreFactor());

        Debug.Log("FINISH LEVEL -- DISABLE STUFF");
        icons.guiMainPanel.DisableStuff();
    }


    void FailLevel()
    {
        pauseMenu.EnableLostMenu();

        Debug.Log("FAIL LEVEL -- DISABLE STUFF");
        // Only failing removes the icon objects; finishing leaves them in place.
        icons.DestroyIconObjects();
        icons.guiMainPanel.DisableStuff();
    }


    /// <summary>
    /// The camera sits 2.5 units behind the player's offset and is lifted 1.1 along the curve
    /// normal. It looks toward the player's curve point from a center lifted 0.3. The skydome
    /// shares the camera position, and the player stands on the curve at currentOffset.
    /// </summary>
    void UpdatePositions()
    {
        Vector3 cameraNormal = this.gameCurve.GetNormal(this.currentOffset + kCameraOffset);
        float cameraCurveX1, cameraCurveY1, cameraCurveZ1;
        this.gameCurve.GetElevation(this.currentOffset,
                                    out cameraCurveX1,
                                    out cameraCurveY1,
                                    out cameraCurveZ1);
        
        float cameraCurveX, cameraCurveY, cameraCurveZ;
        this.gameCurve.GetElevation(this.currentOffset + kCameraOffset,
                                    out cameraCurveX,
                                    out cameraCurveY,
                                    out cameraCurveZ);

        Vector3 playingFieldUp = new Vector3(cameraCurveX, cameraCurveY, cameraCurveZ) + cameraNormal * 1.1f;
        Vector3 playingFieldCenter = new Vector3(cameraCurveX, cameraCurveY, cameraCurveZ) + cameraNormal * 0.3f;

        cameraTransform.localPosition = playingFieldUp;
        cameraTransform.localRotation = Quaternion.LookRotation(new Vector3(cameraCurveX1, cameraCurveY1, cameraCurveZ1) -playingFieldCenter, cameraNormal);


        skydomeTransform.localPosition = playingFieldUp;
        // The camera's real up vector after rotation replaces the curve normal, so the skydome's
        // orientation matches the camera.
        cameraNormal = cameraTransform.TransformDirection(Vector3.up);
        Vector3 v = Vector3.Cross(Vector3.left, cameraNormal);
        skydomeTransform.localRotation = Quaternion.LookRotation(v, cameraNormal);


        Vector3 playerNormal = this.gameCurve.GetNormal(this.currentOffset);

        float playerSourceCurveX, playerSourceCurveY, playerSourceCurveZ;
        this.gameCurve.GetElevation(this.currentOffset - GameCurve.kDT,
                                    out playerSourceCurveX,
                                    out playerSourceCurveY,
                                    out playerSourceCurveZ);

        playerTransform.localPosition = new Vector3(cameraCurveX1, cameraCurveY1, cameraCurveZ1);
        // The look direction runs from the point GameCurve.kDT behind the player to the player's
        // point, so the player faces along the road.
        playerTransform.localRotation = Quaternion.LookRotation(-new Vector3(playerSourceCurveX - cameraCurveX1, playerSourceCurveY - cameraCurveY1, playerSourceCurveZ - cameraCurveZ1), playerNormal);
    }

    void OnGUI()
    {
        // Draws the banner at 75% scale, centered at the top, in the rectangle UpdateLiteInput
        // tests.
        if (liteVersion)
        {
            float scale = 0.75f;

            GUI.DrawTexture(new Rect(Screen.width * 0.5f - liteTexture.width * 0.5f * scale, 0,
                liteTexture.width*scale, liteTexture.height*scale), liteTexture);
        }
    }
}
