using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 12, 14, 15, 16 and 22: a level of the example played as a player would, and the rules they rest on.
/// </summary>
public class LevelTests : GameTest
{
    const BindingFlags kFields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    static object Get(object owner, string field) => owner.GetType().GetField(field, kFields).GetValue(owner);

    static float Ahead(MainController main, ActionIcon note) => note.offset - Offset(main);

    static List<ActionIcon> Notes(MainController main) => ((ArrayList)Get(main.icons, "icons")).Cast<ActionIcon>().ToList();

    static ArrayList Actions(MainController main) => (ArrayList)Get(main.player.GetComponent<PlayerAnimator>(), "actions");

    static float QueueEnd(MainController main)
    {
        object last = Actions(main)[Actions(main).Count - 1];
        return (float)Get(last, "offset") + (float)last.GetType().GetMethod("GetLengthOffset").Invoke(last, null);
    }

    // One frame; with autoplay, Icons.SimulateClicks taps the next note first.
    static void Frame(MainController main, bool autoplay)
    {
        if (autoplay)
        {
            AutoplayFrame(main);
        }
        else
        {
            Driver.Step(Host.kFrame);
        }
    }

    static void Until(MainController main, Func<bool> done, bool autoplay = true)
    {
        for (int i = 0; i < 9000 && !done(); i++)
        {
            Frame(main, autoplay);
        }
        Assert.True(done());
    }

    // A tap on a lane, over two frames, with or without autoplay.
    static void TapLane(MainController main, bool rightSide, int lane, bool autoplay = false)
    {
        Vector2 p = SharedAssets.LaneTap(rightSide, lane);
        Driver.PointerDown(p.x, p.y);
        Frame(main, autoplay);
        Driver.PointerUp();
        Frame(main, autoplay);
    }

    static ScreenItem Item(string name) => Driver.Visible().FirstOrDefault(i => i.name == name);

    static int Lamps() => Driver.Visible().Count(i => i.name.StartsWith("main_panel_counter") && i.texture == "main_panel_counter_on");

    // Once the wave's arrow is at the lanes, holds on the dragon's side at the arrow, or at the screen edge farthest from it.
    static void Trace(MaggotIcons dragon, bool onWave)
    {
        GameObject arrow = (GameObject)Get(dragon, "rightMaggotArrow");
        if (arrow != null && arrow.transform.position.z < 3.8f)
        {
            float x = (bool)Get(dragon, "rightSidedMaggot") ? 456 : 24;
            float height = arrow.transform.position.y;
            float y = (onWave ? (height + 1.5f) / 3 : height > 0 ? 0 : 1) * Screen.height;
            if (Input.GetMouseButton(0))
            {
                Driver.PointerMove(x, y);
            }
            else
            {
                Driver.PointerDown(x, y);
            }
        }
    }

    static int Impacts() => Driver.Heard.Count(clip => clip.StartsWith("impact"));

    static AudioSource Loop(string clip) => AudioPlayer.GetInstance().gameObject.GetComponents<AudioSource>().FirstOrDefault(s => s.clip != null && s.clip.name == clip && s.isPlaying);

    // Job 12: Shared Assets loads beside the level, which seeds Random, dresses sky, hero, enemies and road in its colours, loops its music and shows its rain.
    [Fact]
    public void LevelStartDressesTheLevelAndPlaysItsMusicAndRain()
    {
        StartLevel(3);
        LevelInfo info = GameObject.Find("_LevelSetup").GetComponent<LevelSetup>().levels[0];
        Assert.True(Printed("Scene: Shared Assets"));
        Assert.Equal(info.levelGenerationSeed, UnityEngine.Random.seed);
        Assert.Equal(info.skydomeTexture.name, Item("skydome").texture);
        Assert.Equal(info.skydomeColor, Item("skydome").color);
        Assert.Equal(info.playerDiffuse, Item("player").color);
        Assert.All(Driver.Visible().Where(i => i.name.StartsWith("Road")), i => Assert.Equal(info.roadFog, i.color));
        Assert.True(Loop("music_level3").loop);
        Assert.True(Loop("rain").loop);
        Assert.NotNull(Item("rain"));
        Wait(7);
        Assert.All(Driver.Visible().Where(i => i.name.EndsWith("Body")), i => Assert.Equal(info.enemyDiffuse, i.color));
        Assert.Contains(Driver.Visible(), i => i.name.EndsWith("Body"));
    }

