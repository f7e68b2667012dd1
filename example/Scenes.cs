using UnityEngine;

/// <summary>
/// Registers the game's scenes as the Unity player's build settings list them: the menu first
/// (scene 0), then the ten levels and the shared level assets.
/// </summary>
public static class Scenes
{
    public const int kLevelCount = 10;

    /// <summary>
    /// The edition that the menu scene is built as (MenuController.liteVersion).
    /// </summary>
    public static bool lite;

    public static void Register()
    {
        Driver.RegisterScene("Menu", MenuScene.Build);
        for (int i = 1; i <= kLevelCount; i++)
        {
            int level = i;
            Driver.RegisterScene("Level " + level, () => LevelScenes.Build(level));
        }
        Driver.RegisterScene("Shared Assets", SharedAssets.Build);
    }
}
