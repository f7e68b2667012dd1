/*
 * Reads a text config that describes player animations, finds each named clip in a list the caller
 * supplies, and sorts the resulting PlayerAnimation objects into run, swing, hit and bonus lists
 * by side. A line that is not indented starts a new animation. Indented StartEnd:, Icon: and Fail:
 * lines fill in its timing, its icon sets per difficulty level and its fail clips. A blank or '#'
 * line closes the current animation, and "# StartPower" makes every later animation a bonus one.
 * Each PlayerAnimation creates up to two numbered sets of AnimationStates on an Animation
 * component, on first use. Callers take a set with GetAnimationStates and hand its index back
 * through ReleaseStates.
 */
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// One set of AnimationStates created for a PlayerAnimation, plus a flag saying whether the set can
/// be handed out.
/// </summary>
struct StatePair
{
    public AnimationState stateBonus;
    public AnimationState stateLow;
    public AnimationState stateHigh;
    public AnimationState failStateLow;
    public AnimationState failStateHigh;

    /// <summary>
    /// A struct defaults this to false, so the PlayerAnimation constructor sets it to true; it
    /// tracks whether the set is in use, not whether it has been created.
    /// </summary>
    public bool available;

    /// <summary>
    /// AllocateStates always creates the bonus state or the low state first, so checking these two
    /// covers both kinds of animation.
    /// </summary>
    public bool IsAllocated()
    {
        return stateBonus != null || stateLow != null;
    }

    /// <summary>
    /// Used in error messages; a bonus animation has only its bonus state, and any other animation
    /// has a low state.
    /// </summary>
    public string GetName()
    {
        return stateBonus != null ? stateBonus.name : stateLow.name;
    }
}

/// <summary>
/// One configured animation: its clips, time range, start and end quarters, icons per difficulty
/// level and two state sets that are created on first use.
/// </summary>
public class PlayerAnimation
{
    public AnimationClip clipBonus;
    public AnimationClip clipLow;
    public AnimationClip clipHigh;
    public AnimationClip failClipLow;
    public AnimationClip failClipHigh;
    /// <summary>
    /// One icon set per difficulty level, filled in by the Icon: line of the config.
    /// </summary>
    public LevelIcons[] levelIcons = new LevelIcons[GameSettings.kDifficultyLevelCount];

	// run, swings and hits
	public bool hasHit;
    /// <summary>
    /// The loader checks that start &lt; end and end &lt;= loopCount * PlayerAnimator.kDoubleLoop;
    /// the defaults give end = one kDoubleLoop with loopCount 1.
    /// </summary>
    public float start;
	public float  end = PlayerAnimator.kDoubleLoop;
	public float loopCount = 1;
    /// <summary>
    /// Both values come from the StartEnd: line; the low bit of startQuarter picks the side, and
    /// without a hit, equal quarters make a run while different quarters make a swing.
    /// </summary>
    public sbyte startQuarter;
    public sbyte endQuarter;

    /// <summary>
    /// Two separate sets let the same animation be handed out twice before either one is released.
    /// </summary>
    private StatePair[] states = new StatePair[2];

    public PlayerAnimation()
    {
        states[0].available = states[1].available = true;
    }

	/// <summary>
	/// An even quarter means the right side and an odd one the left, e.g. quarter 2 gives right and
	/// quarter 3 gives left.
	/// </summary>
	public bool StartRightSide()
	{
		return ((startQuarter & 1) == 0);
	}

	public bool HitRightSide()
	{
		// icons are always on the same side as animation starts
		return StartRightSide();
	}

	public bool IsRun()
	{
		// hasHit is checked first, so a hit animation is never a run or a swing, even when its two
		// quarters match.
		return !hasHit && startQuarter == endQuarter;
	}

	public bool IsSwing()
	{
		return !hasHit && startQuarter != endQuarter;
	}

	public bool IsHit()
	{
		return hasHit;
	}

	public IconInfo[] GetIcons( int iDifficultyLevel )
	{
		return levelIcons[iDifficultyLevel].icons;
	}