    // Rule: a story level generates the same way every run; a challenge run is seeded from the clock; rain and comics only where the level has them.
    [Fact]
    public void StoryRepeatsChallengeFollowsTheClockRainAndComicsOnlyWhereSet()
    {
        Func<bool, string> run = challenge =>
        {
            MainController main = StartLevel(2, 2, challenge);
            if (challenge)
            {
                Assert.Equal((int)(Time.realtimeSinceStartup * 1000f), UnityEngine.Random.seed);
            }
            Wait(6);
            return string.Join(" ", Notes(main).Select(n => n.offset + (n.rightSide ? "R" : "L") + n.position + n.star));
        };
        Assert.Equal(run(false), run(false));
        Assert.NotEqual(run(true), run(true));
        Assert.Null(Item("rain"));
        Assert.DoesNotContain("rain", Driver.Heard);

        MainController story = StartLevel(1);
        Wait(1);
        Assert.Equal("intro_comic1", Item("comic_quad").texture);
        Assert.Equal(0f, Offset(story));
        StartLevel(1, 2, true);
        Assert.Null(Item("comic_quad"));
    }

    // Job 14: the hero's actions from the config stay queued 11.25 ahead, so every note is in place before it shows.
    [Fact]
    public void HeroActionsAndNotesAreQueuedAhead()
    {
        MainController main = StartLevel(2);
        Assert.True(QueueEnd(main) > MainController.kMaxActionInitOffset);
        Assert.True(main.player.animation["RunLow-0"].enabled);
        HashSet<ActionIcon> seen = new HashSet<ActionIcon>();
        for (int i = 0; i < 40 * 30; i++)
        {
            object first = Actions(main)[0];
            Frame(main, true);
            if (Actions(main)[0] != first)
            {
                Assert.True(QueueEnd(main) > Offset(main) + MainController.kMaxActionInitOffset);
            }
            foreach (ActionIcon note in Notes(main).Where(seen.Add))
            {
                Assert.True(Ahead(main, note) > MainController.kHitShowOffset);
            }
        }
    }

    // Rule: each hit action gets its config notes for the difficulty (one up for a star), with an enemy at each hit frame; a higher difficulty gives more notes.
    [Fact]
    public void NotesFollowTheDifficultyAndHitFramesBringEnemies()
    {
        List<int> counts = new List<int>();
        foreach (int difficulty in new[] { 0, 5 })
        {
            MainController main = StartLevel(2, difficulty);
            HashSet<object> actions = new HashSet<object>();
            HashSet<ActionIcon> notes = new HashSet<ActionIcon>();
            List<string> expected = new List<string>();
            while (Offset(main) < 60)
            {
                foreach (object action in Actions(main).Cast<object>().Where(actions.Add))
                {
                    PlayerAnimation animation = (PlayerAnimation)Get(action, "animation");
                    int level = (int)Get(action, "iGeneratedForDifficulty");
                    if (animation.IsHit() && animation.clipBonus == null)
                    {
                        Assert.Contains(level, new[] { difficulty, Math.Min(difficulty + 1, 5) });
                        MethodInfo at = action.GetType().GetMethod("GetOffset");
                        expected.AddRange(animation.GetIcons(level).Where(icon => !icon.hideIcon).Select(icon => at.Invoke(action, new object[] { icon.frame, Get(action, "offset") }) + " " + icon.isHit));
                    }
                }
                notes.UnionWith(Notes(main));
                Frame(main, true);
            }
            List<string> actual = notes.Select(n => n.offset + " " + (n.enemy != null)).ToList();
            Assert.Equal(expected.OrderBy(k => k), actual.OrderBy(k => k));
            counts.Add(notes.Count);
        }
        Assert.True(counts[1] > counts[0]);
    }

    // Rule: a story level ends, with the victory menu, as the hero passes 6 units beyond the start of the pattern's last action.
    [Fact]
    public void AStoryLevelEndsSixUnitsAfterItsLastAction()
    {
        MainController main = StartLevel(2);
        object pattern = Get(main.player.GetComponent<PlayerAnimator>(), "animationPattern");
        MethodInfo hasNext = pattern.GetType().GetMethod("HasNext");
        Until(main, () => !(bool)hasNext.Invoke(pattern, null));
        float end = (float)Get(Actions(main)[Actions(main).Count - 1], "offset") + 6;
        while (Offset(main) <= end)
        {
            Assert.False(main.pauseMenu.IsVictory());
            Frame(main, true);
        }
        Assert.True(main.pauseMenu.IsVictory());
    }

