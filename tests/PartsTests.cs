/*
 * Checks the scene parts through the game's scenes and through small scenes registered on the
 * driver: audio, loading and panel clips, tap effects, text and digit layout, and autoplay. Each
 * test loads a scene, moves time on with Step or Wait, then reads back object state, shown names,
 * printed lines and heard clip names. Find reads objects of the loaded scene, so references are
 * fetched again after each Load. RegisterScene tests build their objects in a callback and keep
 * them in captured locals for the asserts after Load.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 23 to 27: the parts the scenes use (audio, loading clips and panels, effects, text,
/// autoplay), on the example's scenes or on objects built as a scene builds them.
/// </summary>
public class PartsTests : GameTest
{
    /// <summary>
    /// Loads a level, gives it 0.2 s to start, and returns the icon set held by its MainController,
    /// which holds the templates and prefabs the effect tests spawn.
    /// </summary>
    static Icons LevelIcons(string level)
    {
        Load(level);
        Wait(0.2f);
        return Find<MainController>().icons;
    }

    /// <summary>
    /// The cast needs a GameObject template; a component template would make the cast throw.
    /// </summary>
    static GameObject Spawn(Object template)
    {
        return (GameObject)Object.Instantiate(template);
    }

    // Job 23: one-shots and loops are heard, mute all silences them and holds in the next scene, stop all stops.
    [Fact]
    public void AudioPlayerPlaysMutesAcrossScenesAndStops()
    {
        // Level 3 starts two loops, the level music and rain, which are later counted as the two
        // looping sources.
        Load("Level 3");
        Wait(0.2f);
        AudioPlayer audio = AudioPlayer.GetInstance();
        Assert.Contains("music_level3", Driver.Heard);
        Assert.Contains("rain", Driver.Heard);
        AudioClip ping = new AudioClip("ping", 1);
        audio.PlaySingle(ping, 1);
        Assert.Contains("ping", Driver.Heard);

        // Heard is cleared only after muting, so the one-shots played while muted, before and
        // after the scene change, must add nothing.
        audio.MuteAll(true);
        Driver.Heard.Clear();
        audio.PlaySingle(ping, 1);
        Load("Level 6");
        Wait(0.2f);
        // The instance is fetched again after loading Level 6, and the mute must still be set on
        // it.
        audio = AudioPlayer.GetInstance();
        audio.PlaySingle(ping, 1);
        Assert.True(audio.IsMuted());
        Assert.Empty(Driver.Heard);
        AudioSource[] loops = audio.gameObject.GetComponents<AudioSource>().Where(s => s.loop).ToArray();
        Assert.Equal(2, loops.Length);
        // Muted loops keep playing, so unmuting brings them back without restarting them.
        Assert.All(loops, s => Assert.True(s.mute && s.isPlaying));

        audio.MuteAll(false);
        Assert.All(loops, s => Assert.False(s.mute));
        audio.StopAll();
        Assert.All(audio.gameObject.GetComponents<AudioSource>(), s => Assert.False(s.isPlaying));
    }

    // Job 23 rule: secondary mute silences the loops but not one-shots; unmuting restores the global mute, not sound.
    [Fact]
    public void SecondaryMuteKeepsOneShotsAndGlobalMute()
    {
        Load("Level 2");
        Wait(0.2f);
        AudioPlayer audio = AudioPlayer.GetInstance();
        // Single requires Level 2 to have exactly one looping source, its music.
        AudioSource music = audio.gameObject.GetComponents<AudioSource>().Single(s => s.loop);
        audio.MuteSecondary();
        Assert.True(music.mute);
        audio.PlaySingle(new AudioClip("ping", 1), 1);
        Assert.Contains("ping", Driver.Heard);
        audio.UnmuteSecondary();
        Assert.False(music.mute);

        // With the global mute on, muting and unmuting the secondary group must leave the music
        // muted.
        audio.MuteAll(true);
        audio.MuteSecondary();
        audio.UnmuteSecondary();
        Assert.True(music.mute);
        // A loop started while globally muted comes back already muted and is never heard.
        Assert.True(audio.PlayLoop(new AudioClip("loop", 1), 1).mute);
        Assert.DoesNotContain("loop", Driver.Heard);
    }

    // Job 24: the level's loading clip runs backwards with its tip hidden; the pause panel plays in real
    // time while game time stands still; leaving plays the loading clip forwards, then the menu hides its tip.
    [Fact]
    public void LoadingClipsAndPausePanelPlayInRealTime()
    {
        Load("Level 2");
        Wait(0.3f);
        GameObject loading = Find<LoadingInGameAnimationController>().gameObject;
        AnimationState take = loading.animation["Take 001"];
        // Speed -1 plays the clip backwards; after about 0.3 s its time sits near 0.7, which fits
        // a run that started at the clip's end.
        Assert.Equal(-1f, take.speed);
        Assert.InRange(take.time, 0.6f, 0.8f);
        Assert.False(loading.transform.Find("loading_text01").gameObject.active);
        // The tip's material stays on render queue 5000 even while hidden.
        Assert.Equal(5000, loading.transform.Find("loading_text01").renderer.sharedMaterial.renderQueue);

        Tap(240, 50);
        PauseMenu pause = Find<PauseMenu>();
        AnimationState panel = pause.pausePanel.animation["pause_panel"];
        // The pause tap stops game time, so any further movement of the panel clip comes from real
        // time.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pause.pausePanel.renderer.enabled);
        float shown = panel.time;
        Driver.Step(0.2f);
        // One 0.2 s step moves the panel clip 0.2 s although Time.timeScale is 0.
        Near(shown + 0.2f, panel.time);
        Wait(0.5f);
        // After another 0.5 s the time stops at 0.5 instead of going past it, and the panel stays
        // shown while paused.
        Near(0.5f, panel.time);
        Assert.True(pause.pausePanel.renderer.enabled);

        Tap(390, 70);
        AnimationState leave = pause.loadingAnimation.animation["Take 001"];
        float left = leave.time;
        Driver.Step(0.5f);
        Near(left + 0.5f, leave.time);
        Wait(0.6f);
        // The leave tap must end in the Menu scene, checked through its printed line; the menu's
        // loading object is read one frame later.
        Assert.True(Printed("Scene: Menu"));
        Driver.Step(Host.kFrame);
        GameObject menuLoading = Find<MenuController>().loadingAnimation;
        Assert.False(menuLoading.transform.Find("loading_text01").gameObject.active);
        Assert.Equal(5000, menuLoading.transform.Find("loading_quad").renderer.sharedMaterial.renderQueue);
    }

    // Job 24 rules: last and first frame, speed and hide at the end while paused, a loop wraps, the
    // loading clip reversed, and a resumed pause panel hides once its clip is over.
    [Fact]
    public void SamplersSampleEndsKeepSpeedHideAndReverse()
    {
        Load("Level 2");
        Wait(0.8f);
        Tap(240, 50);
        PauseMenu pause = Find<PauseMenu>();
        InGameAnimationSampler lost = pause.lostPanel;
        AnimationState state = lost.animation["lost_panel"];
        // Sampling the last frame puts the time at 0.5, the clip's length, and shows the panel.
        lost.SampleLastFrame();
        Near(0.5f, state.time);
        Assert.True(lost.renderer.enabled);
        lost.SampleFirstFrame();
        Near(0f, state.time);
        lost.EnableSamplingAndPlay(true);
        lost.SetAnimationSpeed(2);
        Driver.Step(0.1f);
        // At speed 2, a 0.1 s step moves the clip 0.2 s.
        Near(0.2f, state.time);
        lost.HideOnAnimationEnd(true);
        Driver.Step(0.1f);
        Assert.True(lost.renderer.enabled);
        Driver.Step(0.1f);
        // With hiding on, the step that brings the time to 0.4 keeps the panel shown; the next
        // reaches the 0.5 end and hides it.
        Assert.False(lost.renderer.enabled);
        lost.animation.wrapMode = WrapMode.Loop;
        lost.EnableSamplingAndPlay(true);
        Driver.Step(0.6f);
        // With Loop wrap mode the 0.6 s step must bring the time back inside the clip, near 0.1,
        // instead of holding at the end.
        Near(0.1f, state.time);

        InGameLoadingAnimationSampler loading = pause.loadingAnimation;
        AnimationState take = loading.animation["Take 001"];
        loading.EnableSamplingAndPlayReversed(true);
        Driver.Step(0.25f);
        // Reversed play starts from the end: 0.25 s later the time is 0.75.
        Near(0.75f, take.time);
        Driver.Step(1f);
        Near(0f, take.time);
        // After running down to 0 the clip state is disabled, not wrapped.
        Assert.False(take.enabled);

        // The resume tap restores time scale 1, and the panel is hidden once its clip is over.
        Tap(90, 70);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pause.pausePanel.renderer.enabled);
    }

    // Job 25: what a tap spawns fades and goes: the lane flash, the progress quads, the broken note and the click marker.
    [Fact]
    public void TapEffectsFadeAndGo()
    {
        Icons icons = LevelIcons("Level 2");
        GameObject line = Spawn(icons.templateLine);
        GUIBrokenNote broken = Spawn(icons.templateBrokenNote).GetComponent<GUIBrokenNote>();
        GUIProgressQuad progress = Spawn(icons.templateLineProgress).GetComponent<GUIProgressQuad>();
        progress.InitQuads(3);
        // Only the three requested quads are enabled; guiQuads holds more, as index 7 is read
        // later.
        Assert.Equal(3, progress.guiQuads.Count(q => q.renderer.enabled));
        Transform piece = broken.brokenPiecies[0].transform;
        float top = piece.position.y;
        Driver.Step(0.25f);
        // The lane flash is at half alpha a quarter second in.
        Near(0.5f, line.renderer.sharedMaterial.color.a);
        // The first progress quad is still opaque at 0.25 s, while the third reaches half alpha at
        // 0.375 s, so the quads fade one after another.
        Near(1f, progress.guiQuads[0].renderer.sharedMaterial.color.a);
        // A broken piece falls below its start and grows to about 1.35 to 1.6 times its size.
        Assert.True(piece.position.y < top);
        Assert.InRange(piece.localScale.x, 1.35f, 1.6f);
        Driver.Step(0.125f);
        Near(0.5f, progress.guiQuads[2].renderer.sharedMaterial.color.a);
        Driver.Step(0.125f);
        // UnityEngine.Object converts to false once destroyed, so by 0.5 s the flash, the progress
        // object and its quads are all gone.
        Assert.False(line || progress || progress.guiQuads[7]);
        // The broken note outlives the other effects and is gone only after a further 0.6 s.
        Assert.True(broken);
        Wait(0.6f);
        Assert.False(broken);

        ClickTracker tracker = Find<ClickTracker>();
        Driver.PointerDown(150, 200);
        Driver.Step(Host.kFrame);
        ClickObject click = Find<ClickObject>();
        // The marker spawned by the press is parented to the tracker and starts at scale 0.12.
        Assert.Equal(tracker.transform, click.transform.parent);
        Near(0.12f, click.transform.localScale.x);
        Driver.PointerMove(100, 250);
        Driver.Step(Host.kFrame);
        Ray ray = tracker.guiCamera.ScreenPointToRay(new Vector3(100, 250, 0));
        // While the pointer moves, the marker sits 0.5 units along the GUI camera's ray through
        // the pointer.
        Near(0f, (click.transform.position - (ray.origin + ray.direction * 0.5f)).magnitude);
        Driver.PointerUp();
        Driver.Step(Host.kFrame);
        Driver.Step(0.1f);
        // After release the marker stays opaque for 0.1 s, is at half alpha by 0.4 s, and is
        // destroyed by 0.8 s.
        Near(1f, click.renderer.sharedMaterial.color.a);
        Driver.Step(0.3f);
        Near(0.5f, click.renderer.sharedMaterial.color.a);
        Driver.Step(0.4f);
        Assert.False(click);

        ClickTracker.SimulateClick(new Vector2(40, 40));
        Driver.Step(0.4f);
        // A simulated click makes a marker that fades on the same timeline as a released one.
        Near(0.5f, Find<ClickObject>().renderer.sharedMaterial.color.a);
    }

    // Job 25: the multiplier badge pops and hides, star cones fade and go, tutorial arrows take their
    // side's strip, the streak text swells and settles.
    [Fact]
    public void ScoreStarArrowAndStreakEffects()
    {
        Icons icons = LevelIcons("Level 2");
        GUIScoreFactor factor = icons.guiMainPanel.scoreFactorAnimation;
        Assert.False(factor.gameObject.active);
        factor.Play(3);
        Driver.Step(Host.kFrame);
        // The badge turns active only on the frame after Play, and its texture names the factor
        // passed in, here score_x3.
        Assert.True(factor.gameObject.active);
        Assert.Equal("score_x3", factor.GetComponentInChildren<Renderer>().sharedMaterial.mainTexture.name);
        Driver.Step(1.1f);
        Driver.Step(Host.kFrame);
        // About 1.1 s later the badge is inactive again.
        Assert.False(factor.gameObject.active);

        GameObject note = new GameObject("note");
        StarPowerCone.Spawn(icons.starPowerConePrefab, note.transform, true, 3, true);
        // The first call adds ten cones under the note, the second only two more.
        Assert.Equal(10, note.GetComponentsInChildren<StarPowerCone>().Length);
        StarPowerCone.Spawn(icons.starPowerConePrefab, note.transform, false, 0, false);
        Assert.Equal(12, note.GetComponentsInChildren<StarPowerCone>().Length);
        Driver.Step(0.1f);
        Material cone = note.GetComponentInChildren<StarPowerCone>().renderer.sharedMaterial;
        // A tenth of a second in, each cone is tinted below full red and its texture has scrolled
        // to a negative x offset.
        Assert.True(cone.color.r < 1 && cone.mainTextureOffset.x < 0);
        Driver.Step(1f);
        Driver.Step(Host.kFrame);
        // After a second more every cone under the note has been removed.
        Assert.Empty(note.GetComponentsInChildren<StarPowerCone>());

        GameObject press = InGameTutorialArrow.SpawnArrow(icons.tutorialArrowPrefab, InGameTutorialArrow.Type.Press, false, note.transform);
        Material pressMaterial = press.GetComponentInChildren<Renderer>().sharedMaterial;
        Assert.Equal("tutorial_arrow_right", pressMaterial.mainTexture.name);
        // The Press arrow on the right side uses the right texture, offset to the strip starting
        // at 2/3 height and mirrored by x scale -1.
        Near(2 / 3f, pressMaterial.mainTextureOffset.y);
        Near(-1f, pressMaterial.mainTextureScale.x);
        GameObject follow = InGameTutorialArrow.SpawnArrow(icons.tutorialArrowPrefab, InGameTutorialArrow.Type.Follow, true, note.transform);
        Assert.Equal("tutorial_arrow_left", follow.GetComponentInChildren<Renderer>().sharedMaterial.mainTexture.name);
        // The Follow arrow on the left side shows a third of its texture's height, is flipped by y
        // scale -0.3, and bounces at double speed.
        Near(1 / 3f, follow.GetComponentInChildren<Renderer>().sharedMaterial.mainTextureScale.y);
        Near(-0.3f, follow.transform.localScale.y);
        Assert.Equal(2f, follow.animation["tutorial_arrow_bounce"].speed);

        InfoTextAnimator streak = icons.streakInfoTextAnimator;
        streak.AnimateText();
        Driver.Step(Host.kFrame);
        // One frame after AnimateText the streak text is at 1.5 times its size, and it is back to
        // 1 after 1.1 s.
        Near(1.5f, streak.transform.localScale.x);
        Wait(1.1f);
        Near(1f, streak.transform.localScale.x);
        // Maps the z angle in [0, 360) to its size off upright: 358 becomes Repeat(538, 360) =
        // 178, then 178 - 180 = -2, so a tilt of 2.
        float tilt = Mathf.Abs(Mathf.Repeat(streak.transform.eulerAngles.z + 180, 360) - 180);
        Assert.InRange(tilt, 0.999f, 2.501f);
    }

    // Job 25: the camera rolls and settles (also after a scene reload), rain scrolls and wraps,
    // the sword trail's bones follow the sword's past poses, Blend eases without overshoot.
    [Fact]
    public void ShakeRainTrailAndBlend()
    {
        GameObject sword = null;
        SwordTrail trail = null;
        // The scene callback builds a camera with a shaker, a sword, and a trail whose children
        // are the bones Bone00 to Bone05 and the SwordTrail quad.
        Driver.RegisterScene("Parts", () =>
        {
            GameObject camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraShaker>();
            sword = new GameObject("sword");
            GameObject trailObject = new GameObject("sword_trail");
            for (int i = 0; i < 6; i++)
            {
                Art.Child(trailObject, "Bone0" + i);
            }
            Art.Quad("SwordTrail", trailObject.transform);
            trail = trailObject.AddComponent<SwordTrail>();
            trail.targetBone = sword.transform;
        });
        // The shake is run on two loads of the scene, so it must still work after the scene is
        // reloaded.
        for (int load = 0; load < 2; load++)
        {
            Load("Parts");
            Driver.Step(Host.kFrame);
            Transform camera = Find<CameraShaker>().transform;
            CameraShaker.ShakeIt();
            Driver.Step(Host.kFrame);
            // A local rotation z above 0.01 means a roll of a little over one degree.
            Assert.True(Mathf.Abs(camera.localRotation.z) > 0.01f);
            Wait(1.1f);
            Quaternion settled = camera.localRotation;
            Driver.Step(Host.kFrame);
            // Once settled, the camera no longer moves from one frame to the next.
            Assert.Equal(settled.z, camera.localRotation.z);
        }

        trail.SetLengthFactor(0.5f);
        for (int i = 0; i <= 10; i++)
        {
            sword.transform.position = new Vector3(i, 0, 0);
            Driver.Step(0.06f);
        }
        // Poses are kept 0.06 s apart, 1 apart in x; bone i looks back 0.5 * 0.051 * i s.
        for (int i = 0; i < 6; i++)
        {
            // Worked numbers: bone 5 looks back 0.5 * 0.051 * 5 = 0.1275 s, which is 0.1275 / 0.06
            // = 2.125 x units behind the last pose, so 10 - 2.125 = 7.875.
            Near(10 - 0.425f * i, trail.transform.Find("Bone0" + i).position.x);
        }
        trail.SetLengthFactor(0);
        // A length factor of 0 turns off the trail quad's object.
        Assert.False(trail.transform.Find("SwordTrail").gameObject.active);

        Load("Level 3");
        Wait(0.2f);
        Material rain = Find<MainController>().rain.renderer.sharedMaterial;
        float start = rain.mainTextureOffset.x;
        Driver.Step(0.6f);
        Driver.Step(0.6f);
        // Two 0.6 s steps must move the rain texture 0.2 across.
        Near(start + 0.2f, rain.mainTextureOffset.x);

        // Blend is found by name through reflection, in the same assembly as Rain.
        System.Type type = typeof(Rain).Assembly.GetType("Blend");
        object blend = System.Activator.CreateInstance(type, 2f, 0f);
        type.GetProperty("target").SetValue(blend, 1f);
        MethodInfo update = type.GetMethod("Update");
        Driver.Step(0.25f);
        update.Invoke(blend, null);
        // Blend starts at 0 with speed 2, so 0.25 s toward target 1 gives 0.5.
        Near(0.5f, (float)type.GetProperty("value").GetValue(blend));
        Driver.Step(0.3f);
        update.Invoke(blend, null);
        // The next 0.3 s would carry it past 1, but the value stops at the target exactly and
        // counts as finished.
        Assert.Equal(1f, (float)type.GetProperty("value").GetValue(blend));
        Assert.True((bool)type.GetProperty("finished").GetValue(blend));
        type.GetProperty("speed").SetValue(blend, 0f);
        // Setting a speed of 0 prints an error line.
        Assert.Contains("Error: Speed (0) must be positive", Driver.Printed);
    }

    // Job 26: Text2D lays out lines from its font config by alignment, and reports an unknown symbol.
    [Fact]
    public void TextLaysOutLinesByAlignment()
    {
        Text2D text = Spawn(SharedAssets.TextPrefab()).GetComponent<Text2D>();
        Mesh mesh = text.GetComponent<MeshFilter>().sharedMesh;
        // Font.txt at size 4: glyphs 0.1875 wide, lines 0.25 high, 0.0625 apart.
        text.text = "AB\nC";
        // Three glyphs give 3 * 4 = 12 vertices and 3 * 6 = 18 triangle indices; the line break
        // adds none.
        Assert.Equal(12, mesh.vertices.Length);
        Assert.Equal(18, mesh.triangles.Length);
        Near(-0.1875f, mesh.vertices.Min(v => v.x));
        Near(0.1875f, mesh.vertices.Max(v => v.x));
        // Centred, "AB" spans 2 * 0.1875 = 0.375, so x runs ±0.1875; two lines span 0.25 + 0.0625
        // + 0.25 = 0.5625, so y runs ±0.28125.
        Near(0.28125f, mesh.vertices.Max(v => v.y));
        Near(-0.28125f, mesh.vertices.Min(v => v.y));
        // Skip(8) passes over the two glyphs of the first line; the lone C centres at ±0.09375.
        Near(-0.09375f, mesh.vertices.Skip(8).Min(v => v.x));

        text.horizontalAlignment = Text2D.eHorizontalAlignment.Right;
        text.verticalAlignment = Text2D.eVerticalAlignment.Bottom;
        text.text = "A B";
        // Right and bottom alignment put the text left of the origin and above it.
        Near(-0.5f, mesh.vertices.Min(v => v.x));
        Near(0f, mesh.vertices.Max(v => v.x));
        Near(0f, mesh.vertices.Min(v => v.y));
        text.horizontalAlignment = Text2D.eHorizontalAlignment.Left;
        text.verticalAlignment = Text2D.eVerticalAlignment.Top;
        text.text = "AB";
        Near(0f, mesh.vertices.Min(v => v.x));
        Near(0f, mesh.vertices.Max(v => v.y));

        text.text = "A\u00e9";
        // The unknown symbol prints an error naming it, and the mesh is left empty, not half
        // built.
        Assert.Contains(Driver.Printed, line => line.StartsWith("Error: Unknown") && line.EndsWith(": \u00e9"));
        Assert.Empty(mesh.vertices);
    }

    // Job 26: GUINumber shows a number's digits, lowest on the right, blanks unused places and drops extra digits.
    [Fact]
    public void NumberShowsDigits()
    {
        GUINumber number = null;
        Driver.RegisterScene("Number", () =>
        {
            number = new GameObject("number").AddComponent<GUINumber>();
            number.digitNumber = 3;
            number.prefabQuad = Art.Prefab(Art.Quad("digits"));
        });
        Load("Number");
        Driver.Step(Host.kFrame);
        Renderer[] digits = number.gameObject.GetComponentsInChildren<Renderer>();
        Assert.Equal(3, digits.Length);
        // The third place sits 0.6 left of the object's origin.
        Near(-0.6f, digits[2].transform.localPosition.x);
        // The digit sheet is read in cells of 1/4.5; shows checks a place's offset, with rows
        // counted down from the top.
        float cell = 1 / 4.5f;
        System.Action<int, int, int> shows = (place, column, row) =>
        {
            Near(column * cell, digits[place].sharedMaterial.mainTextureOffset.x);
            Near(1 - (row + 1) * cell, digits[place].sharedMaterial.mainTextureOffset.y);
        };
        // Before any number is set, the lowest place shows 0 at column 0, row 0, and the next
        // place shows the blank cell at column 0, row 3.
        shows(0, 0, 0);
        shows(1, 0, 3);
        number.SetNumber(47);
        // The sheet holds four digits to a row: 7 is at column 3, row 1, and 4 at column 0, row 1.
        shows(0, 3, 1);
        shows(1, 0, 1);
        // 47 fills two places, so the third shows the blank cell.
        shows(2, 0, 3);
        number.SetNumber(12389);
        // 12389 has more digits than the three places, so only 3, 8 and 9 show and the leading 1
        // and 2 are dropped; 9 sits at column 1, row 2.
        shows(0, 1, 2);
        shows(1, 0, 2);
        shows(2, 3, 0);
        number.DisableRendering();
        // After DisableRendering no digit quad is left among the visible objects.
        Assert.DoesNotContain(Driver.Visible(), i => i.name.StartsWith("digits"));
    }

    // Job 27: autoplay taps the next note's lane each frame: every note is pressed, none missed, no wrong tap.
    [Fact]
    public void AutoplayPressesEveryNote()
    {
        Load("Level 2");
        Wait(0.2f);
        MainController main = Find<MainController>();
        bool clicked = false, red = false;
        // Both flags add up across the 450 frames, so one frame with a marker sets clicked and any
        // frame showing a red lane flash sets red.
        for (int i = 0; i < 450; i++)
        {
            AutoplayFrame(main);
            clicked |= Find<ClickObject>() != null;
            red |= Shown().Contains("line_red(Clone)");
        }
        Assert.True(main.icons.GetScore() > 20);
        // A hit rate of 100 and no missed sound mean every note that came in the run was pressed.
        Assert.Equal(100f, main.icons.GetHitRate());
        Assert.Contains("note_pressed", Driver.Heard);
        Assert.DoesNotContain("note_missed", Driver.Heard);
        Assert.True(clicked);
        Assert.False(red);
    }
}
