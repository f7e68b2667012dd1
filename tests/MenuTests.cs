using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1 to 11: the Menu scene as a player meets it, from the logo to a level's load.
/// </summary>
public class MenuTests : GameTest
{
    static string Stage()
    {
        return typeof(MenuController).GetField("stage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<MenuController>()).ToString();
    }

    // The menu with its logo tapped away.
    static void Open()
    {
        Load("Menu");
        Tap(240, 160);
        Wait(0.5f);
    }

    // From the main menu through a mode button and a difficulty button to the chapter chooser.
    static void ToChooser(float modeX, float modeY, float difficultyX, float difficultyY)
    {
        Tap(modeX, modeY);
        Wait(1.2f);
        Tap(difficultyX, difficultyY);
        Wait(1.8f);
    }

    static float Scroll()
    {
        return -GameObject.Find("chapter1").transform.localPosition.x / 0.004f;
    }

    static ScreenItem Item(string name)
    {
        return Driver.Visible().FirstOrDefault(i => i.name == name);
    }

    static Vector3 CameraPosition()
    {
        return Find<MenuCameraAnimator>().transform.position;
    }

    // Job 1: the logo shows with its sound; a tap closes it without reaching the menu button under it.
    [Fact]
    public void LogoShowsAndATapClosesIt()
    {
        Load("Menu");
        Wait(1);
        Assert.NotNull(Item("logo_screen"));
        Assert.Equal(new[] { "logo_start" }, Driver.Heard);
        Tap(90, 72);
        Wait(1.2f);
        Assert.Null(Item("logo_screen"));
        Assert.Equal(new[] { "logo_start", "click", "logo_end" }, Driver.Heard);
        Assert.Equal("MainMenu", Stage());
        Tap(90, 72);
        Wait(1.2f);
        Assert.Equal("Difficulty_Init", Stage());
    }

    // Job 1 rules: secondary audio is muted while the logo shows and unmuted when it closes; 6 s
    // close it without a click; a later menu load shows no logo, sounds nothing and takes taps.
    [Fact]
    public void LogoMutesSecondaryClosesAfterSixSecondsAndShowsOnce()
    {
        Load("Menu");
        AudioSource loop = AudioPlayer.GetInstance().PlayLoop(Art.Sound("loop"), 1);
        Wait(5.9f);
        Assert.True(loop.mute);
        Assert.NotNull(Item("logo_screen"));
        Wait(0.2f);
        Assert.False(loop.mute);
        Assert.Null(Item("logo_screen"));
        Assert.Equal(new[] { "loop", "logo_start", "logo_end" }, Driver.Heard);

        Load("Menu");
        Wait(1);
        Tap(90, 72);
        Wait(1.2f);
        Assert.Null(Item("logo_screen"));
        Assert.Equal(1, Driver.Heard.Count(h => h == "logo_end"));
        Assert.Equal("Difficulty_Init", Stage());
    }

    // Job 2: Story, Expert, chapter 1: the loading clip plays forwards, then Level 1 loads in story mode.
    [Fact]
    public void StoryPathLoadsTheChapter()
    {
        GameSettings.GetInstance().challengeMode = true;
        Open();
        ToChooser(90, 72, 287, 87);
        Tap(210, 160);
        AnimationState loading = GameObject.Find("loading").animation["Take 001"];
        Assert.True(loading.enabled);
        Assert.Equal(1, loading.speed);
        Wait(0.5f);
        Assert.False(Printed("Scene: Level 1"));
        Wait(1);
        Assert.True(Printed("Scene: Level 1"));
        GameSettings settings = GameSettings.GetInstance();
        Assert.Equal(new object[] { 2, 1, false }, new object[] { settings.difficultyLevel, settings.levelIndex, settings.challengeMode });
    }

    // Job 2 rule: with no progress saved, chapter 2 is locked and ignores the tap, in story and
    // in infinite mode.
    [Fact]
    public void LockedChapterIgnoresTheTap()
    {
        Open();
        ToChooser(90, 72, 175, 80);
        Tap(450, 160);
        Wait(1.5f);
        Assert.Equal("LevelChooser_Popup", Stage());
        Key(KeyCode.Escape);
        Wait(1.2f);
        Key(KeyCode.Escape);
        Wait(1.2f);
        ToChooser(250, 80, 175, 80);
        Tap(450, 160);
        Wait(1.5f);
        Assert.Equal("LevelChooser_Popup_Infinite", Stage());
        Assert.DoesNotContain(Driver.Printed, line => line.StartsWith("Scene: Level"));
    }

    // Job 3: Infinite, Hard, chapter 1 loads Level 1 in challenge mode.
    [Fact]
    public void InfinitePathLoadsInChallengeMode()
    {
        Open();
        ToChooser(250, 80, 395, 87);
        Tap(210, 160);
        Wait(1.5f);
        Assert.True(Printed("Scene: Level 1"));
        GameSettings settings = GameSettings.GetInstance();
        Assert.Equal(new object[] { 3, 1, true }, new object[] { settings.difficultyLevel, settings.levelIndex, settings.challengeMode });
    }

    // Job 4: the Back button on the difficulty screen returns to the main menu.
    [Fact]
    public void BackReturnsFromDifficulty()
    {
        Open();
        Tap(90, 72);
        Wait(1.2f);
        Tap(60, 140);
        Wait(1.2f);
        Assert.Equal("MainMenu", Stage());
    }

    // Job 4 rules: each other Back path, by rect and by Escape, keeps the mode; Escape on the
    // main menu quits, and only there.
    [Fact]
    public void EachBackPathReturnsOneScreen()
    {
        Open();
        ToChooser(90, 72, 175, 80);
        Tap(60, 25);
        Wait(1.2f);
        Assert.Equal("Difficulty_Init", Stage());
        Tap(175, 80);
        Wait(1.8f);
        Key(KeyCode.Escape);
        Wait(1.2f);
        Assert.Equal("Difficulty_Init", Stage());
        Key(KeyCode.Escape);
        Wait(1.2f);
        Assert.Equal("MainMenu", Stage());
        ToChooser(250, 80, 175, 80);
        Tap(60, 25);
        Wait(1.2f);
        Assert.Equal("Difficulty_Init_Infinite", Stage());
        Key(KeyCode.Escape);
        Wait(1.2f);
        Assert.Equal("MainMenu", Stage());
        Tap(390, 92);
        Wait(1.2f);
        Key(KeyCode.Escape);
        Wait(1.2f);
        Assert.Equal("MainMenu", Stage());
        Assert.False(Printed("Quit"));
        Key(KeyCode.Escape);
        Assert.True(Printed("Quit"));
    }

    // Job 5: a drag moves the strip, and a tap picks the chapter where it now lies.
    [Fact]
    public void DragMovesTheChaptersAndATapPicksOne()
    {
        PlayerPrefs.SetInt("LevelsUnlocked", 2);
        Open();
        ToChooser(90, 72, 175, 80);
        Driver.PointerDown(400, 160);
        Driver.Step(Host.kFrame);
        Driver.PointerMove(300, 160);
        Wait(1);
        Driver.PointerUp();
        Wait(1);
        Assert.InRange(Scroll(), -100 / 480f * 281 - 2, -100 / 480f * 281);
        Tap(350, 160);
        Wait(1.5f);
        Assert.True(Printed("Scene: Level 2"));
    }

    // Job 5 rules: a tap that moved more than 10 px picks nothing; a fling keeps moving and slows; past 0 or -1800 the strip springs back; a tap that moved 8 px picks.
    [Fact]
    public void FlingSlowsOvershootSpringsBackAndOnlyShortTapsPick()
    {
        PlayerPrefs.SetInt("LevelsUnlocked", 10);
        Open();
        ToChooser(90, 72, 175, 80);
        Driver.PointerDown(210, 160);
        Driver.Step(Host.kFrame);
        Driver.PointerMove(225, 160);
        Driver.PointerUp();
        Wait(1);
        Assert.Equal(0, Scroll(), 1);

        Drag(100, 400);
        Assert.True(Scroll() > 0);
        Wait(2);
        Assert.Equal(0, Scroll(), 1);

        Drag(400, 200);
        float released = Scroll();
        Driver.Step(Host.kFrame);
        float first = Scroll() - released;
        Wait(0.5f);
        float before = Scroll();
        Driver.Step(Host.kFrame);
        Assert.True(first < 0 && Scroll() - before < 0 && Scroll() - before > first / 2);
        for (int i = 0; i < 3; i++)
        {
            Drag(470, 10);
            Wait(0.2f);
        }
        Assert.True(Scroll() < -1800);
        Wait(2);
        Assert.Equal(-1800, Scroll(), 1);

        Driver.PointerDown(210, 160);
        Driver.Step(Host.kFrame);
        Driver.PointerMove(218, 160);
        Driver.PointerUp();
        Wait(1.5f);
        Assert.True(Printed("Scene: Level 10"));
        Assert.DoesNotContain(Driver.Printed, line => line.StartsWith("Scene: Level 1") && line != "Scene: Level 10");
    }

    // A quick drag in two moves, released on the next frame.
    static void Drag(float fromX, float toX)
    {
        Driver.PointerDown(fromX, 160);
        Driver.Step(Host.kFrame);
        Driver.PointerMove((fromX + toX) / 2, 160);
        Driver.Step(Host.kFrame);
        Driver.PointerMove(toX, 160);
        Driver.Step(Host.kFrame);
        Driver.PointerUp();
        Driver.Step(Host.kFrame);
    }

    // Job 6: six help pages, right half forward, left half back with the clip reversed at 4x.
    [Fact]
    public void HelpPagesTurnBothWays()
    {
        Open();
        Tap(390, 92);
        Wait(1.2f);
        foreach (string page in new[] { "Second", "Third", "Fourth", "Fifth", "Sixth", "Sixth" })
        {
            Tap(360, 120);
            Wait(1);
            Assert.Equal("About_Init_" + page + "_Stage", Stage());
        }
        Tap(100, 120);
        AnimationState clip = Find<MenuController>().animation["about_sixth_stage"];
        Assert.True(clip.enabled && clip.speed == -4);
        Wait(0.2f);
        Assert.False(clip.enabled);
        Assert.Equal("About_Init_Fifth_Stage", Stage());
    }

    // Job 6 rules: the 2x marker shows leaving page 2 and fades on page 3; the glove punches;
    // page 1 ignores the left half; the bottom strip opens the studio page; the top-right quarter
    // returns to the menu.
    [Fact]
    public void HelpMarkerGloveStudioPageAndReturn()
    {
        Open();
        Tap(390, 92);
        Transform glove = GameObject.Find("help_glove").transform;
        float reach = 0;
        int rests = 0;
        for (int i = 0; i < 135; i++)
        {
            Driver.Step(Host.kFrame);
            reach = Mathf.Max(reach, glove.localPosition.x);
            rests += glove.localPosition.x == 0 ? 1 : 0;
        }
        Assert.True(reach > 0.02f && rests > 100);
        Tap(100, 120);
        Wait(1);
        Assert.Equal("About_Init_First_Stage", Stage());
        Tap(360, 120);
        Wait(1);
        Assert.Equal(0, Item("help_x2").color.a);
        Tap(360, 120);
        Wait(0.3f);
        Assert.Equal(1, Item("help_x2").color.a);
        Wait(0.7f);
        Assert.InRange(Item("help_x2").color.a, 0.1f, 0.9f);
        Wait(1);
        Assert.Equal(0, Item("help_x2").color.a);
        Assert.False(Printed("OpenURL: http://www.studio.example"));
        Tap(100, 20);
        Assert.True(Printed("OpenURL: http://www.studio.example"));
        Wait(1);
        Tap(360, 280);
        Wait(1.2f);
        Assert.Equal("MainMenu", Stage());
    }

    // Job 7: the music icon mutes all audio, shifts its texture, and the level starts muted.
    [Fact]
    public void MusicToggleMutesIntoTheLevel()
    {
        Open();
        Tap(450, 290);
        Assert.True(AudioPlayer.muteAll);
        Assert.Equal(-0.112f, GameObject.Find("sound_on").renderer.sharedMaterial.mainTextureOffset.x);
        ToChooser(90, 72, 175, 80);
        Tap(210, 160);
        Wait(1.5f);
        Assert.True(Printed("Scene: Level 1"));
        Wait(1);
        Assert.DoesNotContain("music_level1", Driver.Heard);
        Assert.True(AudioPlayer.GetInstance().gameObject.GetComponents<AudioSource>().All(source => source.mute));
    }

    // Job 7 rules: the icon works on the difficulty and chooser screens too and unmutes; a
    // later menu load shows the muted icon.
    [Fact]
    public void MusicToggleOnEveryScreenAndAfterReload()
    {
        Open();
        Tap(90, 72);
        Wait(1.2f);
        Tap(450, 290);
        Assert.True(AudioPlayer.muteAll);
        Tap(175, 80);
        Wait(1.8f);
        Tap(450, 290);
        Assert.False(AudioPlayer.muteAll);
        Assert.Equal(0, GameObject.Find("sound_on").renderer.sharedMaterial.mainTextureOffset.x);
        Wait(1);
        Tap(450, 290);
        Assert.True(AudioPlayer.muteAll);
        Assert.Equal("LevelChooser_Popup", Stage());
        Load("Menu");
        Driver.Step(Host.kFrame);
        Assert.Equal(-0.112f, GameObject.Find("sound_on").renderer.sharedMaterial.mainTextureOffset.x);
    }

    static string[] Textures(params string[] names)
    {
        return names.Select(name => Item(name) == null ? null : Item(name).texture).ToArray();
    }

    // Job 8: LevelsUnlocked and LevelCompDiff<N> show as chapter materials and bowls.
    [Fact]
    public void ProgressShowsOnChaptersAndBowls()
    {
        PlayerPrefs.SetInt("LevelsUnlocked", 3);
        PlayerPrefs.SetInt("LevelCompDiff1", 2);
        PlayerPrefs.SetInt("LevelCompDiff2", 0);
        Load("Menu");
        Driver.Step(Host.kFrame);
        Assert.Equal(new[] { "chapter_unlocked", "chapter_unlocked", "chapter_unlocked", "chapter_locked", "chapter_locked" }, Textures("chapter1", "chapter2", "chapter3", "chapter4", "chapter10"));
        Assert.Equal(new[] { "bowl_full", "bowl_full", "bowl_full", "bowl_full", "bowl_empty", "bowl_empty", "bowl_empty", "bowl_empty", "bowl_empty", null },
            Textures("chapter1_bowl1", "chapter1_bowl2", "chapter1_bowl3", "chapter2_bowl1", "chapter2_bowl2", "chapter2_bowl3", "chapter3_bowl1", "chapter3_bowl2", "chapter3_bowl3", "chapter4_bowl1"));
    }

    // Job 8 rules: a too large LevelsUnlocked is clamped with an error; two medals and skulls.
    [Fact]
    public void TooManyUnlockedIsClampedAndEachBowlKindShows()
    {
        PlayerPrefs.SetInt("LevelsUnlocked", 12);
        PlayerPrefs.SetInt("LevelCompDiff1", 1);
        PlayerPrefs.SetInt("LevelCompDiff10", 3);
        Load("Menu");
        Driver.Step(Host.kFrame);
        Assert.True(Printed("Error: trying to unlock too much levels! unlocking 12 out of 10."));
        Assert.Equal(new[] { "chapter_unlocked", "bowl_full", "bowl_full", "bowl_empty", "bowl_skull", "bowl_skull", "bowl_skull" },
            Textures("chapter10", "chapter1_bowl1", "chapter1_bowl2", "chapter1_bowl3", "chapter10_bowl1", "chapter10_bowl2", "chapter10_bowl3"));
    }

    // Job 9: the lite badge is drawn and opens the store; only medium can be picked.
    [Fact]
    public void LiteBadgeOpensStoreAndOnlyMediumPicks()
    {
        Scenes.lite = true;
        Open();
        Assert.NotNull(Item("lite_badge"));
        Tap(240, 15);
        Assert.True(Printed("OpenURL: https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER"));
        Tap(90, 72);
        Wait(1.2f);
        foreach (float x in new[] { 55f, 287f, 395f })
        {
            Tap(x, 80);
            Wait(1.2f);
            Assert.Equal("Difficulty_Init", Stage());
        }
        Tap(175, 80);
        Wait(1.8f);
        Tap(210, 160);
        Wait(0.2f);
        Assert.Null(Item("lite_badge"));
        Wait(1.3f);
        Assert.Equal(1, GameSettings.GetInstance().difficultyLevel);
    }

    // Job 9 rule: the full edition draws no badge and its place opens nothing.
    [Fact]
    public void FullEditionHasNoBadge()
    {
        Open();
        Tap(240, 15);
        Assert.Null(Item("lite_badge"));
        Assert.DoesNotContain(Driver.Printed, line => line.StartsWith("OpenURL"));
    }

    // Job 10: a menu click eases the camera to another viewpoint and swaps the run loop; help
    // uses viewpoint 0, where the logo slides away, and the logo comes back after.
    [Fact]
    public void MenuClicksMoveTheCameraAndSwapTheRunLoop()
    {
        Open();
        Animation character = GameObject.Find("player").animation;
        Assert.Equal(new Vector3(-4, 1.5f, -6), CameraPosition());
        Assert.True(character["RunHigh"].enabled && !character["RunLow"].enabled);
        Tap(390, 92);
        Wait(0.2f);
        Assert.InRange(CameraPosition().x, -3.9f, -0.1f);
        Assert.Contains("camera_move", Driver.Heard);
        Wait(1);
        Assert.Equal(new Vector3(0, 2, -10), CameraPosition());
        Assert.Equal(new Vector3(-40, 3, 4), GameObject.Find("logo").transform.position);
        Assert.True(character["RunLow"].enabled && !character["RunHigh"].enabled);
        Key(KeyCode.Escape);
        Wait(1);
        Assert.Equal(new Vector3(0, 3, 4), GameObject.Find("logo").transform.position);
        Assert.True(character["RunHigh"].enabled && !character["RunLow"].enabled);
    }

    // Job 10 rules: each click picks a viewpoint other than the current one and never 0; the
    // character plays a variation from time to time and returns to its run loop.
    [Fact]
    public void CameraNeverRepeatsAViewpointAndCharacterVaries()
    {
        Open();
        Vector3 last = CameraPosition();
        for (int i = 0; i < 8; i++)
        {
            Tap(i % 2 == 0 ? 90 : 60, i % 2 == 0 ? 72 : 140);
            Wait(1.2f);
            Assert.NotEqual(last, CameraPosition());
            Assert.NotEqual(new Vector3(0, 2, -10), CameraPosition());
            last = CameraPosition();
        }
        Animation character = GameObject.Find("player").animation;
        System.Collections.Generic.HashSet<string> played = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 30 * 70; i++)
        {
            Driver.Step(Host.kFrame);
            played.UnionWith(character.Cast<AnimationState>().Where(state => state.enabled && state.weight == 1).Select(state => state.name));
        }
        Assert.True(played.Contains("Taunt") || played.Contains("Stretch"));
        Assert.True(character["RunHigh"].enabled || character["RunLow"].enabled);
    }

