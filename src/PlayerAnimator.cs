/*
 * Builds and plays the player's animation timeline along the road offset. A queue of PlayerAction
 * entries is filled ahead of the current offset from pattern items: runs re-align the loop
 * position, swings change quarter, and hits also place enemies and action icons, or in dragon
 * sequences collect enemies for one dragon. Each Update blends the actions near the current offset
 * by fade weight, drives impact, blood and hit sounds, smooths hit position and success factor
 * toward the next icon, and drops the front action once it is disabled. Start and Init must run
 * before Update, since Init builds the config, pattern and impact state.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    public const float kHalfLoop = 20.0f; // 2 quarters
    public const float kDoubleLoop = 2.0f * kHalfLoop; // 4 quarters == animation clip
    /// <summary>
    /// One tenth of an offset unit; Update uses it as the lead taken off the distance to the next
    /// icon, as the rate for successFactor, and as the damage weight below which hit sounds may
    /// play.
    /// </summary>
    public const float kOffsetPerAnimationFrame = 1.0f / 10.0f;
    public AudioClip[] hitSounds;
    public AudioClip[] impactSounds;
    public MainController levelBuilder;
    AnimationDebugOutput debugOutput;
    AnimationState impactState;
    public TextAsset config;
    AnimationConfig animationConfig;
    AnimationPattern animationPattern;
    /// <summary>
    /// Timeline of PlayerAction entries in increasing offset order: each new action starts where
    /// the previous one ends, new ones are appended and played-out ones are removed from the front
    /// in Update.
    /// </summary>
    ArrayList actions = new ArrayList();
    public GUITexture bloodTexture;
    public SwordTrail swordTrail;
    /// <summary>
    /// Blood overlay fade, negative when idle; an impact sets it to 1 and it drops by 3 per second,
    /// so the overlay fades from alpha 0.3 over about a third of a second.
    /// </summary>
    float bloodFactor = -1;

    public float hitSoundVolume = 1;
    public float impactSoundVolume = 1;
    /// <summary>
    /// Stays -1 until the pattern runs out; then it holds the last action's offset plus 6, and
    /// Update reports the end once the current offset passes it.
    /// </summary>
    float lastActionOffset = -1;

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Set when icons are inserted during an Update pass, so the insertEnemies profiler scope is
    /// still opened and closed on passes that insert nothing.
    /// </summary>
    bool insertedEnemy = false;
    /// <summary>
    /// Smoothed by AdvanceValue in Update; successFactor also sets the sword trail length.
    /// </summary>
    float hitPosition;
    float successFactor;
    void Start()
    {
        // Works on a copy of the assigned texture, hidden until an impact switches it on.
        bloodTexture = (GUITexture)Instantiate(bloodTexture);
        bloodTexture.gameObject.active = false;
        ScreenUtils.Scale(bloodTexture);
    }

    /// <summary>
    /// Collects the animations with the given start quarter and, unless endQuarter is -1, the given
    /// end quarter, then picks one by randomNumber modulo the match count; for example 3 matches
    /// and randomNumber 7 give index 1. With no match it logs an error and falls back to the first
    /// entry.
    /// </summary>
    static AnimationPattern.PatternAnimation FindAnimation(AnimationPattern.PatternAnimation[] animations, sbyte startQuarter, sbyte endQuarter, int randomNumber)
    {
        ArrayList anims = new ArrayList();
        foreach (AnimationPattern.PatternAnimation animation in animations)
        {
            PlayerAnimation animInfo = animation.animation;
            if (animInfo.startQuarter == startQuarter)
            {
                if (endQuarter == -1 || animInfo.endQuarter == endQuarter)
                {
                    anims.Add(animation);
                }
            }
        }

        if (anims.Count == 0)
        {
            Debug.LogError("Failed to find animation");
            return animations[0];
        }

        return (AnimationPattern.PatternAnimation)anims[randomNumber % anims.Count];
    }

    /// <summary>
    /// Appends a run that carries the loop position from lastLoopPosition to targetLoopPosition and
    /// advances offset by its length; both values are first folded by one half loop, and nothing is
    /// added when they then match.
    /// </summary>
    void InsertRunAnimation(ref float offset, ref float lastLoopPosition, float targetLoopPosition, sbyte quarter, AnimationPattern.PatternItem pi)
    {
        if (lastLoopPosition >= kHalfLoop)
        {
            lastLoopPosition -= kHalfLoop;
        }

        if (targetLoopPosition >= kHalfLoop)
        {
            targetLoopPosition -= kHalfLoop;
        }

        if (lastLoopPosition == targetLoopPosition)
        {
            return;
        }

        // Runs only play forward: a target behind the start is moved one half loop on, so last 15
        // and target 5 give a run from 15 to 25.
        if (lastLoopPosition > targetLoopPosition)
        {
            targetLoopPosition += kHalfLoop;
        }

        PlayerAction action = new PlayerAction();
        action.offset = offset;
        action.animation = FindAnimation(animationPattern.runAnimations, quarter, quarter, pi.randomNumber3).animation;
        action.start = lastLoopPosition;
        action.end = targetLoopPosition;
        actions.Add(action);

        // The caller gets the unfolded end, such as 25, which later callers fold again.
        lastLoopPosition = targetLoopPosition;

        if (action.animation.end > kDoubleLoop || action.animation.loopCount > 1)
        {
            Debug.LogError("Run animation can have just one loop");
        }

        offset += action.GetLengthOffset();
    }

    /// <summary>
    /// Picks a swing from startQuarter to endQuarter (-1 accepts any end) with randomNumber2, first
    /// runs the loop position to the swing's start frame, then appends the whole swing and its
    /// icons, with randomNumber3 choosing the icon position pattern.
    /// </summary>
    void InsertSwingAnimation(ref float offset, ref float lastLoopPosition, sbyte startQuarter, sbyte endQuarter, AnimationPattern.PatternItem pi, ArrayList outputEnemies)
    {
        AnimationPattern.PatternAnimation animation = FindAnimation(animationPattern.swingAnimations, startQuarter, endQuarter, pi.randomNumber2);
        PlayerAnimation animationInfo = animation.animation;

        InsertRunAnimation(ref offset, ref lastLoopPosition, animationInfo.start, startQuarter, pi);

        PlayerAction action = new PlayerAction();
        action.offset = offset;
        action.animation = animationInfo;
        action.start = action.animation.start;
        action.end = action.animation.end;
        actions.Add(action);

        int[] iconPositions = animation.patterns[pi.randomNumber3 % animation.patterns.Length].position;
        InsertActionIcons(offset, action, iconPositions, outputEnemies);
        offset += action.GetLengthOffset();
    }

    /// <summary>
    /// Places the icons of one action at the difficulty it chooses. With outputEnemies null each
    /// visible icon is added to the level icons; otherwise no icons are made and each visible hit's
    /// enemy is collected with its offset for a dragon.
    /// </summary>
    void InsertActionIcons(float offset, PlayerAction action, int[] iconPositions, ArrayList outputEnemies)
    {
        bool isStarIcon = false;
        if (outputEnemies == null)
        {
            // Only the normal path asks whether this action gets a star icon; a star raises the
            // difficulty one step, capped at the last level.
            isStarIcon = levelBuilder.icons.UpdateStarActionCount();
        }

        insertedEnemy = true;
        Profiler.insertEnemies.Open();
        // Challenge mode derives the difficulty from the offset; otherwise the configured
        // difficulty level is used.
        int preferableDifficulty = GameSettings.GetInstance().challengeMode ? GameSettings.GetInstance().GenerateChallengeDifficultyFromOffset(offset) : GameSettings.GetInstance().difficultyLevel;
        if (isStarIcon)
        {
            preferableDifficulty = Math.Min(preferableDifficulty + 1, GameSettings.kDifficultyLevelCount - 1);
        }
        IconInfo[] iconInfos = action.animation.GetIcons(preferableDifficulty);
        // Stored so Update later reads the same icon list when checking for hit sounds.
        action.iGeneratedForDifficulty = preferableDifficulty;
        ActionIcon lastActionIcon = null;
        int iconIndex = 0;
        foreach (IconInfo iconInfo in iconInfos)
        {
            // Converts the icon's animation frame into a road offset within this action.
            float startJumpOffset = action.GetOffset(iconInfo.frame, offset);
            Enemy enemy = null;
            if (iconInfo.isHit)
            {
                // Hit position is 0.5 on curve in animation
                // when position on curve is 0.75. So here we
                // try to spawn enemy so when buble is on 0.5
                // we have 0.75 of curve
                float startEnemyOffset = startJumpOffset + 0.5f / 2.0f;
                enemy = levelBuilder.InsertEnemy(startEnemyOffset, iconInfo.rightSide);
                if (enemy == null)
                {
                    Debug.LogError("Enemy is null");
                }
            }
            ActionIcon actionIcon = null;
            if (!iconInfo.hideIcon)
            {
                // Visible icons consume the pattern positions in order; hidden ones take none.
                int iconPosition = iconPositions[iconIndex++];
                if (outputEnemies == null)
                {
                    actionIcon = levelBuilder.icons.InsertIcon(startJumpOffset, iconInfo.rightSide, iconPosition, enemy, isStarIcon);
                }
                else if (enemy != null)
                {
                    EnemyOffset eo;
                    eo.enemy = enemy;
                    eo.offset = startJumpOffset;
                    outputEnemies.Add(eo);
                }
            }
            else
            {
                // A hidden hit hands its enemy to the icon made in the previous iteration; since
                // lastActionIcon is overwritten every iteration, only a visible icon directly
                // before it can take the enemy.
                if (enemy != null)
                {
                    if (lastActionIcon == null)
                    {
                        Debug.LogError("There was no regular icon before. Check the config.");
                    }
                    else
                    {
                        lastActionIcon.enemy = enemy;
                    }
                }
            }
            lastActionIcon = actionIcon;
        }
        Profiler.insertEnemies.Close();
    }

    /// <summary>
    /// Pairs an enemy with the jump offset of its icon while a dragon sequence is collected.
    /// </summary>
    struct EnemyOffset
    {
        public Enemy enemy;
        public float offset;
    }

    /// <summary>
    /// Appends the next pattern step after the last action and returns true, or returns false with
    /// no change once the last action already ends more than kMaxActionInitOffset past
    /// currentOffset, which keeps the timeline filled only up to that horizon. With an empty
    /// timeline it starts at offset 0.
    /// </summary>
    bool InsertAction(float currentOffset)
    {
        float lastActionEndOffset = 0;
        float lastActionEndPositionInLoop = 30; // might be passed from previous quarter
        PlayerAction lastAction = null;

        sbyte lastEndQuarter = 4;

        if (actions.Count > 0)
        {
            lastAction = (PlayerAction)actions[actions.Count - 1];
            lastActionEndOffset = lastAction.offset + lastAction.GetLengthOffset();

            if (lastActionEndOffset > currentOffset + MainController.kMaxActionInitOffset)
            {
                return false;
            }

            lastActionEndPositionInLoop = lastAction.end;
            lastEndQuarter = lastAction.animation.endQuarter;

            // Wraps the end frame into the clip length, so 45 becomes 5.
            lastActionEndPositionInLoop = Mathf.Repeat(lastActionEndPositionInLoop, kDoubleLoop);
            if (lastActionEndPositionInLoop > kDoubleLoop)
            {
                Debug.LogError("lastLoopPosition: " + lastActionEndPositionInLoop);
            }
        }

        // A dragon step writes two runs, three bonus hits and one more run in one call, collecting
        // their enemies instead of making icons; the dragon spans from the first hit action's
        // offset to the offset reached after the third hit.
        if (levelBuilder.icons.IsDragonRequired())
        {
            ArrayList enemies = new ArrayList();

            for (int i = 0; i < 2; i++)
            {
                // first run
                AnimationPattern.PatternItem pi0 = new AnimationPattern.PatternItem();
                pi0.animationType = AnimationPattern.AnimationType.Run;
                pi0.rightSide = UnityEngine.Random.value > 0.33f;
                pi0.randomNumber1 = Rand.RandInt(1000);
                // Each dragon step starts from the quarter that the step before it ended in.
                InsetAction(ref lastActionEndOffset, ref lastActionEndPositionInLoop, ref lastEndQuarter, pi0, enemies);
            }

            float dragonStart = -1;

            // hit
            for (int i = 0; i < 3; ++i)
            {
                AnimationPattern.PatternItem pi0 = new AnimationPattern.PatternItem();
                pi0.animationType = AnimationPattern.AnimationType.Hit;
                pi0.rightSide = UnityEngine.Random.value > 0.2f; // 80% right hits
                pi0.randomNumber1 = Rand.RandInt(1000);
                InsetAction(ref lastActionEndOffset, ref lastActionEndPositionInLoop, ref lastEndQuarter, pi0, enemies);
                if (i == 0)
                {
                    // The hit action is the last one added even when InsetAction put a bridging
                    // swing or run before it.
                    PlayerAction firstAction = (PlayerAction)actions[actions.Count - 1];
                    dragonStart = firstAction.offset;
                }
            }

            if (dragonStart <= 0)
            {
                Debug.LogError("Invalid dragon start");
            }

            float dragonEnd = lastActionEndOffset;

            // second run
            for (int i = 0; i < 1; i++)
            {
                AnimationPattern.PatternItem pi0 = new AnimationPattern.PatternItem();
                pi0.animationType = AnimationPattern.AnimationType.Run;
                pi0.rightSide = UnityEngine.Random.value > 0.33f;
                pi0.randomNumber1 = Rand.RandInt(1000);
                InsetAction(ref lastActionEndOffset, ref lastActionEndPositionInLoop, ref lastEndQuarter, pi0, enemies);
            }

            // Splits the collected pairs into parallel arrays, in insertion order, for
            // InsertDragon.
            Enemy[] enemiesArray = new Enemy[enemies.Count];
            float[] enemiesOffset = new float[enemies.Count];
            for (int i = 0; i < enemies.Count; i++)
            {
                EnemyOffset eo = (EnemyOffset)enemies[i];
                if (eo.enemy == null)
                {
                    Debug.LogError("Enemy " + i + " is null");
                }
                enemiesArray[i] = eo.enemy;
                enemiesOffset[i] = eo.offset;
            }

            levelBuilder.icons.InsertDragon(dragonStart, dragonEnd, enemiesArray, enemiesOffset);
        }
        else
        {
            // The normal path takes the next generated pattern item and makes regular icons.
            AnimationPattern.PatternItem pi = animationPattern.Next();
            InsetAction(ref lastActionEndOffset, ref lastActionEndPositionInLoop, ref lastEndQuarter, pi, null);
        }

        return true;
    }

    /// <summary>
    /// Appends one pattern item at offset. Afterwards lastLoopPosition is taken from the last added
    /// action, folded into the range from 0 to kDoubleLoop, and lastQuarter is its end quarter.
    /// </summary>
    void InsetAction(ref float offset, ref float lastLoopPosition, ref sbyte lastQuarter, AnimationPattern.PatternItem pi, ArrayList outputEnemies)
    {
        if (pi.animationType == AnimationPattern.AnimationType.Swing)
        {
            InsertSwingAnimation(ref offset, ref lastLoopPosition, lastQuarter, -1, pi, outputEnemies);
        }
        else if (pi.animationType == AnimationPattern.AnimationType.Run)
        {
            // A plain run stays in the current quarter: its start and end quarter both match
            // lastQuarter, it starts at the position folded into the first half loop and plays to
            // the run clip's end.
            PlayerAction action = new PlayerAction();
            action.offset = offset;
            action.animation = FindAnimation(animationPattern.runAnimations, lastQuarter, lastQuarter, pi.randomNumber3).animation;
            action.start = lastLoopPosition >= kHalfLoop ? lastLoopPosition - kHalfLoop : lastLoopPosition;
            action.end = action.animation.end;

            if (action.animation.end > kDoubleLoop || action.animation.loopCount > 1)
            {
                Debug.LogError("Run animation can have just one loop");
            }

            actions.Add(action);
            offset += action.GetLengthOffset();
        }
        else if (pi.animationType == AnimationPattern.AnimationType.Hit)
        {
            AnimationPattern.PatternAnimation animation;
            // Dragon collection draws from the bonus lists and normal play from the hit lists,
            // each split by side; randomNumber1 picks within the list.
            AnimationPattern.PatternAnimation[] inputAnimations = outputEnemies != null ? pi.rightSide ? animationPattern.bonusAnimationsRight : animationPattern.bonusAnimationsLeft : pi.rightSide ? animationPattern.hitAnimationsRight : animationPattern.hitAnimationsLeft;
            if (inputAnimations.Length == 0)
            {
                Debug.LogError("Has no animations");
            }
            animation = inputAnimations[pi.randomNumber1 % inputAnimations.Length];

            PlayerAnimation animationInfo = animation.animation;
            // If the hit needs another start quarter, a swing to that quarter comes first; a run
            // then aligns the loop position with the hit's start frame before the hit is appended,
            // its icon pattern picked by randomNumber2.
            if (animationInfo.startQuarter != lastQuarter)
            {
                InsertSwingAnimation(ref offset, ref lastLoopPosition, lastQuarter, animationInfo.startQuarter, pi, outputEnemies);
            }

            InsertRunAnimation(ref offset, ref lastLoopPosition, animationInfo.start, animationInfo.startQuarter, pi);

            PlayerAction action = new PlayerAction();
            action.offset = offset;
            action.animation = animationInfo;
            action.start = action.animation.start;
            action.end = action.animation.end;
            actions.Add(action);

            int[] iconPositions = animation.patterns[pi.randomNumber2 % animation.patterns.Length].position;
            InsertActionIcons(offset, action, iconPositions, outputEnemies);
            offset += action.GetLengthOffset();
        }
        else
        {
            Debug.LogError("Unknown animaition type");
        }

        PlayerAction tmpAction = (PlayerAction)actions[actions.Count - 1];
        lastLoopPosition = Mathf.Repeat(tmpAction.end, kDoubleLoop);
        lastQuarter = tmpAction.animation.endQuarter;
    }

    // Init array of actions in the beginning
    void InitActions()
    {
        // Fills the timeline from offset 0 until InsertAction reaches the horizon.
        while (InsertAction(0))
        {
        }
    }

    public void Init()
    {
        // get rid of legacy animations
        ArrayList toRemove = new ArrayList();
        // Clips are gathered first and removed in a second loop so the Animation component is not
        // changed while it is enumerated; the removed clips are then handed to the config.
        foreach (AnimationState state in animation)
        {
            toRemove.Add(state.clip);
        }
        foreach (AnimationClip clip in toRemove)
        {
            animation.RemoveClip(clip.name);
        }

        // create current config
        animationConfig = new AnimationConfig(config, toRemove);
        // create animation pattern generator via configuration
        animationPattern = new AnimationPattern(animationConfig);

        // get debug output
        debugOutput = (AnimationDebugOutput)GetComponent(typeof(AnimationDebugOutput));

        // init action array
        InitActions();

        // add impact animation
        AnimationClip impactClip = animationConfig.GetAnimationClip("PlayerImpact");
        // The impact clip is layered additively over the action clips and plays once; Update sets
        // its weight and time from the damage inputs.
        animation.AddClip(impactClip, impactClip.name);
        impactState = animation[impactClip.name];
        impactState.wrapMode = WrapMode.Once;
        impactState.blendMode = AnimationBlendMode.Additive;

        animation.Stop();

        // On a fresh animator successFactor is 0, so the trail starts hidden.
        swordTrail.SetLengthFactor(successFactor);
    }

    /// <summary>
    /// Moves value toward targetValue by valueDeltaPerOffset per offset unit, never past it. If
    /// that rate could not reach the target within localOffset, the step grows so it arrives
    /// exactly then; value 0, target 1, rate 0.1, localOffset 2 and offsetDelta 0.05 give a step of
    /// 0.025 instead of 0.005.
    /// </summary>
    static void AdvanceValue(float localOffset, float offsetDelta, float targetValue, float valueDeltaPerOffset, ref float value)
    {
        float advanceDelta = valueDeltaPerOffset * offsetDelta;
        // make final value be reached on required offset
        if (localOffset > 0 && valueDeltaPerOffset * localOffset < Mathf.Abs(value - targetValue))
        {
            advanceDelta = Mathf.Abs(value - targetValue) / localOffset * offsetDelta;
        }

        if (value < targetValue)
        {
            value = Mathf.Min(targetValue, value + advanceDelta);
        }
        else if (value > targetValue)
        {
            value = Mathf.Max(targetValue, value - advanceDelta);
        }
    }

    // position is desired hit position
    public bool Update(float offsetDelta, float currentOffset, float damageWeight, float damageNormalizedTime, Icons icons, float targetHitPosition)
    {
        // Returns true once the actions are used up: after the pattern runs out, the end mark is
        // set 6 units past the last action's offset, and every later call past that mark returns
        // at once.
        if (!animationPattern.HasNext() && lastActionOffset < 0 && actions.Count > 0)
        {
            PlayerAction action = (PlayerAction)actions[actions.Count - 1];
            lastActionOffset = action.offset + 6.0f;
        }
        else if (lastActionOffset > 0)
        {
            if (lastActionOffset < currentOffset)
            {
                return true;
            }
        }

        Profiler.animator.Open();
        // Triggers only when the previous call left the impact state disabled, with damageWeight
        // at 0, and the weight now exceeds 0.5.
        if (!impactState.enabled && damageWeight > 0.5f)
        {
            // playing sound
            AudioPlayer.GetInstance().PlaySingle(impactSounds[Rand.RandInt(impactSounds.Length)], impactSoundVolume);
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                iPhoneUtils.Vibrate();
            }

            // switching on blood
            bloodTexture.gameObject.active = true;
            bloodFactor = 1;
        }

        if (bloodFactor > 0)
        {
            bloodFactor -= Time.deltaTime * 3;

            if (bloodFactor <= 0)
            {
                bloodTexture.gameObject.active = false;
            }
            else
            {
                bloodTexture.color = new Color(1, 1, 1, bloodFactor * 0.3f);
            }
        }

        impactState.enabled = damageWeight > 0;
        impactState.weight = damageWeight;
        impactState.normalizedTime = damageNormalizedTime;

        float offsetForSuccess;
        bool isHit;
        // GetFirstActiveIcon gives the offset left until the next icon and whether it is a hit;
        // both smoothed values aim to reach their targets one frame's offset before it. Without an
        // active icon the hit position snaps to its target and successFactor stays as is.
        if (icons.GetFirstActiveIcon(currentOffset, out offsetForSuccess, out isHit))
        {
            offsetForSuccess -= kOffsetPerAnimationFrame;
            float targetSuccessFactor = isHit ? 1 : 0;
            // hitPosition may change by 100 per offset unit and successFactor by 0.1, each sped up
            // as needed to arrive in time.
            AdvanceValue(offsetForSuccess, offsetDelta, targetHitPosition, 100.0f, ref hitPosition);
            AdvanceValue(offsetForSuccess, offsetDelta, targetSuccessFactor, kOffsetPerAnimationFrame, ref successFactor);
            swordTrail.SetLengthFactor(successFactor);
        }
        else
        {
            hitPosition = targetHitPosition;
        }

        foreach (PlayerAction action in actions)
        {
            float actionOffsetLength = action.GetLengthOffset();
            float actionStartOffset = action.offset;
            float actionEndOffset = actionStartOffset + actionOffsetLength;
            // Each action fades in over the 0.5 units centred on its start and out over the 0.5
            // units centred on its end; start 10 and current 10.1 give weight (10.1 - 9.75) / 0.5
            // = 0.7.
            float endFadeOffset = 0.25f;
            float startFadeOffset = 0.25f;

            float animationWeight = 1;
            float normalizedOffset = 0;
            if (currentOffset <= actionStartOffset - startFadeOffset || currentOffset >= actionEndOffset + endFadeOffset) // too far away
            {
                animationWeight = 0;
            }
            else
            {
                if (currentOffset <= actionStartOffset + startFadeOffset)
                {
                    animationWeight = (currentOffset - (actionStartOffset - startFadeOffset)) / (startFadeOffset * 2);
                }
                else if (currentOffset >= actionEndOffset - endFadeOffset)
                {
                    animationWeight = 1 - (currentOffset - (actionEndOffset - endFadeOffset)) / (endFadeOffset * 2);
                }

                // Maps the offset linearly onto frames start..end and divides by the clip's total
                // frames; length 2, frames 5 to 25, 40 total frames and an offset 0.5 past the
                // start give (0.25 * 20 + 5) / 40 = 0.25.
                normalizedOffset = ((currentOffset - actionStartOffset) / actionOffsetLength * (action.end - action.start) + action.start) / action.GetTotalFrames();
            }

            if (!action.animation.IsRun())
            {
                if (normalizedOffset < 0 || normalizedOffset > 1)
                {
                    Debug.LogError("Looping error: " + normalizedOffset);
                }
            }

            bool enabled = animationWeight > 0;
            // Actions lie in offset order, so the first one out of range and not playing ends the
            // pass; every later action starts even further ahead.
            if (!enabled && !action.IsEnabled())
            {
                break;
            }

            // Clips are added each time a disabled action becomes enabled; disabling only switches
            // the action off.
            if (enabled != action.IsEnabled())
            {
                if (!action.IsEnabled())
                {
                    action.AddAnimations(animation, debugOutput);
                }
                action.SetEnabled(enabled);
            }

            // Read before UpdateState so the frame range crossed in this call can be checked for
            // hit sounds.
            float lastNotUpdatedState = action.GetNormalizedTime();

            float position = hitPosition / 3.0f;
            action.UpdateState(normalizedOffset, animationWeight, position, successFactor);

            // A hit sound plays for each hit icon whose frame lies between the previous and the
            // new frame, such as frame 12 with 11.6 before and 12.3 now, and only while
            // damageWeight is below 0.1.
            if (action.animation.IsHit() && damageWeight < kOffsetPerAnimationFrame)
            {
                IconInfo[] infos = action.animation.GetIcons(action.iGeneratedForDifficulty);

                float totalFrames = action.GetTotalFrames();
                float normalizedFrame = lastNotUpdatedState * totalFrames;
                float currentNormalizedFrame = normalizedOffset * totalFrames;

                foreach (IconInfo iconInfo in infos)
                {
                    if (iconInfo.isHit)
                    {
                        if (normalizedFrame <= iconInfo.frame && currentNormalizedFrame > iconInfo.frame)
                        {
                            AudioPlayer.GetInstance().PlaySingle(hitSounds[Rand.RandInt(hitSounds.Length)], hitSoundVolume);
                        }
                    }
                }
            }
        }

        Profiler.animator.Close();

        Profiler.animatorAction.Open();
        insertedEnemy = false;
        // pop first action
        if (actions.Count > 0 && !((PlayerAction)actions[0]).IsEnabled())
        {
            // Before the front action is removed the timeline is topped up from the current offset
            // until the horizon is reached or the pattern has no next item; at most one action is
            // popped per call.
            while (InsertAction(currentOffset) && animationPattern.HasNext()) { }

            PlayerAction action = (PlayerAction)actions[0];
            actions.Remove(action);

            // Removes the popped action's clips from the Animation component.
            action.Clear(animation, debugOutput);
        }
        if (!insertedEnemy)
        {
            Profiler.insertEnemies.Open(); // just empty call to prevent our profiler from mess
            Profiler.insertEnemies.Close();
        }
        Profiler.animatorAction.Close();

        return false;
    }
}
