/*
 * Tracks the note icons of a lane-based rhythm game and turns player input into hits, misses,
 * score and streaks. Notes are queued with InsertIcon as ActionIcon entries. Each frame UpdateUI
 * counts the notes that have passed the hit window, moves pooled icon objects toward the camera,
 * animates the notes that can be hit now, and marks the unpressed ones as failed. OnClick maps a
 * screen point to a side and one of four rows and presses the matching note. Finishing two runs of
 * star notes sets a flag that InsertDragon turns into star power mode, which is run by
 * maggotIcons. Start must run before UpdateUI, and the loops stop at the first note outside their
 * window, so notes must be inserted in ascending offset order.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Icons
{
    /// <summary>
    /// Horizontal distance of the note lanes from the centre. GetGUIOffsetX scales it by the screen
    /// aspect ratio.
    /// </summary>
    private const float kGUIOffsetX_iPhone = 2.35f;
    private const float kGUIScaleY = 1.15f;
    /// <summary>
    /// Vertical spacing between rows: 1.15 * 0.8 = 0.92. GetGUIPosition maps rows 0..3 to y =
    /// -1.38, -0.46, 0.46 and 1.38.
    /// </summary>
    private const float kGUIFactortY = (kGUIScaleY * 0.8f);
    public const float kGUIButtonZ = 3.2f;
    public const float kGUIIconsZ = 2.4f;
    /// <summary>
    /// A note's z runs from kGUIIconsZ to kGUIIconsZ + kGUIIconsZLength as its approach value t in
    /// UpdateUI goes from 0 to 1.
    /// </summary>
    public const float kGUIIconsZLength = 8.0f;
    public const float kGUILinesZ = 6.7f;

    public Material materialNote;
    public Material materialNoteFail;
    public Material materialNoteSuccess;
    public Material materialNoteStar;
    public Material materialNoteEnemy;
    public Material[] materialsNoteReady;
    public Material[] materialsNoteStarReady;
    public GameObject templateHitIcon;
    public GameObject templateBrokenNote;
    public GameObject templateLine;
    public GameObject templateLineRed;
    public GameObject templateLineProgress;
    public MaggotPoints maggotPoints;
    public MaggotIcons maggotIcons;

    public Text2D streakInfoText;
    public InfoTextAnimator streakInfoTextAnimator;
    public AudioClip pressCorrectSound;
    public AudioClip pressMissedSound;

    public InGameTutorialArrow tutorialArrowPrefab;
    InGameTutorialArrowCounter tutorialArrowCounter;

    

    public StarPowerCone starPowerConePrefab;
    /// <summary>
    /// Goes up on each pressed star note and is reset to 0 when a star note fails.
    /// </summary>
    int pressedIconStarCount = 0;

    ArrayList brokenIcons = new ArrayList();
    /// <summary>
    /// ActionIcon entries in insertion order. UpdateUI, OnClick and SimulateClicks break at the
    /// first entry beyond their window, so they rely on ascending offsets.
    /// </summary>
    ArrayList icons = new ArrayList();
    ObjectPool hitIconPool;

    bool bStartPowerMode = false;
    public GUIMainPanel guiMainPanel;
    public GUIStarPowerText guiStarPowerText;

    /// <summary>
    /// Number of leading entries in icons already tallied as hit or missed. It is decremented when
    /// a tallied entry is removed, so it stays a valid index.
    /// </summary>
    int countedIcons = 0;
    int score = 0;
    int streak = 0;
    int longestStreak = 0;
    /// <summary>
    /// Score multiplier, kept between 1 and 4. maxScoreFactor records its peak.
    /// </summary>
    int scoreFactor = 1;
    int maxScoreFactor = 1;
    int streakForScoreFactor = 0;
    /// <summary>
    /// Rises by ActionIcon.kSuccessRate per hit and falls by fail rates. UpdateUI caps it at 1.
    /// Only its negative part is shown as the blood value.
    /// </summary>
    float successRate = 0;
    int hitIconCount = 0;
    int totalIconCount = 0;
    /// <summary>
    /// Number of completed star runs since the last dragon. Reaching 2 requests a dragon.
    /// </summary>
    int starRangeCount = 0;
    bool dragonGenerationRequired = false;
    float currentOffset;

    /// <summary>
    /// Fade timer for the streak text, lowered by deltaTime/2 and used as alpha clamped to 1. A
    /// value of 2 keeps the text opaque for about two seconds, then fades it over two more.
    /// </summary>
    float streakInfoFactor = 0;
    /// <summary>
    /// Index into streaks of the next milestone to announce. It resets to 0 on any miss or wrong
    /// press.
    /// </summary>
    int nextStreakIndex = 0;
    bool longestStreakShown = false;

    int[] streaks = { 2, 5, 10, 20, 30, 40, 50, 100, 150, 200 };

    int starActionCount = 0;
    bool starActionFlag = true;

    /// <summary>
    /// The two most recently spawned red lines, newest first, so DestroyIconObjects can remove
    /// them.
    /// </summary>
    GameObject[] redLineLastObjects = new GameObject[2];

    /// <summary>
    /// True only while power mode is on and the maggot's progress is within [0, 1].
    /// playBonusAnimation reports whether fOffset, taken relative to the last UpdateUI offset, lies
    /// in the maggot zone.
    /// </summary>
    public bool IsStarPowerMode(float fOffset, out bool playBonusAnimation)
    {
        if (bStartPowerMode)
        {
            float progress = maggotIcons.GetProgress();
            playBonusAnimation = maggotIcons.IsOnMaggotZone(fOffset - currentOffset);
            return progress >= 0.0f && progress <= 1.0f;
        }
        else
        {
            playBonusAnimation = false;
            return false;
        }
    }

    public void Start()
    {
        // Enemy notes get the plain note material from here on.
        materialNoteEnemy = materialNote;

        tutorialArrowCounter = new InGameTutorialArrowCounter(tutorialArrowPrefab);
        // prepare streakInfo stuff
        Material m = (Material)UnityEngine.Object.Instantiate(streakInfoText.material);
        streakInfoText.material = m;
        streakInfoText.renderer.material = m;
        m.color = new Color(1, 1, 1, 0);
        m.renderQueue = 2005;

        // prepare hitIcon pool
        hitIconPool = new ObjectPool(templateHitIcon, 30);

        brokenIcons = new ArrayList();
    }

    /// <summary>
    /// Cached lane offset, shared by every instance. The value -1 means not yet computed. It is
    /// computed once, so later aspect changes are not picked up.
    /// </summary>
    static float sGUIOffsetX = -1;

    private static float GetGUIOffsetX()
    {
        if (sGUIOffsetX < 0)
        {
            // For example, an aspect ratio of 1.5 gives 2.35 * 1.5 / 480 * 320 = 2.35, the base
            // constant unchanged.
            sGUIOffsetX = kGUIOffsetX_iPhone * ScreenUtils.GetScreenAspectRatio() / 480f * 320;
        }
        return sGUIOffsetX;
    }

    /// <summary>
    /// Only records the note. Its visible object is fetched from the pool by UpdateUI once the note
    /// comes into view.
    /// </summary>
    public ActionIcon InsertIcon(float offset, bool rightSide, int hitAreaPosition, Enemy enemy, bool star)
    {
        ActionIcon ai = new ActionIcon();
        ai.position = hitAreaPosition;
        ai.rightSide = rightSide;
        ai.enemy = enemy;
        if (enemy != null)
            enemy.hasNote = true;
        ai.offset = offset;
        ai.star = star;
        icons.Add(ai);
        return ai;
    }

    public bool IsDragonRequired()
    {
        return dragonGenerationRequired && !bStartPowerMode;
    }

    /// <summary>
    /// Acts only when a dragon was requested, and clears the request so it runs once. The maggot
    /// length is dragonEnd - dragonStart. Its first parameter grows with difficulty: level 2 gives
    /// 2 * 0.25 + 0.05 = 0.55. The start is made relative to the last UpdateUI offset, and the side
    /// is picked at random. Star runs start counting from zero again.
    /// </summary>
    public void InsertDragon(float dragonStart, float dragonEnd, Enemy[] enemies, float[] enemyOffsets)
    {
        if (dragonGenerationRequired)
        {
            dragonGenerationRequired = false;

            guiStarPowerText.EnableStartPowerText(true);

            // start power mode
            bStartPowerMode = true;
            maggotPoints = new MaggotPoints();
            maggotPoints.Init(GameSettings.GetInstance().difficultyLevel * 0.25f + 0.05f, dragonEnd - dragonStart);
            maggotIcons.GenerateNewMaggot(maggotPoints, dragonStart - currentOffset, 0.0f, UnityEngine.Random.value >= 0.5f, enemies, enemyOffsets, tutorialArrowCounter);

            starRangeCount = 0;
        }
    }

    public static Vector3 GetGUIPosition(bool rightSide, int position, float z)
    {
        float fGUIOffsetX = GetGUIOffsetX();
        // Row 0 gives y = (0 - 1.5) * 0.92 = -1.38. Row 3 gives +1.38. The left side mirrors x.
        return new Vector3(rightSide ? fGUIOffsetX : -fGUIOffsetX, (position - 1.5f) * kGUIFactortY, z);
    }

    private static Vector3 GetGUIPosition(ActionIcon ai, float z)
    {
        return GetGUIPosition(ai.rightSide, ai.position, z);
    }

    public void UpdateUI(float currentOffset, float offsetDelta)
    {
        // Stored so that IsStarPowerMode and InsertDragon can convert absolute offsets into local
        // ones.
        this.currentOffset = currentOffset;

        if (bStartPowerMode)
        {
            maggotIcons.UpdateMaggot(offsetDelta, currentOffset);
            if (maggotIcons.HasMaggotEnded())
            {
                // stop start power mode
                guiStarPowerText.EnableStartPowerText(false);
                bStartPowerMode = false;
                maggotIcons.DestroyObjects();

                guiMainPanel.SetCounterValue(0);
            }
            else
            {
                // The counter counts down with maggot progress, truncated. At progress 0.5 it
                // shows (int)(6 * 0.5) = 3.
                guiMainPanel.SetCounterValue((int)(6 * (1 - maggotIcons.GetProgress())));
            }
        }

        // count unused icons
        for (; countedIcons < icons.Count && (((ActionIcon)icons[countedIcons]).offset - currentOffset) < MainController.kHitMinOffset; countedIcons++)
        {
            // The loop above tallies each note exactly once, in list order, as soon as its local
            // offset drops below kHitMinOffset. A pressed note counts as a hit; any other note
            // counts as a miss.
            ActionIcon ai = (ActionIcon)icons[countedIcons];
            if (ai.pressed)
            {
                hitIconCount++;
                streak++;
                streakForScoreFactor++;

                bool skipStreakInfo = false;

                // The first time in a run that the streak passes the record, a record message is
                // shown once. skipStreakInfo stops a milestone message from overwriting it in the
                // same pass.
                if (streak > longestStreak)
                {
                    longestStreak = streak;
                    if (!longestStreakShown)
                    {
                        skipStreakInfo = true;

                        streakInfoText.text = "New longest streak - " + longestStreak + "!";
                        streakInfoTextAnimator.AnimateText();
                        streakInfoFactor = 1;
                        longestStreakShown = true;
                    }
                }

                if (!skipStreakInfo && streak == streaks[nextStreakIndex])
                {
                    streakInfoText.text = "Streak - " + streak;
                    streakInfoTextAnimator.AnimateText();
                    streakInfoFactor = 1;
                    nextStreakIndex++;

                    // Clamping keeps the index valid. After 200 is reached, streaks[9] = 200 stays
                    // the target and no further milestones are announced.
                    if (nextStreakIndex >= streaks.Length)
                    {
                        nextStreakIndex = streaks.Length - 1;
                    }
                }

                // Every 6 counted hits in a row raise the multiplier by one, up to 4. Hits 6, 12
                // and 18 take it to 2, 3 and 4.
                if (streakForScoreFactor == 6)
                {
                    scoreFactor++;
                    streakForScoreFactor = 0;

                    if (scoreFactor > 4)
                    {
                        scoreFactor = 4;
                    }

                    if (scoreFactor > maxScoreFactor)
                    {
                        maxScoreFactor = scoreFactor;
                    }
                }

                // Points for a hit are the multiplier times the note's own score.
                score += scoreFactor * ai.GetScore();
                guiMainPanel.SetScoreValue(score);

                successRate += ActionIcon.kSuccessRate;
                guiMainPanel.UpdateBloodValue(successRate > 0 ? 0 : -successRate);
                guiMainPanel.EnableMultiplier(scoreFactor);
            }
            else
            {
                // A miss shows the record summary if a record was set in this run. Factor 2 keeps
                // that text up longer. The miss then resets streak and multiplier fully and lowers
                // successRate by the note's fail rate.
                if (longestStreakShown)
                {
                    streakInfoText.text = "Longest streak - " + longestStreak + "!";
                    streakInfoTextAnimator.AnimateText();
                    streakInfoFactor = 2;

                    longestStreakShown = false;
                }

                nextStreakIndex = 0;
                streak = 0;
                scoreFactor = 1;
                streakForScoreFactor = 0;
                successRate -= ai.GetFailRate();

                guiMainPanel.UpdateBloodValue(successRate > 0 ? 0 : -successRate);
                guiMainPanel.EnableMultiplier(scoreFactor);
            }

            totalIconCount++;
        }

        if (streakInfoFactor > 0)
        {
            streakInfoFactor -= Time.deltaTime / 2;

            if (streakInfoFactor > 0)
            {
                streakInfoText.material.color = new Color(1, 1, 1, Mathf.Min(1, streakInfoFactor));
            }
        }

        successRate = Mathf.Min(successRate, 1.0f);

        for (int i = 0; i < icons.Count; i++)
        {
            ActionIcon ai = (ActionIcon)icons[i];
            float localOffset = ai.offset - currentOffset;

            // destroy note
            float t = (localOffset - MainController.kHitMinOffset) / (MainController.kHitShowOffset - MainController.kHitMinOffset);
            if (t > 1)
            {
                break;
            }
            // Notes well past the hit line go back to the pool and leave the list. i-- revisits
            // the slot that the next note shifts into. The tally loop has already counted every
            // note this far behind, so countedIcons is lowered to match.
            if (t < -0.13f)
            {
                ai.Clear(hitIconPool);
                icons.Remove(ai);
                i--;
                countedIcons--;
            }
            else
            {
                // instantiate note
                if (ai.icon == null)
                {
                    // The object is fetched on first sight. Its material is enemy first, then
                    // star, then plain.
                    ai.icon = hitIconPool.GetObject(out ai.hitIconIndex);
                    ai.icon.renderer.material = ai.UseEnemyIcon() ? materialNoteEnemy : ai.star ? materialNoteStar : materialNote;
                    ai.SetPrepared();
                    GUINote gn = ai.icon.GetComponent<GUINote>();
                    gn.EnableAdditionalMeshes(ai.star, ai.GetEnemyIconPrefab(), ai.GetEnemyIconEffectPrefab(), ai.rightSide);
                }
                // set position
                ai.icon.transform.localPosition = GetGUIPosition(ai, t*kGUIIconsZLength + kGUIIconsZ);
                float iconScale = 0.7f;
                ai.icon.transform.localScale = new Vector3(iconScale, iconScale, iconScale);
                if (localOffset > MainController.kHitMinOffset && localOffset < MainController.kHitMaxOffset && !ai.pressed)
                {
                    // At most one arrow per note. The counter may return null once its quota is
                    // used up.
                    if (!ai.tutorialArrowAssigned)
                    {
                        ai.tutorialArrow = tutorialArrowCounter.SpawnArrow(ai.rightSide, ai.icon.transform, ai.star ? InGameTutorialArrow.Type.Collect : InGameTutorialArrow.Type.Press);
                        ai.tutorialArrowAssigned = true;
                    }

                    float magicScale = 1.4f;
                    float readyIconScale = iconScale;
                    if (ai.readyAnimationTime < 0) // handle previous animation
                    {
                        ai.readyAnimationTime = 0;
                    }
                    else
                    {
                        // The animation time speeds up as it grows, at 2 + 2 * time per second.
                        // Scale moves from 0.7 to 1.4 plus a bounce that makes two sine cycles and
                        // dies out as time reaches 1. At time 0.25 this gives 0.875 + 0.75 =
                        // 1.625.
                        ai.readyAnimationTime += Time.deltaTime * (2.0f + ai.readyAnimationTime*2.0f);
                        if (ai.readyAnimationTime < 1)
                        {
                            readyIconScale = Mathf.Lerp(iconScale, magicScale, ai.readyAnimationTime) + (Mathf.Sin(ai.readyAnimationTime*4*Mathf.PI-Mathf.PI/2)+1f)*0.5f*(1-ai.readyAnimationTime);
                        }
                        else
                        {
                            readyIconScale = magicScale;
                        }
                    }

                    if (!ai.UseEnemyIcon())
                    {
                        Material[] materials = ai.star ? materialsNoteStarReady : materialsNoteReady;
                        // The ready material steps through the array at half the animation time
                        // and keeps going after the scale settles. With 4 materials, time 1 gives
                        // index (int)1.5 = 1, and time 2 or more reaches the last one.
                        int materialIndex = (int)Mathf.Clamp((materials.Length - 1) * ai.readyAnimationTime * 0.5f, 0, materials.Length - 1);
                        ai.icon.renderer.material = materials[materialIndex];
                    }

                    ai.icon.transform.localScale = new Vector3(readyIconScale, readyIconScale, readyIconScale);
                }
                else
                {
                    // A note fails once when it passes kHitMinOffset unpressed. For a star note,
                    // the star run is broken first.
                    if (localOffset < MainController.kHitMinOffset && !ai.pressed && !ai.failed)
                    {
                        if (ai.star)
                        {
                            FailStars(i);
                        }
                        ai.SetFailed(materialNoteFail, pressMissedSound);

                        SpawnSuperRedLine(ai);
                        CameraShaker.ShakeIt();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Presses the first unpressed note at or past kHitMinOffset, but does nothing if that note is
    /// more than 1.78 ahead. It builds a screen point that OnClick maps back to that note's side
    /// and row.
    /// </summary>
    public void SimulateClicks(float currentOffset, ref float targetHitPosition)
    {
        ActionIcon currentIcon = null;
        foreach (ActionIcon ai in icons)
        {
            float localOffset = ai.offset - currentOffset;
            if (localOffset >= MainController.kHitMinOffset && !ai.pressed)
            {
                if (localOffset > 1.78f)
                {
                    break;
                }

                currentIcon = ai;
                break;

            }
        }
        if (currentIcon != null)
        {
            float hy = (currentIcon.position - 1.5f) / 2f * kGUIScaleY;
            float hxf = 0.45f;
            // hy is scaled by 0.45 so that OnClick's division by |x - 0.5| = 0.45 cancels it. For
            // row 2: hy = 0.2875, hyf ≈ 0.129, OnClick gets y = 0.129 / 0.45 / 1.15 = 0.25 and row
            // (int)(0.25 * 2 + 2) = 2.
            float hyf = hxf * hy;
            if (!currentIcon.rightSide)
            {
                hxf = -hxf;
            }

            {
                float rand = 0.03f;
                // The jitter of ±0.03 makes simulated presses land near the note's centre rather
                // than exactly on it.
                hxf += Rand.RandFloat(-rand, rand);
                hyf += Rand.RandFloat(-rand, rand);
            }


            Vector2 fakePos = new Vector2((hxf + 0.5f) * Screen.width, (hyf + 0.5f) * Screen.height);

            OnClick(currentOffset, ref targetHitPosition, fakePos);

            ClickTracker.SimulateClick(fakePos);
        }
    }

    /// <summary>
    /// Removes the last two red lines and every note object, then empties the list.
    /// </summary>
    public void DestroyIconObjects()
    {
        if (redLineLastObjects[0])
        {
            UnityEngine.MonoBehaviour.Destroy(redLineLastObjects[0]);
        }
        if (redLineLastObjects[1])
        {
            UnityEngine.MonoBehaviour.Destroy(redLineLastObjects[1]);
        }

        // destroy icons
        for (int i = 0; i < icons.Count; i++)
        {
            ActionIcon ai = (ActionIcon)icons[i];
            UnityEngine.MonoBehaviour.Destroy(ai.icon);
        }
        icons.Clear();
    }

    public float GetSuccessRate()
    {
        return successRate;
    }

    static int NextNonStarRange()
    {
        return Rand.RandInt(5, 10);
    }

    /// <summary>
    /// Alternates between runs of star and non-star actions and returns whether the current action
    /// is a star. A star run is 3 * (starRangeCount + 1) long: 3 at first, 6 after one completed
    /// run. A non-star run has a random length.
    /// </summary>
    public bool UpdateStarActionCount()
    {
        if (starActionCount <= 0)
        {
            starActionFlag = !starActionFlag;
            starActionCount = starActionFlag ? 3 * (starRangeCount + 1) : NextNonStarRange();
        }
        starActionCount--;
        return starActionFlag;
    }

    /// <summary>
    /// Starting at the failed note, strips the star from each following star note up to the first
    /// plain note. This removes their arrows and extra meshes. If the last note examined was a star
    /// and a star run is active, the run switches to non-star with a random length added.
    /// </summary>
    void FailStars(int iconIndex)
    {
        pressedIconStarCount = 0;

        bool nextNoteWasStar = true;    // typically if a star fails, the next note was a star also. If not, then it will reset the pattern (that is, it will make the next thing show a fire icon, not a star icon)

        for (int j = iconIndex; j < icons.Count; j++)
        {
            ActionIcon followingIcon = (ActionIcon)icons[j];
            nextNoteWasStar = followingIcon.star;
            if (followingIcon.star)
            {
                followingIcon.star = false;
                UnityEngine.MonoBehaviour.Destroy(followingIcon.tutorialArrow);
                if (followingIcon.icon != null)
                {
                    followingIcon.icon.renderer.material = followingIcon.UseEnemyIcon() ? this.materialNoteEnemy : this.materialNote;
                    GUINote gn = followingIcon.icon.GetComponent<GUINote>();
                    gn.DisableAdditionalMeshes(false, false);
                }
            }
            else
            {
                break;
            }
        }
        if (nextNoteWasStar)
        {
            if (starActionFlag)
            {
                starActionFlag = false;
                starActionCount += Icons.NextNonStarRange();
            }
        }
    }

    public void OnClickHeld(float currentOffset, ref float targetHitPosition)
    {
        Vector2 mousePos = Input.mousePosition;

        // Held input matters only during power mode.
        if (bStartPowerMode)
        {
            maggotIcons.OnClickHeld(currentOffset, mousePos);
        }
    }

    public void OnClickNotHeld()
    {
        if (bStartPowerMode)
        {
            maggotIcons.OnClickNotHeld();
        }
    }

    public void OnClick(float currentOffset, ref float targetHitPosition)
    {
        OnClick(currentOffset, ref targetHitPosition, Input.mousePosition);
    }

    /// <summary>
    /// Positions are normalised to 0..1. The middle half of the screen width is ignored.
    /// </summary>
    public void OnClick(float currentOffset, ref float targetHitPosition, Vector2 mousePos)

    {
        mousePos.x /= Screen.width;
        mousePos.y /= Screen.height;

        // hidden button
        if (mousePos.x > 0.25f && mousePos.x < 0.75f)
        {
            return;
        }

        bool rightSide = mousePos.x > 0.5f;
        // The row comes from height divided by horizontal distance from the centre, so rows fan
        // out from the middle. A click at (0.9, 0.7) gives y = 0.2 / 0.4 / 1.15 ≈ 0.435 and row
        // (int)2.87 = 2.
        float y = (mousePos.y - 0.5f) / Mathf.Abs((mousePos.x - 0.5f)) / kGUIScaleY;
        int position = (int)(y * 2f + 2);
        // The cast truncates toward zero, so values down to -1 exclusive still become row 0.
        if (position < 0 || position > 3)
        {
            return;
        }
        int itemIndex = -1;
        // Only notes in the hit window that are not yet pressed are considered. itemIndex tracks
        // list positions so the next note can be checked.
        foreach (ActionIcon ai in icons)
        {
            itemIndex++;

            float localOffset = ai.offset - currentOffset;
            if (localOffset < MainController.kHitMinOffset || ai.pressed)
            {
                continue;
            }
            if (localOffset > MainController.kHitMaxOffset)
            {
                break;
            }

            if (ai.rightSide == rightSide && ai.position == position)
            {
                // press!!!
                GUINote gn = ai.icon.GetComponent<GUINote>();
                gn.OnClick();

                ai.SetPressed(materialNoteSuccess, pressCorrectSound);

                SpawnBrokenPiece(ai);
                
                SpawnSuperGreenLine(ai);
                // The quad count is 1..8, based on the streak before this hit, because hits are
                // tallied later in UpdateUI.
                SpawnSuperGreenProgressLine(ai, streak % 8 + 1);

                if (ai.star)
                {
                    pressedIconStarCount++;

                    // The variable holds whether the next note is a star. When it is not, or there
                    // is no next note, this star run is complete.
                    bool nonStarIconNext = false;
                    if ((itemIndex + 1) < icons.Count)
                    {
                        ActionIcon next = (ActionIcon)icons[itemIndex + 1];
                        nonStarIconNext = next.star;
                    }

                    if (!nonStarIconNext)
                    {
                        starRangeCount++;
                        // The counter shows the triangular number of completed runs: 1 after the
                        // first, 1 + 2 = 3 after the second, which also requests a dragon.
                        int progressCounter = 0;
                        for (int i = 1; i <= starRangeCount; i++)
                        {
                            progressCounter += i;
                        }
                        guiMainPanel.SetCounterValue(progressCounter);

                        if (starRangeCount == 2)
                        {
                            dragonGenerationRequired = true;
                        }

                        StarPowerCone.Spawn(starPowerConePrefab, ai.icon.transform, ai.rightSide, ai.position, true);
                    }
                    else
                    {
                        StarPowerCone.Spawn(starPowerConePrefab, ai.icon.transform, ai.rightSide, ai.position, false);
                    }
                }

                if (ai.enemy != null)
                {
                    ai.enemy.SetIsHit();
                }

                targetHitPosition = ai.position;
                return;
            }
        }

        // hit error
        SpawnSuperRedLine(position, rightSide);
        nextStreakIndex = 0;
        streak = 0;

        if (scoreFactor > 1)
        {
            scoreFactor--;
        }

        streakForScoreFactor = 0;
        successRate -= ActionIcon.kFailRate;
        guiMainPanel.UpdateBloodValue(successRate > 0 ? 0 : -successRate);
        guiMainPanel.EnableMultiplier(scoreFactor);
    }

    private void SpawnBrokenPiece(ActionIcon icon)
    {
        GameObject go = (GameObject)UnityEngine.MonoBehaviour.Instantiate(templateBrokenNote);
        // The broken piece appears 0.5 above the note with the same rotation.
        go.transform.position = new Vector3(icon.icon.transform.position.x, icon.icon.transform.position.y + 0.5f, icon.icon.transform.position.z);
        go.transform.localEulerAngles = icon.icon.transform.localEulerAngles;
        brokenIcons.Add(go);
    }

    private void SpawnSuperGreenLine(ActionIcon icon)
    {
        GameObject go = (GameObject)UnityEngine.MonoBehaviour.Instantiate(templateLine);
        go.transform.position = GetGUIPosition(icon, kGUILinesZ);
        go.transform.localScale = new Vector3(12f, 1.45f, 4f);
    }

    private void SpawnSuperGreenProgressLine(ActionIcon icon, int iProgressQuads)
    {
        GameObject go = (GameObject)UnityEngine.MonoBehaviour.Instantiate(templateLineProgress);
        go.transform.position = GetGUIPosition(icon, kGUILinesZ-1);
        go.transform.localScale = Vector3.one;

        GUIProgressQuad progressQuad = go.GetComponent<GUIProgressQuad>();
        progressQuad.InitQuads(iProgressQuads);
    }

    private void SpawnSuperRedLine(ActionIcon icon)
    {
        SpawnSuperRedLine(icon.position, icon.rightSide);
    }

    private void SpawnSuperRedLine(int position, bool bRightSide)
    {
        GameObject go = (GameObject)UnityEngine.MonoBehaviour.Instantiate(templateLineRed);
        go.transform.position = GetGUIPosition(bRightSide, position, kGUILinesZ);
        go.transform.localScale = new Vector3(12f, 1.45f, 4f);

        // Shifts the history so only the two newest red lines are remembered.
        redLineLastObjects[1] = redLineLastObjects[0];
        redLineLastObjects[0] = go;
    }

    public float GetHitRate()
    {
        if (totalIconCount == 0)
        {
            return 0;
        }
        // Integer percentage, truncated. For example, 2 hits of 3 notes give 66.
        return hitIconCount * 100 / totalIconCount;
    }

    public int GetScore()
    {
        return score;
    }

    public int GetLongestStreak()
    {
        return longestStreak;
    }
    public int GetMaxScoreFactor()
    {
        return maxScoreFactor;
    }

    /// <summary>
    /// Reports the first note ahead of kHitMinOffset, whether or not it is pressed. With none, it
    /// returns false with zero outputs.
    /// </summary>
    public bool GetFirstActiveIcon(float currentOffset, out float localOffset, out bool pressed)
    {
        foreach (ActionIcon ai in icons)
        {
            localOffset = ai.offset - currentOffset;
            if (localOffset > MainController.kHitMinOffset)
            {
                pressed = ai.pressed;
                return true;
            }
        }

        localOffset = 0;
        pressed = false;
        return false;
    }
}