    // Job 11: on a desktop the flames and smoke scroll their textures, the particles are pre-run
    // 5 s, player and flames show, and a 3:2 background keeps its scale.
    [Fact]
    public void MenuDressingOnDesktop()
    {
        Load("Menu");
        Wait(3);
        Assert.Equal(Time.time / -6, GameObject.Find("flames").renderer.sharedMaterial.mainTextureOffset.x, 4);
        Assert.Equal(new Vector2(Time.time / -3.5f, Time.time / -2.5f), GameObject.Find("smoke").renderer.sharedMaterial.mainTextureOffset);
        Assert.Equal(new[] { 5f, 5f }, Find<MenuParticle_BackwardComp>().particles.Select(p => p.active ? p.particleEmitter.simulated : 0));
        Assert.NotNull(Item("player"));
        Assert.NotNull(Item("flames"));
        Assert.Equal(new Vector3(1, 1, 0.5f), GameObject.Find("background").transform.localScale);
    }

    // Job 11 rules: Android hides particles, player and flames and still takes menu clicks; an early
    // iPhone hides only the particles, a later one keeps them; a wider screen widens the background.
    [Fact]
    public void MenuDressingOnPhones()
    {
        Driver.SetPlatform(RuntimePlatform.Android);
        Open();
        Assert.Equal(new[] { false, false }, Find<MenuParticle_BackwardComp>().particles.Select(p => p.active || p.particleEmitter.simulated > 0));
        Assert.Null(Item("player"));
        Assert.Null(Item("flames"));
        Tap(90, 72);
        Wait(1.2f);
        Assert.Equal("Difficulty_Init", Stage());
        foreach (iPhoneGeneration generation in new[] { iPhoneGeneration.iPhone3G, iPhoneGeneration.Unknown })
        {
            Driver.SetPlatform(RuntimePlatform.IPhonePlayer);
            Driver.SetGeneration(generation);
            Driver.SetScreen(960, 480);
            Load("Menu");
            Driver.Step(Host.kFrame);
            Assert.Equal(generation != iPhoneGeneration.iPhone3G, Find<MenuParticle_BackwardComp>().particles[0].active);
            Assert.NotNull(Item("player"));
            Assert.Equal(4 / 3f, GameObject.Find("background").transform.localScale.x, 4);
        }
    }
}