    /// <summary>
    /// Hands out the first free set and creates its states on the component the first time that set
    /// is used. It marks the set as taken and returns its index for ReleaseStates. Outputs that the
    /// clips don't provide come back null, e.g. low/high for a bonus animation, or the fail states
    /// when there is no fail clip.
    /// </summary>
    public void GetAnimationStates(
        Animation animationComponent,
        out AnimationState stateBonus, out AnimationState stateLow, out AnimationState stateHigh,
        out AnimationState failStateLow, out AnimationState failStateHigh, out int stateIndex)
    {
        if (states[0].available)
        {
            if (!states[0].IsAllocated())
            {
                AllocateStates(animationComponent, 0);
            }
            stateIndex = 0;
        }
        else if (states[1].available)
        {
            if (!states[1].IsAllocated())
            {
                AllocateStates(animationComponent, 1);
            }
            stateIndex = 1;
        }
        else
        {
            stateIndex = -1;
            Debug.LogError("State is unavailable: " + states[0].GetName());
        }
        // Because the set is marked taken here, a second call gets set 1 and a third call finds no
        // free set.
        states[stateIndex].available = false;
        stateBonus = states[stateIndex].stateBonus;
        stateLow = states[stateIndex].stateLow;
        stateHigh = states[stateIndex].stateHigh;
        failStateLow = states[stateIndex].failStateLow;
        failStateHigh = states[stateIndex].failStateHigh;
    }

    /// <summary>
    /// This only clears the flag; the states stay on the component and are reused the next time
    /// this index is handed out.
    /// </summary>
    public void ReleaseStates(int index)
    {
        states[index].available = true;
    }

    /// <summary>
    /// Adds the clip under the name clipName-stateIndex, so the same clip can sit on one component
    /// once per set, e.g. "XLow" in set 1 becomes "XLow-1". Finding a state that already has this
    /// name only logs an error; the clip is still added.
    /// </summary>
    private static void AllocateStates(Animation animationComponent, int stateIndex, AnimationClip clip, out AnimationState state, string clipName)
    {
        clipName = clipName + "-" + stateIndex;
        foreach (AnimationState animationState in animationComponent)
        {
            if (animationState.name == clipName)
            {
                Debug.LogError("AnimationState " + clipName + " already exists");
            }
        }
        animationComponent.AddClip(clip, clipName);
        state = animationComponent[clipName];
        // A looping state with speed 0 stays at its current time until someone changes its time or
        // speed.
        state.wrapMode = WrapMode.Loop;
        state.speed = 0;
    }

    /// <summary>
    /// A bonus animation gets only a bonus state; any other gets low and high states, plus fail
    /// states when a fail clip exists.
    /// </summary>
    private void AllocateStates(Animation animationComponent, int stateIndex)
    {
        if (clipBonus)
        {
            AllocateStates(animationComponent, stateIndex, clipBonus, out states[stateIndex].stateBonus, clipBonus.name);
        }
        else
        {
            AllocateStates(animationComponent, stateIndex, clipLow, out states[stateIndex].stateLow, clipLow.name);
            AllocateStates(animationComponent, stateIndex, clipHigh, out states[stateIndex].stateHigh, clipHigh.name);
            if (failClipLow != null)
            {
                // Fail states are named after the normal clips plus "-fail", so they can't clash
                // with the normal states even if the clips are the same.
                AllocateStates(animationComponent, stateIndex, failClipLow, out states[stateIndex].failStateLow, clipLow.name + "-fail");
                AllocateStates(animationComponent, stateIndex, failClipHigh, out states[stateIndex].failStateHigh, clipHigh.name + "-fail");
            }
        }
    }
}

public class AnimationConfig
{
	/// <summary>
	/// The clips that GetAnimationClip searches by exact name.
	/// </summary>
	private ArrayList actualAnimations;
    public ArrayList runAnimations = new ArrayList();
    public ArrayList swingAnimations = new ArrayList();
    public ArrayList hitAnimationsRight = new ArrayList();
    public ArrayList hitAnimationsLeft = new ArrayList();
    public ArrayList bonusAnimationsRight = new ArrayList();
    public ArrayList bonusAnimationsLeft = new ArrayList();

	public AnimationConfig(TextAsset config, ArrayList actualAnimations_)
	{
		this.actualAnimations = actualAnimations_;
		LoadAnimations(config);
	}