    // Job 15: after the intro comics, a tap on a note's lane in its window presses it and it scores at the line; a note let past fails.
    [Fact]
    public void ATappedNoteScoresAndAMissedOneFails()
    {
        MainController main = StartLevel(1);
        for (int page = 0; page < LevelScenes.kIntroComicCount; page++)
        {
            Wait(0.5f);
            Tap(240, 160);
        }
        ActionIcon first = null;
        Until(main, () => (first = Notes(main).FirstOrDefault()) != null && Ahead(main, first) < 1, false);
        ActionIcon second = Notes(main)[1];
        TapLane(main, first.rightSide, first.position);
        Assert.True(first.pressed);
        Assert.Equal("note_pressed", Driver.Heard.Last());
        Assert.Equal(1, Shown().Count(n => n == "line_progress_quad"));
        Assert.Contains("line_green(Clone)", Shown());
        Assert.Contains("broken_note_piece1", Shown());
        Until(main, () => Ahead(main, first) < MainController.kHitMinOffset, false);
        Assert.Equal(first.GetScore(), main.icons.GetScore());
        Assert.Equal(ActionIcon.kSuccessRate, main.icons.GetSuccessRate(), 4);

        Until(main, () => second.failed, false);
        Assert.Contains("line_red(Clone)", Shown());
        Assert.Contains("note_missed", Driver.Heard);
        Assert.True((bool)Get(Find<CameraShaker>(), "shaking"));
        Assert.Equal(ActionIcon.kSuccessRate - second.GetFailRate(), main.icons.GetSuccessRate(), 4);
    }

    // Rule: a tap presses a note only 0.1 to 2.2 ahead; earlier it is a wrong tap (red line, 0.08 off), later the note has failed; the middle band is no lane.
    [Fact]
    public void OnlyATapInTheWindowPresses()
    {
        MainController main = StartLevel(2);
        ActionIcon note = null;
        Until(main, () => (note = Notes(main).FirstOrDefault()) != null, false);
        float step = GameSettings.GetInstance().GetMovementSpeed() * Host.kFrame;
        Until(main, () => Ahead(main, note) - step <= MainController.kHitMaxOffset, false);
        TapLane(main, note.rightSide, note.position);
        Assert.False(note.pressed);
        Assert.Contains("line_red(Clone)", Shown());
        Assert.Equal(-0.08f, main.icons.GetSuccessRate(), 4);
        Tap(240, 200);
        Assert.Equal(-0.08f, main.icons.GetSuccessRate(), 4);
        TapLane(main, note.rightSide, note.position);
        Assert.True(note.pressed);

        ActionIcon late = Notes(main)[1];
        Until(main, () => Ahead(main, late) <= MainController.kHitMinOffset, false);
        TapLane(main, late.rightSide, late.position);
        Assert.False(late.pressed);
    }

    // Rule: a pressed note scores its score times the multiplier (up every 6 hits, at most 4) and 0.04 success (at most 1); a wrong tap costs a step and 0.08; a miss resets it and costs its fail rate.
    [Fact]
    public void HitsRaiseTheMultiplierAndErrorsCostIt()
    {
        MainController main = StartLevel(2);
        int streak = 0, factor = 1, score = 0;
        float success = 0;
        HashSet<ActionIcon> counted = new HashSet<ActionIcon>();
        Action check = () =>
        {
            foreach (ActionIcon note in Notes(main).Where(n => Ahead(main, n) < MainController.kHitMinOffset && counted.Add(n)))
            {
                if (note.pressed)
                {
                    factor = ++streak % 6 == 0 ? Math.Min(4, factor + 1) : factor;
                    score += factor * note.GetScore();
                    success += ActionIcon.kSuccessRate;
                }
                else
                {
                    streak = 0;
                    factor = 1;
                    success -= note.GetFailRate();
                }
            }
            success = Math.Min(success, 1);
            Assert.Equal(score, main.icons.GetScore());
            Assert.Equal(success, main.icons.GetSuccessRate(), 4);
            Assert.Equal(score > 0 ? score.ToString() : null, main.icons.guiMainPanel.guiMainPanelScore.text);
            Assert.All(new[] { 2, 3, 4 }, k => Assert.Equal(k == factor ? 1 : 0.3f, Item("main_panel_x" + k).color.a));
        };
        while (streak < 30)
        {
            Frame(main, true);
            check();
        }
        Assert.Equal(4, main.icons.GetMaxScoreFactor());

        int free = Enumerable.Range(0, 8).First(k => !Notes(main).Any(n => n.rightSide == k > 3 && n.position == k % 4 && Ahead(main, n) < 3));
        TapLane(main, free > 3, free % 4, true);
        factor = 3;
        streak = 0;
        success -= 0.08f;
        check();
        Until(main, () => { check(); return factor == 1; }, false);
    }

