using UnityEngine;

/// <summary>
/// The "Level N" scenes: only the "_LevelSetup" object, whose LevelSetup loads "Shared Assets"
/// beside it and whose data MainController, the road and the enemies read. The levels go from
/// a warm dusk (level 1) to a cold night (level 10); every third level has rain, level 1 opens
/// with the intro comics and level 10 ends with the end comics and the credits.
/// </summary>
public static class LevelScenes
{
    public const int kIntroComicCount = 3;
    public const int kEndComicCount = 2;
    public const float kComicDuration = 4f;

    public static bool HasRain(int level)
    {
        return level % 3 == 0;
    }

    public static void Build(int level)
    {
        float t = (level - 1) / (float)(Scenes.kLevelCount - 1);

        LevelInfo info = new LevelInfo();
        info.levelGenerationSeed = 1000 + level;
        info.roadBlocks = RoadBlocks.Build();
        info.enemies = new LevelEnemyInfo[] { Enemy(0, 0.6f - 0.4f * t), Enemy(1, 0.3f), Enemy(2, 0.1f + 0.4f * t) };
        info.skydomeTexture = Art.Texture("skydome" + level);
        info.skydomeColor = Color.Lerp(new Color(1f, 0.8f, 0.6f, 1f), new Color(0.3f, 0.35f, 0.6f, 1f), t);
        info.playerDiffuse = Color.Lerp(Color.white, new Color(0.75f, 0.8f, 0.95f, 1f), t);
        info.enemyDiffuse = Color.Lerp(new Color(0.9f, 0.85f, 0.8f, 1f), new Color(0.6f, 0.65f, 0.8f, 1f), t);
        info.roadFog = Color.Lerp(new Color(0.8f, 0.7f, 0.55f, 1f), new Color(0.35f, 0.4f, 0.5f, 1f), t);
        info.showRain = HasRain(level);
        info.rainSound = info.showRain ? Art.Sound("rain") : null;

        LevelSetup setup = new GameObject("_LevelSetup").AddComponent<LevelSetup>();
        setup.enemies = EnemySetups.Build();
        setup.levels = new LevelInfo[] { info };
        setup.music = Art.Sound("music_level" + level);
        setup.comicFlipSound = Art.Sound("comic_flip");
        setup.comics = Comics(level == 1 ? kIntroComicCount : 0, "intro_comic");
        setup.afterFinishComics = Comics(level == Scenes.kLevelCount ? kEndComicCount : 0, "end_comic");
        if (level == Scenes.kLevelCount)
        {
            setup.playCredits = true;
            setup.creditsTexture = Art.Texture("credits");
        }
    }

    static LevelEnemyInfo Enemy(int index, float probability)
    {
        LevelEnemyInfo enemy = new LevelEnemyInfo();
        enemy.enemyIndex = index;
        enemy.probability = probability;
        return enemy;
    }

    static ComicInfo[] Comics(int count, string name)
    {
        ComicInfo[] comics = new ComicInfo[count];
        for (int i = 0; i < count; i++)
        {
            comics[i] = new ComicInfo();
            comics[i].frame = Art.Texture(name + (i + 1));
            comics[i].duration = kComicDuration;
        }
        return comics;
    }
}