	/// <summary>
	/// Searches the list in order for an exact name; if nothing matches it logs an error and
	/// returns null, and that null is stored in the animation's clip field.
	/// </summary>
	public AnimationClip GetAnimationClip(string name)
	{			
		foreach(AnimationClip animation in this.actualAnimations)
		{
			if(animation.name == name)
			{
				return animation;
			}
		}
		Debug.LogError("AnimationClip by name '" + name + "' not found");
		return null;
	}

    /// <summary>
    /// The bonus flag only affects hit animations: a bonus animation whose quarters make it a run
    /// or a swing goes into the shared run or swing list. A null is ignored, so the loader can
    /// flush at every boundary.
    /// </summary>
    private void AddAnim(PlayerAnimation anim, bool bonusAnimation)
    {
        if (anim == null)
            return;
        if (anim.IsRun())
            runAnimations.Add(anim);
        else if (anim.IsSwing())
            swingAnimations.Add(anim);
        else if (bonusAnimation)
        {
            if (anim.StartRightSide())
                bonusAnimationsRight.Add(anim);
            else
                bonusAnimationsLeft.Add(anim);
        }
        else
        {
            if (anim.StartRightSide())
                hitAnimationsRight.Add(anim);
            else
                hitAnimationsLeft.Add(anim);
        }
    }

    /// <summary>
    /// A token is a side letter, then an optional 'h' (hit) or 'E' (hit with the icon hidden), then
    /// a frame number. For example, "Rh12.5" gives right, hit, icon shown, frame 12.5, and "L3"
    /// gives left, no hit, frame 3. Any other first letter only logs a warning and is treated as
    /// left.
    /// </summary>
    private static void ParseSideAndFrame(string input, out IconInfo sf)
    {
		if (!(input[0] == 'L' || input[0] == 'R'))
			Debug.LogWarning("Line '" + input + "' must start with L or R");

        sf.rightSide = input[0] == 'R';
        char icon = input[1];
        if (icon == 'h' || icon == 'E')
        {
            input = input.Substring(2);
            sf.isHit = true;
            sf.hideIcon = icon == 'E';
        }
        else
        {
            input = input.Substring(1);
            sf.isHit = false;
            sf.hideIcon = false;
        }

        // float.Parse throws on text that is not a number.
        sf.frame = float.Parse(input);		
	}
	
