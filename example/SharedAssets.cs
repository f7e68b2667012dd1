/*
 * Build creates the audio player, the player camera with its CameraShaker and a separate GUI
 * camera, then MainController, and fills main's fields in order: skydome, rain, lite banner, the
 * player from Player, and the note templates from BuildIcons, which writes into the Icons object
 * main already holds rather than replacing it. The loading clip object is made before
 * InLevelMenus.Build, which adds its sampler to it, and ClickTracker ends the build with the GUI
 * camera and a click prefab. Helpers mark templates as assets through Art.Prefab; LaneTap and
 * TextPrefab are the public helpers.
 */
using UnityEngine;

/// <summary>
/// The "Shared Assets" scene that LevelSetup loads beside every level: MainController with the
/// notes' templates and materials, the player, the cameras, the score panel, the in-level menus,
/// rain, skydome and the loading clip. The notes, lines and panel live in the view of the GUI
/// camera, which stays at the origin looking along +z (Icons.GetGUIPosition), while the player
/// camera follows the road.
/// </summary>
public static class SharedAssets
{
    /// <summary>
    /// The player's clips: one loop of 40 frames at 30 frames a second.
    /// </summary>
    public const float kPlayerClipLength = 40 / 30f;

    /// <summary>
    /// Every clip that Data/PlayerAnimations.txt names, PlayerImpact, and SwingBack2, which only
    /// PlayerAnimationTest lists.
    /// </summary>
    public static readonly string[] playerClips = {
        "RunLow", "RunHigh", "Run2Low", "Run2High",
        "SwingBack1Low", "SwingBack1High", "SwingForward1Low", "SwingForward1High",
        "Hit1Low", "Hit1High", "Hit3Low", "Hit3High",
        "Hit2Low", "Hit2High", "Hit4Low", "Hit4High",
        "BonusRight", "BonusLeft", "PlayerImpact", "SwingBack2Low", "SwingBack2High"
    };

    public static void Build()
    {
        new GameObject("AudioPlayer").AddComponent<AudioPlayer>();

        GameObject playerCamera = new GameObject("Main Camera");
        playerCamera.AddComponent<Camera>();
        // CameraShaker sits on the camera that follows the road, not on the GUI camera.
        playerCamera.AddComponent<CameraShaker>();
        Camera guiCamera = new GameObject("GUI Camera").AddComponent<Camera>();

        MainController main = new GameObject("MainController").AddComponent<MainController>();
        main.playerCamera = playerCamera;
        main.skydome = Art.Quad("skydome");
        // Rain is a child of the player camera, 1 unit in front of it, so it moves with the view
        // along the road.
        main.rain = Art.Quad("rain", playerCamera.transform);
        main.rain.transform.localPosition = new Vector3(0, 0, 1);
        main.rain.AddComponent<Rain>();
        // 256 x 64, unlike Art's 4 x 4 textures.
        main.liteTexture = Texture("lite_banner", 256, 64);
        main.player = Player(main);
        BuildIcons(main.icons);

        GameObject loading = new GameObject("loading");
        // Uses MenuScene's loading length, so the in-level and menu loading clips both last 1 s.
        AddClips(loading, MenuScene.kLoadingClipLength, "Take 001");
        Art.Quad("loading_text01", loading.transform);
        loading.AddComponent<LoadingInGameAnimationController>();
        InLevelMenus.Build(main, TextPrefab(), loading);

        ClickTracker clickTracker = new GameObject("ClickTracker").AddComponent<ClickTracker>();
        clickTracker.guiCamera = guiCamera;
        clickTracker.orthogonal = false;
        clickTracker.clickObjectPrefab = Prefab<ClickObject>(Art.Quad("click"));
    }

    /// <summary>
    /// The pixel where a player taps a note's lane (0 to 3, bottom up) on its side: near the side
    /// edge of the screen, on the lane's line fanning out from the centre (Icons.OnClick).
    /// </summary>
    public static Vector2 LaneTap(bool rightSide, int lane)
    {
        // On the 480 x 320 screen that Host sets, the right side's x is 456 and the left side's is
        // 24; lane 0's y is (0.5 - 1.5 * 0.25875) * 320 = 35.8 and lane 3's is 284.2, each lane
        // 82.8 px above the one below.
        return new Vector2((rightSide ? 0.95f : 0.05f) * Screen.width, (0.5f + (lane - 1.5f) * 0.45f * 0.575f) * Screen.height);
    }

