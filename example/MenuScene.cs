/*
 * Builds the menu scene from Art's objects and wires each piece into the component that drives it.
 * The player quad, flames and a backdrop logo form the 3D backdrop, and MenuCameraAnimator gets
 * the player's MenuCharacterController and four viewpoints, each a position object and a target
 * object. The "menu" object holds the menu clips, MenuController with its buttons, help-page
 * quads, loading clip and chapter strip, and LowQualityMenuMaker with the player and flames. One
 * click sound is shared by the logo screen and the menu.
 */
using UnityEngine;

/// <summary>
/// The "Menu" scene (scene 0): the logo screen, the menu with its buttons, chapters and help pages,
/// and the backdrop that the menu camera moves through. The buttons' hit rects are MenuController's.
/// </summary>
public static class MenuScene
{
    public const float kMenuClipLength = 0.5f;
    public const float kLoadingClipLength = 1f;

    public static void Build()
    {
        // Created first, as a scene object of its own; SharedAssets builds another one for the
        // level scenes.
        new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
        AudioClip click = Art.Sound("click");

        GameObject logoScreen = new GameObject("LogoScreen");
        Art.Quad("logo_screen", logoScreen.transform);
        LogoScreen logo = logoScreen.AddComponent<LogoScreen>();
        logo.clickSound = click;
        logo.startSound = Art.Sound("logo_start");
        logo.endSound = Art.Sound("logo_end");

        GameObject player = Art.Quad("player");
        // Four one-second clips; AddClips makes RunHigh the default clip.
        AddClips(player, 1f, "RunHigh", "RunLow", "Taunt", "Stretch");
        player.AddComponent<AnimationManager>();
        GameObject flames = Art.Quad("flames");
        flames.AddComponent<MenuFlameAnimator>().fFireSpeed = 1f;
        Art.Quad("smoke").AddComponent<MenuFullscreenSmoke>();
        GameObject background = Art.Quad("background");
        // The background is its own guiBackground, so AspectFixer works on the object it sits on.
        background.AddComponent<AspectFixer>().guiBackground = background;
        GameObject backdropLogo = Art.Quad("logo");
        // Placed above and behind the character; MenuController gets its material below, and the
        // camera animator gets its transform.
        backdropLogo.transform.position = new Vector3(0, 3, 4);

        GameObject particles = new GameObject("particles");
        particles.AddComponent<MenuParticle_BackwardComp>().particles = new GameObject[] { Emitter("embers", particles), Emitter("sparks", particles) };

        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        MenuCameraAnimator cameraAnimator = camera.AddComponent<MenuCameraAnimator>();
        cameraAnimator.menuCharacter = player.AddComponent<MenuCharacterController>();
        cameraAnimator.cameraTransitionSound = Art.Sound("camera_move");
        cameraAnimator.logo = backdropLogo.transform;
        // Viewpoint 0 is the help screen's; the menu picks among the others.
        Vector3[] positions = { new Vector3(0, 2, -10), new Vector3(-4, 1.5f, -6), new Vector3(4, 1.5f, -6), new Vector3(0, 3, -8) };
        // One CameraInfo per position, each with new position and target objects; the targets sit
        // on the y axis at heights 1, 1.25, 1.5 and 1.75 (1 + 0.25i).
        cameraAnimator.cameraData = new CameraInfo[positions.Length];
        for (int i = 0; i < positions.Length; i++)
        {
            cameraAnimator.cameraData[i] = new CameraInfo();
            cameraAnimator.cameraData[i].cameraPosition = new GameObject("camera_position" + i);
            cameraAnimator.cameraData[i].cameraPosition.transform.position = positions[i];
            cameraAnimator.cameraData[i].cameraTarget = new GameObject("camera_target" + i);
            cameraAnimator.cameraData[i].cameraTarget.transform.position = new Vector3(0, 1 + i * 0.25f, 0);
        }

        GameObject gui = new GameObject("menu");
        // Every menu clip is 0.5 s long, and mainmenu_init becomes the default clip.
        AddClips(gui, kMenuClipLength, "mainmenu_init", "mainmenu_exit", "diff_init", "diff_exit", "lvl_init", "lvl_exit", "lvl_popup",
            "about_first_stage", "about_second_stage", "about_third_stage", "about_fourth_stage", "about_fifth_stage", "about_sixth_stage");
        MenuController menu = gui.AddComponent<MenuController>();
        // Read from Scenes.lite, which Program sets on --lite before the first scene loads, so the
        // edition is fixed when this scene is built.
        menu.liteVersion = Scenes.lite;
        menu.liteTexture = new Texture2D(128, 32);
        menu.liteTexture.name = "lite_badge";
        menu.backgroundLogoMaterial = backdropLogo.renderer.sharedMaterial;
        menu.menuCamAnimator = cameraAnimator;
        menu.clickSound = click;
        menu.startLevelSound = Art.Sound("start_level");
        menu.backButton = Art.Quad("back", gui.transform);
        menu.helpButton = Art.Quad("help", gui.transform);
        menu.storyButton = Art.Quad("story", gui.transform);
        menu.infiniteButton = Art.Quad("infinite", gui.transform);
        menu.easyButton = Art.Quad("easy", gui.transform);
        menu.mediumButton = Art.Quad("medium", gui.transform);
        menu.expertButton = Art.Quad("expert", gui.transform);
        menu.hardButton = Art.Quad("hard", gui.transform);
        menu.leftMarkedQuad = Art.Quad("help_left", gui.transform);
        menu.rightMarkedQuad = Art.Quad("help_right", gui.transform);
        menu.handQuad = Art.Quad("help_hand", gui.transform);
        menu.multiplierx2 = Art.Quad("help_x2", gui.transform);
        // Quad gives help_x2 its own material, so this zero-alpha white leaves the other quads'
        // colours alone.
        menu.multiplierx2.renderer.sharedMaterial.color = new Color(1, 1, 1, 0);
        menu.multiplierx3 = Art.Quad("help_x3", gui.transform);
        menu.multiplierx4 = Art.Quad("help_x4", gui.transform);
        menu.punchGlove = Art.Quad("help_glove", gui.transform);
        menu.fullPowerBars = new GameObject[] { Art.Quad("help_bar1", gui.transform), Art.Quad("help_bar2", gui.transform), Art.Quad("help_bar3", gui.transform) };
        menu.levelLeftFade = Art.Quad("chapters_fade_left", gui.transform);
        menu.levelRightFade = Art.Quad("chapters_fade_right", gui.transform);
        menu.soundOn = Art.Quad("sound_on", gui.transform);
        menu.soundOff = Art.Quad("sound_off", gui.transform);

        // The loading object carries a 1 s "Take 001" clip and a LoadingEndAnimationController,
        // and holds the loading quad and text as children.
        menu.loadingAnimation = new GameObject("loading");
        AddClips(menu.loadingAnimation, kLoadingClipLength, "Take 001");
        menu.loadingAnimation.AddComponent<LoadingEndAnimationController>();
        menu.loadingQuad = Art.Quad("loading_quad", menu.loadingAnimation.transform);
        Art.Quad("loading_text01", menu.loadingAnimation.transform);

        // Chapter i+1 with its three bowls (hardnessObjects 3i to 3i+2); the strip scrolls along
        // local x, where the chapters lie 345 px apart on screen.
        GameObject chapters = Art.Child(gui, "chapters");
        menu.chapterObjects = new GameObject[GameSettings.kMaxLevelCount];
        menu.hardnessObjects = new GameObject[GameSettings.kMaxLevelCount * 3];
        for (int i = 0; i < GameSettings.kMaxLevelCount; i++)
        {
            menu.chapterObjects[i] = Art.Quad("chapter" + (i + 1), chapters.transform);
            // Chapter i sits at x = -i * 345 / 1.7 * 0.004, so chapter 2 (i = 1) is at about
            // -0.812 and chapter 3 (i = 2) at about -1.624.
            menu.chapterObjects[i].transform.localPosition = new Vector3(-i * 345 / 1.7f * 0.004f, 0, 0);
            for (int j = 0; j < 3; j++)
            {
                // The bowls are children of their chapter, so they move with it when the strip
                // scrolls.
                menu.hardnessObjects[i * 3 + j] = Art.Quad("chapter" + (i + 1) + "_bowl" + (j + 1), menu.chapterObjects[i].transform);
            }
        }
        // One material of each kind, created once here and shared by whichever objects are given
        // it.
        menu.unlockedLevels = Art.Material("chapter_unlocked");
        menu.lockedLevels = Art.Material("chapter_locked");
        menu.emptyBowl = Art.Material("bowl_empty");
        menu.fullBowl = Art.Material("bowl_full");
        menu.skullBowl = Art.Material("bowl_skull");

        LowQualityMenuMaker lowQuality = gui.AddComponent<LowQualityMenuMaker>();
        lowQuality.m_goPlayerObject = player;
        lowQuality.m_goFlames = flames;
    }

    /// <summary>
    /// Adds an Animation that does not play on its own and registers each name as a clip of the
    /// same length; the first name's clip becomes animation.clip, so names must not be empty, or
    /// names[0] throws.
    /// </summary>
    static void AddClips(GameObject go, float length, params string[] names)
    {
        Animation animation = go.AddComponent<Animation>();
        animation.playAutomatically = false;
        foreach (string name in names)
        {
            animation.AddClip(Art.Clip(name, length), name);
        }
        animation.clip = animation[names[0]].clip;
    }

    /// <summary>
    /// A child of parent with a ParticleEmitter; MenuParticle_BackwardComp receives these objects,
    /// not the emitter components.
    /// </summary>
    static GameObject Emitter(string name, GameObject parent)
    {
        GameObject go = Art.Child(parent, name);
        go.AddComponent<ParticleEmitter>();
        return go;
    }
}
