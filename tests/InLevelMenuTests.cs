using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class InLevelMenuTests : GameTest
{
    const string kFinished = "Log: FINISH LEVEL -- DISABLE STUFF";

    // Autoplay (job 27) until the level ends (a menu or the end comics show).
    static void PlayToEnd(MainController main)
    {
        for (int i = 0; i < 200 * 30 && !main.pauseMenu.IsVictory() && !main.pauseMenu.IsLost() && !main.comicPlayer.IsPlaying(); i++)
        {
            AutoplayFrame(main);
        }
    }

    static int Count(string line)
    {
        return Driver.Printed.Count(printed => printed == line);
    }

    static int Heard(string clip)
    {
        return Driver.Heard.Count(heard => heard == clip);
    }

    static string Comic()
    {
        return Driver.Visible().Where(item => item.name == "comic_quad").Select(item => item.texture).SingleOrDefault();
    }

    // Job 18: the pause strip stops the level; resume goes on, restart reloads the level and menu leaves after the loading clip.
    [Fact]
    public void PauseStripStopsTheLevelAndItsButtonsWork()
    {
        MainController main = StartLevel(2);
        Wait(2);
        Vector3 at = main.player.transform.position;
        Tap(240, 50);
        Wait(2);
        Assert.True(main.pauseMenu.IsPaused());
        Assert.Contains("pause_panel", Shown());
        Assert.Equal(1, Heard("click"));
        Assert.Equal(at, main.player.transform.position);

        Tap(90, 70);
        Wait(1);
        Assert.False(main.pauseMenu.IsPaused());
        Assert.DoesNotContain("pause_panel", Shown());
        Assert.NotEqual(at, main.player.transform.position);

        Tap(240, 50);
        Wait(1);
        Tap(240, 70);
        Wait(0.5f);
        Assert.Equal(1, Count("Scene: Level 2"));
        Wait(1);
        Assert.Equal(2, Count("Scene: Level 2"));
        Assert.Equal(1, Time.timeScale);

        Wait(1);
        Tap(240, 50);
        Wait(1);
        Tap(390, 70);
        Wait(1.5f);
        Assert.True(Printed("Scene: Menu"));
        Assert.True(GameSettings.GetInstance().bDisolveLoadingInMenu);
    }

    // Rule: Back opens and closes the pause, but not with the press that opened it; focus loss pauses without a click and is ignored while a menu shows.
    [Fact]
    public void BackTogglesThePauseAndFocusLossPausesQuietly()
    {
        MainController main = StartLevel(2);
        Wait(1);
        Key(KeyCode.Escape);
        Assert.True(main.pauseMenu.IsPaused());
        Assert.Equal(0, Time.timeScale);
        Key(KeyCode.Escape);
        Assert.True(main.pauseMenu.IsPaused());
        Wait(0.5f);
        Key(KeyCode.Escape);
        Assert.False(main.pauseMenu.IsPaused());
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(2, Heard("click"));

        Driver.ApplicationPause(true);
        Driver.ApplicationPause(false);
        Wait(1);
        Assert.True(main.pauseMenu.IsPaused());
        Assert.Equal(2, Heard("click"));
        Tap(90, 70);
        Wait(0.5f);
        Assert.False(main.pauseMenu.IsPaused());

        main.pauseMenu.EnableLostMenu();
        Driver.ApplicationPause(true);
        Assert.True(main.pauseMenu.IsLost());
        Assert.False(main.pauseMenu.IsPaused());
    }

    // Job 19: a finished story level shows its four scores, saves the unlock and the difficulty, and its menu button leaves.
    [Fact]
    public void FinishedStoryLevelShowsScoresAndSavesProgress()
    {
        MainController main = StartLevel(2, 1);
        PlayToEnd(main);
        Wait(1);
        Assert.True(main.pauseMenu.IsVictory());
        Assert.Contains("victory_panel", Shown());
        Icons icons = main.icons;
        Assert.True(icons.GetScore() > 0);
        string[] expected = { icons.GetScore().ToString(), icons.GetHitRate().ToString(), icons.GetLongestStreak().ToString(), icons.GetMaxScoreFactor().ToString() };
        Text2D[] texts = new[] { "score", "hitrate", "longeststreak", "multiplier" }.Select(name => GameObject.Find("scores/" + name).GetComponentInChildren<Text2D>()).ToArray();
        Assert.Equal(expected, texts.Select(text => text.text));
        Assert.All(texts, text => Assert.Contains(Driver.Visible(), item => item.gameObject == text.gameObject));
        Assert.Equal(3, PlayerPrefs.GetInt("LevelsUnlocked"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelCompDiff2"));

        Tap(390, 70);
        Wait(1.5f);
        Assert.True(Printed("Scene: Menu"));
    }

    // Job 19: a story level at success -1 shows the lost menu, saves nothing, and retry plays it again.
    [Fact]
    public void StoryLevelIsLostAtMinusOneAndRetried()
    {
        MainController main = StartLevel(2);
        Wait(20);
        Assert.True(main.pauseMenu.IsLost());
        Assert.Contains("lost_panel", Shown());
        Assert.Equal(0, Count(kFinished));
        Assert.Equal(0, PlayerPrefs.GetInt("LevelsUnlocked"));

        Tap(90, 70);
        Wait(1);
        Assert.True(main.pauseMenu.IsLost());
        Tap(240, 70);
        Wait(1.5f);
        Assert.Equal(2, Count("Scene: Level 2"));
    }

    // Rule: a challenge run has no intro comics and ends at success -1 with the victory menu, saving nothing.
    [Fact]
    public void ChallengeRunEndsInVictoryWithoutSaving()
    {
        MainController main = StartLevel(1, 2, true);
        Assert.False(main.comicPlayer.IsPlaying());
        Wait(30);
        Assert.True(main.pauseMenu.IsVictory());
        Assert.Equal(0, PlayerPrefs.GetInt("LevelsUnlocked"));
        Assert.Equal(-1, PlayerPrefs.GetInt("LevelCompDiff1", -1));
    }

    // Rule: a victory keeps the better difficulty and the highest unlock, at most kMaxLevelCount; the victory menu has no restart.
    [Fact]
    public void VictoryKeepsTheBestResultsAndHasNoRestart()
    {
        MainController main = StartLevel(4);
        GameSettings settings = GameSettings.GetInstance();
        PlayerPrefs.SetInt("LevelsUnlocked", 6);
        PlayerPrefs.SetInt("LevelCompDiff4", 3);
        main.pauseMenu.EnableVictoryMenu(10, 50, 3, 2);
        Assert.Equal(6, PlayerPrefs.GetInt("LevelsUnlocked"));
        Assert.Equal(3, PlayerPrefs.GetInt("LevelCompDiff4"));
        settings.levelIndex = 6;
        settings.difficultyLevel = 0;
        main.pauseMenu.EnableVictoryMenu(10, 50, 3, 2);
        Assert.Equal(7, PlayerPrefs.GetInt("LevelsUnlocked"));
        Assert.Equal(0, PlayerPrefs.GetInt("LevelCompDiff6"));
        settings.levelIndex = GameSettings.kMaxLevelCount;
        main.pauseMenu.EnableVictoryMenu(10, 50, 3, 2);
        Assert.Equal(GameSettings.kMaxLevelCount, PlayerPrefs.GetInt("LevelsUnlocked"));

        Wait(1);
        Tap(240, 70);
        Tap(90, 70);
        Wait(1.5f);
        Assert.Equal(2, Driver.Printed.Count(line => line.StartsWith("Scene: ")));
    }

    // Job 20: the intro comics turn by tap or duration with a flip each, the level waits and taps miss no notes; focus loss freezes a page.
    [Fact]
    public void IntroComicsPlayBeforeTheLevelMoves()
    {
        MainController main = StartLevel(1);
        Vector3 at = main.player.transform.position;
        Assert.Equal("intro_comic1", Comic());
        Wait(3);
        Assert.Equal("intro_comic1", Comic());
        Tap(240, 160);
        Assert.Equal("intro_comic2", Comic());
        Assert.Equal(2, Heard("comic_flip"));

        Driver.ApplicationPause(true);
        Wait(6);
        Assert.Equal("intro_comic2", Comic());
        Assert.False(main.pauseMenu.IsPaused());
        Driver.ApplicationPause(false);
        Wait(4.1f);
        Assert.Equal("intro_comic3", Comic());
        Assert.Equal(at, main.player.transform.position);

        Tap(240, 160);
        Wait(0.5f);
        Assert.Null(Comic());
        Assert.NotEqual(at, main.player.transform.position);
        Assert.Equal(0, main.icons.GetSuccessRate());
    }

    // Job 20: after level 10 the end comics, then the credits until a tap, then the victory menu once.
    [Fact]
    public void EndComicsAndCreditsLeadToOneVictoryMenu()
    {
        MainController main = StartLevel(10);
        PlayToEnd(main);
        Assert.Equal("end_comic1", Comic());
        Assert.False(main.pauseMenu.IsVictory());
        Wait(4.1f);
        Assert.Equal("end_comic2", Comic());
        Tap(240, 160);
        Wait(6);
        Assert.Equal("credits", Comic());
        Assert.False(main.pauseMenu.IsVictory());

        Tap(240, 160);
        Wait(3);
        Assert.Null(Comic());
        Assert.True(main.pauseMenu.IsVictory());
        Assert.Equal(1, Count(kFinished));
        Assert.Equal(GameSettings.kMaxLevelCount, PlayerPrefs.GetInt("LevelsUnlocked"));
    }
}