    // Rule: a new longest streak shows once, then "Streak - N" at 2, 5, 10...; a miss after a record shows the longest, which stays 2 s; others fade over 2 s.
    [Fact]
    public void StreakMessagesShowAndFade()
    {
        MainController main = StartLevel(2);
        Text2D text = main.icons.streakInfoText;
        Until(main, () => main.icons.GetScore() > 0);
        Assert.Equal("New longest streak - 1!", text.text);
        Until(main, () => text.text == "Streak - 2");
        Until(main, () => text.text == "Streak - 5");
        Assert.Equal(1 - Host.kFrame / 2, Item("streak_text").color.a, 3);
        for (int i = 0; i < 30; i++)
        {
            Frame(main, true);
        }
        Assert.Equal("Streak - 5", text.text);
        Assert.Equal(1 - 31 * Host.kFrame / 2, Item("streak_text").color.a, 3);
        Until(main, () => text.text.StartsWith("Longest"), false);
        Assert.Equal("Longest streak - " + main.icons.GetLongestStreak() + "!", text.text);
        Wait(1);
        Assert.Equal(1, Item("streak_text").color.a);
    }

    // Rule: the blood bar shows how far the success rate is below 0, and pulses above that once past 0.4.
    [Fact]
    public void BloodBarPulsesPastFortyPercent()
    {
        MainController main = StartLevel(2);
        Func<float> blood = () => -main.icons.GetSuccessRate();
        Until(main, () =>
        {
            if (blood() <= 0.4f)
            {
                Assert.Equal(Math.Max(0, blood()), Item("main_panel_blood").color.a, 4);
            }
            return blood() > 0.4f;
        }, false);
        List<float> pulse = new List<float>();
        float value = blood();
        for (int i = 0; i < 15; i++)
        {
            Frame(main, false);
            if (blood() != value)
            {
                break;
            }
            pulse.Add(Item("main_panel_blood").color.a - value);
        }
        Assert.All(pulse, p => Assert.InRange(p, -0.0001f, 0.3001f));
        Assert.True(pulse.Max() > 0.1f);
    }

    // Rule: tutorial arrows point at the notes on levels 1 and 2 only, and not in challenge mode.
    [Fact]
    public void TutorialArrowsOnTheFirstTwoLevelsOnly()
    {
        foreach (var run in new[] { Tuple.Create(2, false, true), Tuple.Create(3, false, false), Tuple.Create(2, true, false) })
        {
            MainController main = StartLevel(run.Item1, 2, run.Item2);
            Until(main, () => Notes(main).Any(n => Ahead(main, n) < 2), false);
            Assert.Equal(run.Item3, Shown().Contains("tutorial_arrow_quad"));
        }
    }

    // Job 16: two completed star runs bring the dragon; held along its wave the arrow is green and bonus enemies are hit as the panel counts down; then all is cleaned up.
    [Fact]
    public void TwoStarRunsBringTheDragonWhoseWaveIsTraced()
    {
        MainController main = StartLevel(2);
        Until(main, () => Lamps() == 1);
        Until(main, () => Lamps() == 3);
        Until(main, () => Shown().Contains("star_power_text"));
        MaggotIcons dragon = main.icons.maggotIcons;
        Enemy[] bonus = (Enemy[])Get(dragon, "enemies");
        int impacts = Impacts();
        bool green = false;
        List<int> lamps = new List<int>();
        Until(main, () =>
        {
            Trace(dragon, true);
            if (Item("dragon_arrow(Clone)")?.texture == "dragon_arrow_green")
            {
                green = true;
                Assert.Equal(1 - Mathf.Abs(dragon.GetSuccessFactor()), Loop("dragon_loop").volume, 4);
            }
            lamps.Add(Lamps());
            return !Shown().Contains("star_power_text");
        });
        Assert.True(green);
        Assert.Equal(new[] { 3, 2, 1, 0 }, lamps.Distinct());
        Assert.NotEmpty(bonus);
        Assert.All(bonus, enemy => Assert.True(enemy.IsHit()));
        Assert.Equal(impacts, Impacts());
        Assert.DoesNotContain(Shown(), name => name.StartsWith("dragon"));
        Assert.Null(Loop("dragon_loop"));
        Assert.Equal(1f, Item("lanes_background").color.a);
    }