    /// <summary>
    /// A Text2D prefab in the game's font (Data/Font.txt).
    /// </summary>
    public static GameObject TextPrefab()
    {
        // Made at the scene root and marked as an asset; InLevelMenus also gives it a disabled
        // MeshRenderer.
        return Art.Prefab(Text("text", null).gameObject);
    }

    static Text2D Text(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        Text2D text = go.AddComponent<Text2D>();
        // Each call reads Data/Font.txt again and builds a new font material, so no two texts
        // share one.
        text.fontConfig = Art.Data("Font.txt");
        text.material = new Material(Shader.Find("GUI/Text Shader"));
        text.material.name = "font";
        // The font's glyphs are 16 pixels high in a 256 x 128 texture (Font.txt).
        text.material.mainTexture = Texture("font", 256, 128);
        text.fontSize = 4;
        return text;
    }

    static Texture2D Texture(string name, int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.name = name;
        return texture;
    }

    /// <summary>
    /// The component is added before Art.Prefab marks the object, so it is part of the asset;
    /// callers get the component, not the GameObject.
    /// </summary>
    static T Prefab<T>(GameObject go) where T : Component
    {
        T component = go.AddComponent<T>();
        Art.Prefab(go);
        return component;
    }

    /// <summary>
    /// Like MenuScene.AddClips, but leaves playAutomatically as the Animation sets it; names must
    /// not be empty, since names[0] is read.
    /// </summary>
    static void AddClips(GameObject go, float length, params string[] names)
    {
        Animation animation = go.AddComponent<Animation>();
        foreach (string name in names)
        {
            animation.AddClip(Art.Clip(name, length), name);
        }
        animation.clip = animation[names[0]].clip;
    }

    static GameObject Player(MainController main)
    {
        GameObject player = Art.Quad("player");
        Art.Quad("Shadow", player.transform);
        GameObject sword = Art.Child(player, "sword");
        // The sword sits 0.4 to the right and 1 up in the player's local space; the trail built
        // below follows this transform.
        sword.transform.localPosition = new Vector3(0.4f, 1f, 0);
        // All 21 clips get the same 40-frame length, about 1.333 s.
        AddClips(player, kPlayerClipLength, playerClips);

        PlayerAnimator animator = player.AddComponent<PlayerAnimator>();
        // The animator's levelBuilder is the MainController itself.
        animator.levelBuilder = main;
        animator.config = Art.Data("PlayerAnimations.txt");
        animator.hitSounds = new AudioClip[] { Art.Sound("sword_hit1"), Art.Sound("sword_hit2") };
        animator.impactSounds = new AudioClip[] { Art.Sound("impact1"), Art.Sound("impact2") };
        GameObject blood = new GameObject("blood");
        animator.bloodTexture = blood.AddComponent<GUITexture>();
        animator.bloodTexture.texture = Art.Texture("blood");
        // The inset covers the whole 480 x 320 screen that Host.Start sets, in pixels.
        animator.bloodTexture.pixelInset = new Rect(0, 0, 480, 320);
        // The blood object becomes an asset after its GUITexture is set up; the animator holds
        // that component.
        Art.Prefab(blood);

        // Bones Bone00 to Bone05 follow the sword's past poses; the trail mesh is skinned to them.
        GameObject trail = new GameObject("sword_trail");
        for (int i = 0; i < 6; i++)
        {
            Art.Child(trail, "Bone0" + i);
        }
        Art.Quad("SwordTrail", trail.transform);
        animator.swordTrail = trail.AddComponent<SwordTrail>();
        animator.swordTrail.targetBone = sword.transform;
        return player;
    }

