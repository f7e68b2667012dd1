using UnityEngine;

/// <summary>
/// The example levels' three kinds of enemy: a plain one whose note is a plain note, and two
/// with a picture on their note that cost more when missed and score more when hit.
/// </summary>
public static class EnemySetups
{
    public static EnemySetup[] Build()
    {
        return new EnemySetup[]
        {
            Setup("Grunt", 1.0f, false, ActionIcon.kFailRate, 1),
            Setup("Archer", 0.8f, true, 0.12f, 2),
            Setup("Brute", 1.2f, true, 0.16f, 3),
        };
    }

    /// <summary>
    /// An enemy prefab with a body and a shadow quad (the shadow keeps its own material) and an
    /// Animation holding both attacks and their fail clips, each fail clip as long as its attack.
    /// </summary>
    static EnemySetup Setup(string name, float attackLength, bool icon, float failRate, int score)
    {
        GameObject enemy = new GameObject(name);
        Art.Quad(name + "Body", enemy.transform);
        Art.Quad("Shadow", enemy.transform);
        Animation animation = enemy.AddComponent<Animation>();
        animation.playAutomatically = false;
        foreach (string clip in new string[] { "Attack1", "Attack1Fail", "Attack2", "Attack2Fail" })
        {
            animation.AddClip(Art.Clip(clip, clip.StartsWith("Attack1") ? attackLength : attackLength * 1.25f), clip);
        }

        EnemySetup setup = new EnemySetup();
        setup.enemyAnimated = Art.Prefab(enemy);
        if (icon)
        {
            setup.iconPrefab = Art.Prefab(Art.Quad(name + "Icon"));
            setup.iconEffectPrefab = Art.Prefab(Art.Quad(name + "IconEffect"));
        }
        setup.iconFailRate = failRate;
        setup.iconScore = score;
        return setup;
    }
}
