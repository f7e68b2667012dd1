using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ChallengeTests : GameTest
{
    static FieldInfo Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    }

    // Job 21: an infinite run on Hard (autoplayed) speeds up with distance, draws note difficulty from the offset and rebuilds its pattern past the top level; restart goes back to the pick
    [Fact]
    public void InfiniteRunRisesToTheTopLevel()
    {
        MainController main = StartLevel(1, 3, true);
        GameSettings settings = GameSettings.GetInstance();
        PlayerAnimator hero = Find<PlayerAnimator>();
        object pattern = Field(hero, "animationPattern").GetValue(hero);
        FieldInfo dataField = Field(pattern, "data");
        object data = dataField.GetValue(pattern);
        ArrayList actions = (ArrayList)Field(hero, "actions").GetValue(hero);
        List<int> rebuilds = new List<int>();
        List<float> speeds = new List<float>();
        int firstPatternTop = 0;
        float offset = Offset(main);
        for (int frame = 1; frame < 9000 && rebuilds.Count < 3; frame++)
        {
            AutoplayFrame(main);
            float previous = offset;
            offset = Offset(main);
            if (frame % 1500 == 600 && frame < 6000)
            {
                speeds.Add((offset - previous) / Host.kFrame);
            }
            if (dataField.GetValue(pattern) != data)
            {
                data = dataField.GetValue(pattern);
                rebuilds.Add(settings.difficultyLevel);
            }
            foreach (object action in actions)
            {
                if (rebuilds.Count == 0)
                {
                    firstPatternTop = System.Math.Max(firstPatternTop, (int)action.GetType().GetField("iGeneratedForDifficulty").GetValue(action));
                }
            }
        }
        Assert.Equal(new[] { 4, 5, 5 }, rebuilds);
        Assert.False(main.pauseMenu.IsVictory());
        // Hard is 3, and a star note adds only 1: a 5 comes from the offset.
        Assert.Equal(5, firstPatternTop);
        Assert.Equal(new[] { 1.8f, 2.15f, 2.5f, 2.85f }, speeds.Select(speed => (float)System.Math.Round(speed, 2)));
        Assert.DoesNotContain(Driver.Printed, line => line.StartsWith("Error"));

        // Restart from the pause starts the run again at the picked difficulty.
        Tap(240, 50);
        Wait(1);
        Tap(240, 70);
        Wait(1.5f);
        Assert.Equal(2, Driver.Printed.Count(line => line == "Scene: Level 1"));
        Assert.Equal(3, settings.difficultyLevel);
    }

    // Rule: note difficulty is drawn from the ranges around the offset shifted by the level; speed steps up at the ranges' middles
    [Fact]
    public void DifficultyAndSpeedFollowTheOffset()
    {
        GameSettings settings = GameSettings.GetInstance();
        settings.difficultyLevel = 0;
        Assert.Equal(new[] { 0, 1 }, Draws(settings, 10));
        Assert.Equal(new[] { 4, 5 }, Draws(settings, 600));
        // Hard shifts 100 to 575: level 4 weighs 1 - 50 / 375, the unlimited top level 1, so about 54 % draw a 5.
        settings.difficultyLevel = 3;
        Assert.InRange(Enumerable.Range(0, 1000).Count(i => settings.GenerateChallengeDifficultyFromOffset(100) == 5), 480, 600);
        settings.difficultyLevel = 5;
        Assert.Equal(new[] { 5 }, Draws(settings, 10));
        Assert.Equal(1.8f, settings.GetChallengeMovementSpeedFromOffset(50), 3);
        Assert.Equal(2.5f, settings.GetChallengeMovementSpeedFromOffset(200), 3);
        Assert.Equal(3.55f, settings.GetChallengeMovementSpeedFromOffset(1001), 3);
        Assert.DoesNotContain(Driver.Printed, line => line.StartsWith("Error"));
    }

    static int[] Draws(GameSettings settings, float offset)
    {
        return Enumerable.Range(0, 200).Select(i => settings.GenerateChallengeDifficultyFromOffset(offset)).Distinct().OrderBy(level => level).ToArray();
    }
}
