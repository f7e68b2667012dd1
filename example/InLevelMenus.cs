using UnityEngine;

/// <summary>
/// The in-level menus of the "Shared Assets" scene: the pause menu with its pause, victory and lost
/// panels (hidden until shown, each with a clip that its sampler plays in real time), and the comic
/// player with its hidden quad, both in front of the GUI camera.
/// </summary>
public static class InLevelMenus
{
    public const float kPanelClipLength = 0.5f;

    /// <summary>
    /// textPrefab is the Text2D prefab that InGameMenuController puts under the victory panel's
    /// "scores/..." children: it gets a disabled MeshRenderer, so that its copies start hidden
    /// with the panel. loadingAnimation is the loading clip object, which gets the sampler that
    /// PauseMenu plays when the level is left.
    /// </summary>
    public static void Build(MainController main, GameObject textPrefab, GameObject loadingAnimation)
    {
        GameObject menu = new GameObject("PauseMenu");
        PauseMenu pauseMenu = menu.AddComponent<PauseMenu>();
        pauseMenu.pausePanel = Panel(menu, "pause_panel");
        pauseMenu.victoryPanel = Panel(menu, "victory_panel");
        pauseMenu.lostPanel = Panel(menu, "lost_panel");
        pauseMenu.loadingAnimation = loadingAnimation.AddComponent<InGameLoadingAnimationSampler>();
        pauseMenu.clickSound = Art.Sound("click");
        GameObject scores = Art.Child(pauseMenu.victoryPanel.gameObject, "scores");
        foreach (string name in new[] { "hitrate", "longeststreak", "multiplier", "score" })
        {
            Art.Child(scores, name);
        }
        textPrefab.AddComponent<MeshRenderer>().enabled = false;
        menu.AddComponent<InGameMenuController>().textPrefab = textPrefab;
        menu.transform.position = new Vector3(0, 0, 3);
        main.pauseMenu = pauseMenu;

        main.comicPlayer = new GameObject("ComicPlayer").AddComponent<ComicPlayer>();
        main.comicPlayer.quad = Art.Quad("comic_quad", main.comicPlayer.transform);
        main.comicPlayer.quad.renderer.enabled = false;
        main.comicPlayer.transform.position = new Vector3(0, 0, 2);
    }

    static InGameAnimationSampler Panel(GameObject menu, string name)
    {
        GameObject panel = Art.Quad(name, menu.transform);
        panel.renderer.enabled = false;
        panel.AddComponent<Animation>().clip = Art.Clip(name, kPanelClipLength);
        return panel.AddComponent<InGameAnimationSampler>();
    }
}