    // Rule: star notes come in runs of 3 actions per completed run plus 3 (a swing takes a place but has no note); a star let past fails and strips the stars after it.
    [Fact]
    public void StarRunsGrowAndAFailedStarStripsItsRun()
    {
        MainController main = StartLevel(2);
        List<ActionIcon> seen = new List<ActionIcon>();
        Until(main, () =>
        {
            seen.AddRange(Notes(main).Except(seen));
            return Shown().Contains("star_power_text");
        });
        string hits = string.Concat(seen.Where(n => n.enemy != null).Select(n => n.star ? "*" : "."));
        int[] runs = hits.Split('.', StringSplitOptions.RemoveEmptyEntries).Select(run => run.Length).ToArray();
        Assert.Equal(3, runs[0]);
        Assert.InRange(runs[1], 4, 6);

        main = StartLevel(2);
        ActionIcon star = null;
        Until(main, () => (star = Notes(main).FirstOrDefault(n => n.star)) != null && Ahead(main, star) < MainController.kHitMaxOffset);
        Assert.Contains("note_glow", Shown());
        Until(main, () => star.failed, false);
        Assert.DoesNotContain(Notes(main), n => n.star);
        Assert.DoesNotContain("note_glow", Shown());
        Assert.Equal(0, Lamps());
    }

    // Rule: held far off the wave the arrow stays yellow, the loop is at its quietest, and the bonus enemies are not hit but strike; so they do when the screen is never touched.
    [Fact]
    public void BonusEnemiesNeedTheWaveTraced()
    {
        List<float> volumes = new List<float>();
        foreach (bool held in new[] { true, false })
        {
            MainController main = StartLevel(2);
            Until(main, () => Shown().Contains("star_power_text"));
            MaggotIcons dragon = main.icons.maggotIcons;
            Enemy[] bonus = (Enemy[])Get(dragon, "enemies");
            int impacts = Impacts();
            Until(main, () =>
            {
                if (Input.GetMouseButton(0) && Loop("dragon_loop") != null)
                {
                    volumes.Add(Loop("dragon_loop").volume);
                }
                if (held)
                {
                    Trace(dragon, false);
                }
                Assert.NotEqual("dragon_arrow_green", Item("dragon_arrow(Clone)")?.texture);
                return !Shown().Contains("star_power_text");
            });
            Assert.All(bonus, enemy => Assert.False(enemy.IsHit()));
            Assert.True(Impacts() > impacts);
            Driver.PointerUp();
        }
        Assert.NotEmpty(volumes);
        Assert.All(volumes, volume => Assert.Equal(0.3f, volume, 4));
    }

    // Job 22: in the lite edition, as its menu marks it, the level draws the store banner, and a tap on it opens the store page.
    [Fact]
    public void LiteBannerIsDrawnAndATapOnItOpensTheStore()
    {
        Scenes.lite = true;
        Load("Menu");
        Wait(0.1f);
        StartLevel(2);
        Assert.Contains(Driver.Visible(), i => i.kind == "gui.texture" && i.texture == "lite_banner");
        Tap(130, 300);
        Tap(240, 260);
        Assert.DoesNotContain(Driver.Printed, line => line.StartsWith("OpenURL"));
        Tap(240, 300);
        Assert.Contains(Driver.Printed, line => line.StartsWith("OpenURL: "));

        Scenes.lite = false;
        Load("Menu");
        Wait(0.1f);
        StartLevel(2);
        Assert.DoesNotContain(Driver.Visible(), i => i.texture == "lite_banner");
    }
}