    static void BuildIcons(Icons icons)
    {
        icons.materialNote = Art.Material("note");
        icons.materialNoteFail = Art.Material("note_fail");
        icons.materialNoteSuccess = Art.Material("note_success");
        icons.materialNoteStar = Art.Material("note_star");
        // The same instance as materialNote, not a copy, so a change to either shows on both.
        icons.materialNoteEnemy = icons.materialNote;
        icons.materialsNoteReady = Materials("note_ready", 4);
        icons.materialsNoteStarReady = Materials("note_star_ready", 4);
        icons.pressCorrectSound = Art.Sound("note_pressed");
        icons.pressMissedSound = Art.Sound("note_missed");

        GameObject note = Art.Quad("note");
        // The glow quad is a child of the note, so the template carries it.
        note.AddComponent<GUINote>().glowMesh = Art.Quad("note_glow", note.transform);
        icons.templateHitIcon = Art.Prefab(note);
        icons.templateBrokenNote = BrokenNote();
        icons.templateLine = Line("line_green");
        icons.templateLineRed = Line("line_red");

        GameObject progress = new GameObject("line_progress");
        GUIProgressQuad progressQuad = progress.AddComponent<GUIProgressQuad>();
        // Icons lights streak % 8 + 1 of them, along the lane.
        progressQuad.guiQuads = new GameObject[8];
        for (int i = 0; i < progressQuad.guiQuads.Length; i++)
        {
            progressQuad.guiQuads[i] = Art.Quad("line_progress_quad", progress.transform);
            // z runs from -1.75 (i = 0) to 1.75 (i = 7) in steps of 0.5, centred on the parent;
            // all eight start hidden.
            progressQuad.guiQuads[i].transform.localPosition = new Vector3(0, 0, i * 0.5f - 1.75f);
            progressQuad.guiQuads[i].renderer.enabled = false;
        }
        icons.templateLineProgress = Art.Prefab(progress);

        GameObject arrow = new GameObject("tutorial_arrow");
        Art.Quad("tutorial_arrow_quad", arrow.transform);
        AddClips(arrow, 1f, "tutorial_arrow_bounce");
        // Set after AddClips has added the Animation, so the bounce clip loops.
        arrow.animation.wrapMode = WrapMode.Loop;
        // Prefab returns the InGameTutorialArrow, so the two side materials are set on the asset's
        // own component.
        icons.tutorialArrowPrefab = Prefab<InGameTutorialArrow>(arrow);
        icons.tutorialArrowPrefab.rightSideMaterial = Art.Material("tutorial_arrow_right");
        icons.tutorialArrowPrefab.leftSideMaterial = Art.Material("tutorial_arrow_left");
        icons.starPowerConePrefab = Prefab<StarPowerCone>(Art.Quad("star_cone"));

        GameObject streak = Text("streak_text", null).gameObject;
        // Parentless and placed in the GUI view at height 0.8, 4 along +z.
        streak.transform.position = new Vector3(0, 0.8f, 4);
        icons.streakInfoText = streak.GetComponent<Text2D>();
        icons.streakInfoTextAnimator = streak.AddComponent<InfoTextAnimator>();
        icons.streakInfoTextAnimator.animationScale = 0.5f;

        icons.guiStarPowerText = new GameObject("star_power").AddComponent<GUIStarPowerText>();
        icons.guiStarPowerText.guiStarPowerText = Art.Quad("star_power_text", icons.guiStarPowerText.transform);
        icons.guiStarPowerText.transform.position = new Vector3(0, 0.4f, 4);
        icons.guiMainPanel = MainPanel();

        // The chained assignment leaves maggot and icons.maggotIcons naming the same new
        // MaggotIcons.
        MaggotIcons maggot = icons.maggotIcons = new MaggotIcons();
        maggot.templateMaggotIcon = Art.Prefab(Art.Quad("dragon_body"));
        maggot.templateMaggotHead = Art.Prefab(Art.Quad("dragon_head"));
        // Shares the note's broken-note template rather than building a second one.
        maggot.templateBrokenNote = icons.templateBrokenNote;
        maggot.templateMaggotArrow = Art.Prefab(Art.Quad("dragon_arrow"));
        maggot.templateMaggotLine = Art.Prefab(Art.Quad("dragon_line"));
        maggot.templateMaggotLineRed = Art.Prefab(Art.Quad("dragon_line_red"));
        maggot.matMaggotArrowYellow = Art.Material("dragon_arrow_yellow");
        maggot.matMaggotArrowGreen = Art.Material("dragon_arrow_green");
        maggot.dragonStart = Art.Sound("dragon_start");
        maggot.dragonLoop = Art.Sound("dragon_loop");
        // The lanes' backdrop, which dims as the dragon comes near.
        maggot.matBackgroundGUI = Art.Quad("lanes_background");
        // At z 12 and scaled to 16 x 10, it lies behind the panel and the texts, which sit at z 4.
        maggot.matBackgroundGUI.transform.position = new Vector3(0, 0, 12);
        maggot.matBackgroundGUI.transform.localScale = new Vector3(16, 10, 1);
    }

