using UnityEngine;

/// <summary>
/// The pause, victory and lost menus of a level. Their panels play in real time, since the pause
/// stops game time; leaving the level plays the loading clip before the next scene loads.
/// </summary>
public class PauseMenu : MonoBehaviour {
	public InGameAnimationSampler pausePanel;
	public InGameAnimationSampler victoryPanel;
	public InGameAnimationSampler lostPanel;
	public InGameLoadingAnimationSampler loadingAnimation;
	public AudioClip clickSound;

	// The panel on screen, or null while the level plays.
	private InGameAnimationSampler m_Shown;
	private bool bLeaving;
	private bool bToMenu;
	private float fLeaveTime;
	// The pick the level started at; a challenge run raises GameSettings' difficulty as it goes.
	private int iStartDifficulty;

	void Start () {
		iStartDifficulty = GameSettings.GetInstance().difficultyLevel;
	}

	public bool IsPaused () {
		return m_Shown == pausePanel;
	}

	public bool IsVictory () {
		return m_Shown == victoryPanel;
	}

	public bool IsLost () {
		return m_Shown == lostPanel;
	}

	/// <summary>
	/// bByPlayer is true for the pause strip and Back, false when the app loses focus: only the
	/// player's pause clicks.
	/// </summary>
	public void EnablePauseMenu (bool bByPlayer) {
		if (bByPlayer) {
			PlayClickSound();
		}
		Show(pausePanel);
		Time.timeScale = 0;
	}

	/// <summary>
	/// A story level's victory unlocks the next level and keeps the highest difficulty that the
	/// level was finished at (-1 none, 0 to 3) for the menu's bowls.
	/// </summary>
	public void EnableVictoryMenu (int score, float hitRate, int longestStreak, int maxScoreFactor) {
		Show(victoryPanel);
		SetScore("score", score);
		SetScore("hitrate", hitRate);
		SetScore("longeststreak", longestStreak);
		SetScore("multiplier", maxScoreFactor);

		GameSettings settings = GameSettings.GetInstance();
		if (!settings.challengeMode) {
			int iLevel = settings.levelIndex;
			PlayerPrefs.SetInt("LevelsUnlocked", System.Math.Max(PlayerPrefs.GetInt("LevelsUnlocked"), System.Math.Min(iLevel + 1, GameSettings.kMaxLevelCount)));
			PlayerPrefs.SetInt("LevelCompDiff" + iLevel, System.Math.Max(PlayerPrefs.GetInt("LevelCompDiff" + iLevel, -1), settings.difficultyLevel));
		}
	}

	public void EnableLostMenu () {
		Show(lostPanel);
	}

	void Show (InGameAnimationSampler panel) {
		m_Shown = panel;
		panel.EnableSamplingAndPlay(true);
	}

	// Fills the Text2D that InGameMenuController put under "scores/<name>".
	void SetScore (string name, object value) {
		GameObject.Find("scores/" + name).GetComponentInChildren<Text2D>().text = value.ToString();
	}

	void PlayClickSound () {
		AudioPlayer.GetInstance().PlaySingle(clickSound, 1);
	}

	void Update () {
		if (m_Shown == null) {
			return;
		}

		if (bLeaving) {
			// Game time may stand still, so the loading clip is timed in real time, as its
			// sampler plays it.
			if (Time.realtimeSinceStartup - fLeaveTime >= loadingAnimation.animation.clip.length) {
				Time.timeScale = 1;
				if (bToMenu) {
					Application.LoadLevel(0);
				} else {
					GameSettings.GetInstance().difficultyLevel = iStartDifficulty;
					Application.LoadLevel("Level " + GameSettings.GetInstance().levelIndex);
				}
			}
			return;
		}

		// Buttons count once the panel's clip has played in, so the tap or Back that opened the
		// menu is not taken again.
		if (m_Shown.GetAnimationTime() < m_Shown.animation.clip.length) {
			return;
		}

		if (IsPaused() && MenuController.IsBackPressed()) {
			Resume();
			return;
		}

		if (Input.GetMouseButtonDown(0)) {
			// One row at the bottom, in 480x320 space: resume (pause), restart or retry (pause,
			// lost) and menu (all three).
			Vector2 v = ScreenUtils.MousePosition480x320();
			if (new Rect(320, 30, 140, 80).Contains(v)) {
				Leave(true);
			} else if (!IsVictory() && new Rect(170, 30, 140, 80).Contains(v)) {
				Leave(false);
			} else if (IsPaused() && new Rect(20, 30, 140, 80).Contains(v)) {
				Resume();
			}
		}
	}

	void Resume () {
		PlayClickSound();
		m_Shown.HideOnAnimationEnd(true);
		m_Shown = null;
		Time.timeScale = 1;
	}

	/// <summary>
	/// To the menu (scene 0), which then plays the loading clip backwards, or the same level again.
	/// </summary>
	void Leave (bool bMenu) {
		PlayClickSound();
		bLeaving = true;
		bToMenu = bMenu;
		fLeaveTime = Time.realtimeSinceStartup;
		loadingAnimation.EnableSamplingAndPlay(true);
		GameSettings.GetInstance().ShowMenuLoadingScreenDisolve(true);
	}
}