	private void LoadAnimations(TextAsset config)
	{
        char[] separator = { ' ', '\t' };

        PlayerAnimation animation = null;
        bool bonusAnimation = false;

        StringReader reader = new StringReader(config.text);
        string line = null;
        while ((line = reader.ReadLine()) != null)
		{
            // Splitting on spaces and tabs and dropping empty tokens leaves only real words in
            // args; indentation is still checked through line[0].
            string[] args = line.Split(separator);
            ArrayList arrayList = new ArrayList();
            foreach (string s in args)
            {
                if (s.Length > 0)
                    arrayList.Add(s);
            }
            args = new string[arrayList.Count];
            for (int i = 0; i < args.Length; ++i)
                args[i] = (string)arrayList[i];

			// "# StartPower" must start at the first column. Once the bonus flag is set, nothing
			// clears it, so every later animation in the file is a bonus one.
			if (line.Length == 0 || line[0] == '#' || args.Length == 0) 
            {
                AddAnim(animation, bonusAnimation);
                animation = null;
                if (line.IndexOf("# StartPower") == 0)
                    bonusAnimation = true;
                continue;
			}
			else if (line[0] != ' ' && line[0] != '\t') 
            {
                AddAnim(animation, bonusAnimation);
                animation = new PlayerAnimation();
                string animationName = args[0];
                if (bonusAnimation)
                {
                    animation.clipBonus = GetAnimationClip(animationName);
                }
                else
                {
                    animation.clipLow = GetAnimationClip(animationName + "Low");
                    animation.clipHigh = GetAnimationClip(animationName + "High");
                }
            }
            else
            {
                // Indented lines change the animation started by the most recent header.
                if (args[0] == "StartEnd:")
                {
                    // The format is start, end, startQuarter, endQuarter and an optional
                    // loopCount. A wrong count logs a warning and stops reading the file, but the
                    // animation already started is still added after the loop.
                    if (args.Length != 5 && args.Length != 6)
                    {
                        Debug.LogWarning("Expected 5 or 6 strings on line '" + line + "', got " + args.Length);
						break;
                    }
                    int index = 1;
                    animation.start = float.Parse(args[index++]);
				    animation.end = float.Parse(args[index++]);
                    animation.startQuarter = sbyte.Parse(args[index++]);
                    animation.endQuarter = sbyte.Parse(args[index++]);
                    if (args.Length == 6)
                        animation.loopCount = float.Parse(args[index++]);
                    if (animation.start >= animation.end)
                        Debug.LogError("Invalid start/end: " + animation.start + " < " + animation.end);
                    // With loopCount 2, for example, end may go up to 2 * kDoubleLoop.
                    if (animation.end > animation.loopCount * PlayerAnimator.kDoubleLoop)
                        Debug.LogError("End is out of bounds: " + animation.end);
                }
				else if(args[0] == "Icon:")
				{
                    if (args.Length < 2)
                    {
                        Debug.LogWarning("Expected at least 2 strings on line '" + line + "', got " + args.Length);
						break;
                    }

                    // Reads one group of tokens per difficulty level; index points to the next
                    // unread token and carries over from one level to the next.
                    int nHitGroups = 0;
                    int index = 1;
                    for (int nIconSet = 0; nIconSet < animation.levelIcons.Length; ++nIconSet)
					{
                        int count = 0;
                        int skip = 0;
                        // A token ending in ';' closes the group. For example, with "R1 Lh2; R3",
                        // level 0 gets "R1" and "Lh2" (the ';' is stripped), and level 1 starts at
                        // "R3". A lone ";" becomes empty and is not counted; skip steps over it.
                        // Once the tokens run out, the remaining levels get empty icon arrays.
                        for (; index + count < args.Length; count++)
						{
                            string str = args[index + count];
							int endIndex = str.IndexOf(';');
							if( endIndex >= 0 )
							{
    					        if (endIndex != str.Length-1)
    					        {
						            Debug.LogError( "';' symbol must be in the end of a string" );
						        }
                                args[index + count] = str.Substring(0, str.Length - 1);
							    if(str.Length == 1)
							    {
								    skip = 1;
							    }
							    else
							    {
								    ++count;
							    }
							    break;
						    }
					    }

                        LevelIcons icons = new LevelIcons();
					    icons.icons = new IconInfo[count];

					    bool levelHit = false;
                        for (int sideFrameSet = 0; sideFrameSet < count; sideFrameSet++)
						{
                            ParseSideAndFrame(args[index + sideFrameSet], out icons.icons[sideFrameSet]);
                            // A level counts as a hit if any of its tokens is a hit.
                            levelHit |= icons.icons[sideFrameSet].isHit;
						}
					    animation.levelIcons[nIconSet] = icons;
					    if(levelHit)
					    {
						    ++nHitGroups;
					    }
					    index += count + skip;
						}
					
                    // The levels must agree on having a hit; hasHit is set to true if any level
                    // has one.
                    if (nHitGroups != 0 && nHitGroups != animation.levelIcons.Length)
                        Debug.LogError("Either all or none difficulty levels must have hit, on line '" + line + "'");
                    animation.hasHit = nHitGroups > 0;
				}
                else if (args[0] == "Fail:")
                {
                    string animationName = args[1];
                    // The Fail: name gets "Low" and "High" added, just like a header name.
                    animation.failClipLow = GetAnimationClip(animationName + "Low");
                    animation.failClipHigh = GetAnimationClip(animationName + "High");
                }	
                else
                {
                    Debug.LogWarning("Unrecognized line '" + line + "'");
                }
                continue;
            }
        }

        // The file may end without a blank line, so the last animation is added here.
        AddAnim(animation, bonusAnimation);

        // This only logs an error; an empty side list is kept.
        if (hitAnimationsRight.Count == 0 || hitAnimationsLeft.Count == 0)
            Debug.LogError("There should be hit animations for left and right side");
	}
}
