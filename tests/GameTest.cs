using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a new engine with the example's scenes, and the game's static state as a new
/// app run has it (static fields outlive scene loads, as in Unity).
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        SetStatic(typeof(GameSettings), "instance", null);
        SetStatic(typeof(LogoScreen), "display", true);
        SetStatic(typeof(LogoScreen), "isDoneTime", 0f);
        AudioPlayer.muteAll = false;
        Scenes.lite = false;
        Driver.Reset();
        Scenes.Register();
    }

    static void SetStatic(System.Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    protected static void Load(string scene)
    {
        Driver.LoadScene(scene);
    }

    protected static void Wait(float seconds)
    {
        Host.Wait(seconds);
    }

    protected static void Tap(float x, float y)
    {
        Host.Command("tap " + x + " " + y);
    }

    protected static void Key(KeyCode key)
    {
        Driver.PressKey(key);
        Driver.Step(Host.kFrame);
    }

    // Sets GameSettings as the menu does, loads "Level N" and runs its first two frames (Shared Assets loads in the first).
    protected static MainController StartLevel(int level, int difficulty = 2, bool challenge = false)
    {
        GameSettings settings = GameSettings.GetInstance();
        settings.levelIndex = level;
        settings.difficultyLevel = difficulty;
        settings.challengeMode = challenge;
        Load("Level " + level);
        Wait(2 * Host.kFrame);
        return Find<MainController>();
    }

    protected static float Offset(MainController main)
    {
        return (float)typeof(MainController).GetField("currentOffset", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
    }

    // One frame of autoplay (job 27): Icons.SimulateClicks taps the next note's lane, then the frame runs.
    protected static void AutoplayFrame(MainController main)
    {
        FieldInfo target = typeof(MainController).GetField("targetHitPosition", BindingFlags.NonPublic | BindingFlags.Instance);
        float position = (float)target.GetValue(main);
        main.icons.SimulateClicks(Offset(main), ref position);
        target.SetValue(main, position);
        Driver.Step(Host.kFrame);
    }

    protected static void Near(float expected, float actual)
    {
        Assert.Equal(expected, actual, 3);
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, $"expected ({expected.x}, {expected.y}, {expected.z}), got ({actual.x}, {actual.y}, {actual.z})");
    }

    protected static T Find<T>() where T : Object
    {
        return (T)Object.FindObjectsOfType(typeof(T)).FirstOrDefault();
    }

    protected static List<string> Shown()
    {
        return Driver.Visible().Select(i => i.name).ToList();
    }

    protected static bool Printed(string line)
    {
        return Driver.Printed.Contains(line);
    }
}