    /// <summary>
    /// Names run name1 to nameN; a count of 0 gives an empty array.
    /// </summary>
    static Material[] Materials(string name, int count)
    {
        Material[] materials = new Material[count];
        for (int i = 0; i < count; i++)
        {
            materials[i] = Art.Material(name + (i + 1));
        }
        return materials;
    }

    /// <summary>
    /// A lane flash: a quad turned to lie along the lane, which Icons stretches 12 long.
    /// </summary>
    static GameObject Line(string name)
    {
        GameObject line = Art.Quad(name);
        // Turning 90 degrees about y puts the quad in the yz plane, with its local x along world
        // -z.
        line.transform.rotation = Quaternion.Euler(0, 90, 0);
        line.AddComponent<GUILine>();
        return Art.Prefab(line);
    }

    static GameObject BrokenNote()
    {
        GameObject broken = new GameObject("broken_note");
        GUIBrokenNote brokenNote = broken.AddComponent<GUIBrokenNote>();
        brokenNote.brokenPiecies = new GameObject[3];
        for (int i = 0; i < brokenNote.brokenPiecies.Length; i++)
        {
            brokenNote.brokenPiecies[i] = Art.Quad("broken_note_piece" + (i + 1), broken.transform);
            // The three pieces sit at x -0.2, 0 and 0.2 inside the broken note.
            brokenNote.brokenPiecies[i].transform.localPosition = new Vector3(i * 0.2f - 0.2f, 0, 0);
        }
        return Art.Prefab(broken);
    }

    /// <summary>
    /// The score panel at the top of the GUI view: blood bar, three power lamps, the multiplier
    /// badges with their animation, and the score.
    /// </summary>
    static GUIMainPanel MainPanel()
    {
        GameObject panelObject = Art.Quad("main_panel");
        panelObject.transform.position = new Vector3(0, 1.5f, 4);
        // Children inherit this scale: the score's local y of 0.15 below ends up 0.15 * 0.6 = 0.09
        // above the panel's centre in world units.
        panelObject.transform.localScale = new Vector3(3, 0.6f, 1);
        GUIMainPanel panel = panelObject.AddComponent<GUIMainPanel>();
        panel.guiMainPanelBlood = Art.Quad("main_panel_blood", panelObject.transform);
        // Three counter quads; the off and on materials below are each created once for all of
        // them.
        panel.guiMainPanelCounter = new GameObject[3];
        for (int i = 0; i < panel.guiMainPanelCounter.Length; i++)
        {
            panel.guiMainPanelCounter[i] = Art.Quad("main_panel_counter" + (i + 1), panelObject.transform);
        }
        panel.guiMainPanelCounterMaterialOff = Art.Material("main_panel_counter_off");
        panel.guiMainPanelCounterMaterialOn = Art.Material("main_panel_counter_on");
        panel.guiMainPanelMultiplier_x2 = Art.Quad("main_panel_x2", panelObject.transform);
        panel.guiMainPanelMultiplier_x3 = Art.Quad("main_panel_x3", panelObject.transform);
        panel.guiMainPanelMultiplier_x4 = Art.Quad("main_panel_x4", panelObject.transform);
        panel.guiMainPanelScore = Text("main_panel_score", panelObject.transform);
        panel.guiMainPanelScore.transform.localPosition = new Vector3(0, 0.15f, 0);

        // Not parented to the panel, so it keeps its own unscaled position at y 0.5 in the GUI
        // view.
        GameObject scoreFactor = new GameObject("score_factor");
        scoreFactor.transform.position = new Vector3(0, 0.5f, 4);
        Art.Quad("score_factor_quad", scoreFactor.transform);
        AddClips(scoreFactor, 1f, "score_factor_pop");
        panel.scoreFactorAnimation = scoreFactor.AddComponent<GUIScoreFactor>();
        panel.scoreFactorAnimation.textures = new Texture[] { Art.Texture("score_x2"), Art.Texture("score_x3"), Art.Texture("score_x4") };
        return panel;
    }
}
