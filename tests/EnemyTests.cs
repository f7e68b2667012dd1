/*
 * Tests of enemies in level 2. Each test starts the level through GameTest.StartLevel, then
 * advances time in one of two ways: AutoplayFrame taps the next note, while plain Wait frames give
 * no input. Results are judged from what Driver records (heard clips, vibration count, visible
 * items) and from object and animation state. Two tests first replace the first LevelInfo's enemy
 * kinds, then place enemies directly with MainController.InsertEnemy at chosen offsets.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{

    /// <summary>
    /// Steps whole frames until the offset reaches the value, so it can overshoot by up to one
    /// frame's travel.
    /// </summary>
    static void WaitUntil(MainController main, float offset)
    {
        while (Offset(main) < offset)
        {
            Wait(Host.kFrame);
        }
    }

    /// <summary>
    /// Counts every heard clip starting with "impact" since the test began, so callers compare
    /// running totals.
    /// </summary>
    static int Impacts()
    {
        return Driver.Heard.Count(clip => clip.StartsWith("impact"));
    }

    /// <summary>
    /// Tests assign to the entry this returns and expect later InsertEnemy calls to draw from it.
    /// </summary>
    static LevelInfo Info()
    {
        return GameObject.Find("_LevelSetup").GetComponent<LevelSetup>().levels[0];
    }

    static LevelEnemyInfo Kind(int index, float probability)
    {
        return new LevelEnemyInfo { enemyIndex = index, probability = probability };
    }

    // Job 17: enemies in the level's colour come with the hit notes; pressed notes kill them with a sword hit, a missed one strikes the hero with no sword hit.
    [Fact]
    public void PressedNotesKillEnemiesAndAMissedOneStrikes()
    {
        // Android is set before the level so that the one strike later on must vibrate.
        Driver.SetPlatform(RuntimePlatform.Android);
        MainController main = StartLevel(2);
        // 360 autoplayed frames with every note tapped, so no enemy should reach the hero.
        for (int i = 0; i < 12 * 30; i++)
        {
            AutoplayFrame(main);
        }
        Assert.True(main.icons.GetScore() > 0);
        Assert.Equal(0, Impacts());
        Assert.Equal(0, Driver.Vibrations);
        Assert.Contains(Driver.Heard, clip => clip.StartsWith("sword_hit"));
        // Marks where autoplay stops so the miss check only reads sounds heard after it.
        int heard = Driver.Heard.Count;
        ScreenItem[] bodies = Driver.Visible().Where(item => item.name.EndsWith("Body")).ToArray();
        Assert.NotEmpty(bodies);
        Assert.All(bodies, body => Assert.Equal(Info().enemyDiffuse, body.color));

        // No taps from here, so a note is missed; frames run until the first impact, capped at
        // 300.
        for (int i = 0; i < 10 * 30 && Impacts() == 0; i++)
        {
            Wait(Host.kFrame);
        }
        Assert.Equal(1, Impacts());
        // After the first "note_missed", clips with a trailing 1 or 2 trimmed and deduplicated
        // must be exactly the miss then the impact, e.g. ["note_missed","impact2"] gives that
        // pair, so the strike brings no sword_hit.
        Assert.Equal(new[] { "note_missed", "impact" }, Driver.Heard.Skip(heard).SkipWhile(clip => clip != "note_missed").Select(clip => clip.TrimEnd('1', '2')).Distinct());
        Assert.Equal(1, Driver.Vibrations);
        Assert.True(main.player.animation["PlayerImpact"].enabled);
        // The blood must show faintly, with alpha above 0 and at most 0.3, and be gone 0.4 seconds
        // later.
        Assert.Contains(Driver.Visible(), item => item.name == "blood(Clone)" && item.color.a > 0 && item.color.a <= 0.3f);
        Wait(0.4f);
        Assert.DoesNotContain("blood(Clone)", Shown());
    }

    // Rule: the kind is drawn by the level's probabilities; an enemy stands 2 beside the hero's road on its side, facing him, tinted but for its shadow.
    [Fact]
    public void KindFollowsTheProbabilitiesAndEnemyStandsBesideTheRoad()
    {
        MainController main = StartLevel(2);
        // Weights of a quarter, none and three quarters: 80 draws expect about 60 Grunts (48 to
        // 72), about 20 Brutes (8 to 32) and no Archers.
        Info().enemies = new[] { Kind(2, 0.25f), Kind(1, 0), Kind(0, 0.75f) };
        float offset = Offset(main);
        string[] names = Enumerable.Range(0, 80).Select(i => main.InsertEnemy(offset + 20, true).gameObject.name).ToArray();
        Assert.DoesNotContain("Archer(Clone)", names);
        Assert.InRange(names.Count(name => name == "Grunt(Clone)"), 48, 72);
        Assert.InRange(names.Count(name => name == "Brute(Clone)"), 8, 32);

        // Both are inserted at the hero's own offset, so the gap is purely sideways: +2 along his
        // right for true, -2 for false.
        Transform right = main.InsertEnemy(offset, true).gameObject.transform, left = main.InsertEnemy(offset, false).gameObject.transform;
        Transform hero = main.player.transform;
        Assert.Equal(2, (right.position - hero.position).magnitude, 2);
        Assert.Equal(2, Vector3.Dot(right.position - hero.position, hero.TransformDirection(Vector3.right)), 2);
        Assert.Equal(-2, Vector3.Dot(left.position - hero.position, hero.TransformDirection(Vector3.right)), 2);
        // A dot of -1 between the forwards means the enemy faces straight back at the hero.
        Assert.Equal(-1, Vector3.Dot(right.forward, hero.forward), 2);
        Assert.All(right.gameObject.GetComponentsInChildren<Renderer>(), r => Assert.Equal(r.name != "Shadow", r.sharedMaterial.color.Equals(Info().enemyDiffuse)));
    }

    // Rule: a hit enemy blends to its fail clip and goes back to its pool before the hero; each unhit one strikes once, even back to back, vibrating on phones only, and leaves 7 behind.
    [Fact]
    public void HitEnemyLeavesBeforeTheHeroAndEachUnhitOneStrikesOnce()
    {
        MainController main = StartLevel(2);
        // A single kind with probability 1 makes every insertion the same kind, so a pooled object
        // can be reused.
        Info().enemies = new[] { Kind(0, 1) };
        Enemy hit = main.InsertEnemy(3, true), first = main.InsertEnemy(4.5f, false), second = main.InsertEnemy(5, true);
        hit.SetIsHit();
        WaitUntil(main, 2.9f);
        // The hit enemy's enabled clips, ordered by name length, weigh 0 and 1 and are both near
        // their end.
        AnimationState[] states = hit.gameObject.animation.Cast<AnimationState>().Where(state => state.enabled).ToArray();
        Assert.Equal(new[] { 0f, 1f }, states.OrderBy(state => state.name.Length).Select(state => state.weight));
        Assert.All(states, state => Assert.InRange(state.normalizedTime, 0.9f, 1));
        Assert.InRange(first.gameObject.animation.Cast<AnimationState>().First(state => state.enabled).normalizedTime, 0.1f, 0.9f);
        WaitUntil(main, 3.01f);
        // The hit enemy is inactive by 3.01 and the next insertion reuses its object, so it
        // returned to the pool before the hero arrived.
        Assert.False(hit.gameObject.active);
        Assert.Same(hit.gameObject, main.InsertEnemy(30, true).gameObject);
        Assert.Equal(0, Impacts());

        WaitUntil(main, 4.55f);
        Assert.Equal(1, Impacts());
        Assert.InRange(main.player.animation["PlayerImpact"].weight, 0.5f, 1);
        // The first strike came on the default WindowsPlayer without vibrating; the second, on
        // iPhone, brings the count to 1.
        Driver.SetPlatform(RuntimePlatform.IPhonePlayer);
        WaitUntil(main, 5.2f);
        Assert.Equal(2, Impacts());
        Assert.Equal(1, Driver.Vibrations);
        // The first unhit enemy at 4.5 still stands at 11.4 and is gone by 11.6, that is 7 behind,
        // while impacts stay at 2.
        WaitUntil(main, 11.4f);
        Assert.Equal(2, Impacts());
        Assert.True(first.gameObject.active);
        WaitUntil(main, 11.6f);
        Assert.False(first.gameObject.active);
    }
}
