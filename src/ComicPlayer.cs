using UnityEngine;

/// <summary>
/// Shows comic frames on its quad, each for its duration or until a tap, with the flip sound at
/// each page, then the credits where they are enabled, until a tap.
/// </summary>
public class ComicPlayer : MonoBehaviour {
	public GameObject quad;

	// The comics playing, or null.
	private ComicInfo[] m_Comics;
	private AudioClip m_FlipSound;
	private Texture m_Credits;
	private int iPage;
	private float fPageTime;
	private bool bPaused;

	/// <summary>
	/// bIntro tells the intro comics of a story level from the end comics. Both play alike: the
	/// credits that follow the end comics come through EnableCreditsAfterComic.
	/// </summary>
	public void Play (ComicInfo[] comics, AudioClip flipSound, bool bIntro) {
		if (comics == null || comics.Length == 0) {
			return;
		}
		m_Comics = comics;
		m_FlipSound = flipSound;
		iPage = -1;
		NextPage();
	}

	public void EnableCreditsAfterComic (Texture credits) {
		m_Credits = credits;
	}

	public bool IsPlaying () {
		return m_Comics != null;
	}

	public void OnPause (bool pause) {
		bPaused = pause;
	}

	void NextPage () {
		iPage++;
		fPageTime = 0;
		if (iPage < m_Comics.Length) {
			ShowPage(m_Comics[iPage].frame);
		} else if (iPage == m_Comics.Length && m_Credits != null) {
			ShowPage(m_Credits);
		} else {
			quad.renderer.enabled = false;
		}
	}

	void ShowPage (Texture page) {
		quad.renderer.material.mainTexture = page;
		quad.renderer.enabled = true;
		AudioPlayer.GetInstance().PlaySingle(m_FlipSound, 1);
	}

	void Update () {
		if (m_Comics == null || bPaused) {
			return;
		}

		// The comics end the frame after the last page hides, so the tap that closed them does
		// not also reach the level.
		if (!quad.renderer.enabled) {
			m_Comics = null;
			return;
		}

		// A tap counts from the page's second frame, so the tap of the frame that started the
		// comics does not skip the first page.
		bool bTapped = Input.GetMouseButtonDown(0) && fPageTime > 0;
		fPageTime += Time.deltaTime;
		if (bTapped || (iPage < m_Comics.Length && fPageTime >= m_Comics[iPage].duration)) {
			NextPage();
		}
	}
}
