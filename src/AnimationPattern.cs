/*
 * Builds a random sequence of PatternItems, each an animation type, a side and three random
 * numbers, from a loaded AnimationConfig and serves them one at a time through HasNext and Next.
 * The constructor wraps each configured animation in a PatternAnimation with a random number of
 * icon patterns, then builds the first sequence with leading runs. In challenge mode, a used-up
 * sequence is rebuilt at a higher difficulty level, so the stream never ends. Otherwise Next keeps
 * returning a copy of the last item changed to a run. The odds for each type and for side changes
 * are read from GameSettings every time a sequence is built.
 */
using System.Collections;
using UnityEngine;

public class AnimationPattern
{
    public enum AnimationType
    {
        Run,
        Swing,
        Hit
    }

    public struct PatternItem
    {
        public AnimationType animationType;
        public bool rightSide;
        public int randomNumber1;
        public int randomNumber2;
        public int randomNumber3;
    };

    public struct IconPattern
    {
        private const int kMaxCount = 5;
        public int[] position;

        /// <summary>
        /// Positions 1 to 4 are independent draws; position 0 is then redrawn until it differs from
        /// position 1. The ref goes to a local copy, so position 1 does not change.
        /// </summary>
        public void Init()
        {
            position = new int[kMaxCount];
            for (int i = 1; i < kMaxCount; ++i)
            {
                position[i] = Rand.RandInt(4);
            }

            int lastNumber = position[1];
            GenrateRandomNumber(out position[0], ref lastNumber, 4);

        }
    }

    public struct PatternAnimation
    {
        public PlayerAnimation animation;
        public IconPattern[] patterns;

        public void Init()
        {
            int count = Rand.RandInt(1, 5);
            patterns = new IconPattern[count];
            for (int i = 0; i < count; i++)
                patterns[i].Init();
        }
    };

    public PatternAnimation[] runAnimations;
    public PatternAnimation[] swingAnimations;
    public PatternAnimation[] hitAnimationsRight;
    public PatternAnimation[] hitAnimationsLeft;
    public PatternAnimation[] bonusAnimationsRight;
    public PatternAnimation[] bonusAnimationsLeft;

    private PatternItem[] data;
    private int index = 0;

    public AnimationPattern(AnimationConfig config)
    {
        BuildAnimations(config);
        Build(true);
    }

    public bool HasNext()
    {
        // In challenge mode Next rebuilds when it runs out, so there is always another item.
        if (GameSettings.GetInstance().challengeMode)
            return true;
        return index < data.Length;
    }

    public PatternItem Next()
    {
        if (index < data.Length)
            return data[index++];
        if (GameSettings.GetInstance().challengeMode)
        {
            // Each rebuild raises the difficulty by one, capped at the last level, 5.
            ++GameSettings.GetInstance().difficultyLevel;
            if (GameSettings.GetInstance().difficultyLevel > GameSettings.kDifficultyLevelCount - 1)
                GameSettings.GetInstance().difficultyLevel = GameSettings.kDifficultyLevelCount - 1;
            index = 0;
            Build(false);
            return data[index++];
        }
        else
        {
            // The struct is copied, so changing its type leaves the stored sequence as it is.
            PatternItem finalItem = data[data.Length - 1];
            finalItem.animationType = AnimationType.Run;
            return finalItem;
        }
    }

    private void BuildAnimations(ref PatternAnimation[] animations, ArrayList inputAnimations)
    {
        animations = new PatternAnimation[inputAnimations.Count];
        for (int i = 0; i < animations.Length; ++i)
        {
            PlayerAnimation playerAnimation = (PlayerAnimation)inputAnimations[i];
            PatternAnimation patternAnimation = new PatternAnimation();
            patternAnimation.animation = playerAnimation;
            patternAnimation.Init();
            animations[i] = patternAnimation;
        }
    }

    private void BuildAnimations(AnimationConfig config)
    {
        BuildAnimations(ref runAnimations, config.runAnimations);
        BuildAnimations(ref swingAnimations, config.swingAnimations);
        BuildAnimations(ref hitAnimationsRight, config.hitAnimationsRight);
        BuildAnimations(ref hitAnimationsLeft, config.hitAnimationsLeft);
        BuildAnimations(ref bonusAnimationsRight, config.bonusAnimationsRight);
        BuildAnimations(ref bonusAnimationsLeft, config.bonusAnimationsLeft);
    }

    /// <summary>
    /// Draws again until the value differs from lastNumber, then stores it, so two values in a row
    /// from the same chain never repeat.
    /// </summary>
    private static void GenrateRandomNumber(out int number, ref int lastNumber, int size)
    {
        number = Rand.RandInt(size);
        while (number == lastNumber)
        {
            number = Rand.RandInt(size);
        }
        lastNumber = number;
    }

    private static void GenrateRandomNumber(out int number, ref int lastNumber)
    {
        GenrateRandomNumber(out number, ref lastNumber, 1000);
    }

    /// <summary>
    /// Makes groups of random length, each filled with runs of identical items, then joins randomly
    /// chosen groups into the sequence.
    /// </summary>
    private void Build( bool insertInitialRun )
    {
        ArrayList patterns = new ArrayList();

        bool rightSide = UnityEngine.Random.value > 0.5f;

        PatternItem lastItem = new PatternItem();
        int count = Rand.RandInt(10, 20);
        for (int i = 0; i < count; ++i)
        {
            int nSameAnimation = Rand.RandInt(1, 16);

            PatternItem[] pattern = new PatternItem[nSameAnimation];
            int j = 0;
            while (j < nSameAnimation)
            {
                PatternItem currItem = new PatternItem();

                float randomValue = UnityEngine.Random.value;
                // The two settings work as cumulative thresholds. For example, with a run value of
                // 0.3 and a swing value of 0.6, a roll of 0.2 gives Run, 0.5 gives Swing and 0.8
                // gives Hit.
                if (randomValue <= GameSettings.GetInstance().GetRunPosibility())
                {
                    currItem.animationType = AnimationType.Run;
                }
                else if (randomValue < GameSettings.GetInstance().GetSwingPosibility())
                {
                    currItem.animationType = AnimationType.Swing;
                }
                else
                {
                    currItem.animationType = AnimationType.Hit;
                }

                // lastItem keeps each random-number chain going across all items, including the
                // initial run below, so neighbouring distinct items always differ.
                GenrateRandomNumber(out currItem.randomNumber1, ref lastItem.randomNumber1);
                GenrateRandomNumber(out currItem.randomNumber2, ref lastItem.randomNumber2);
                GenrateRandomNumber(out currItem.randomNumber3, ref lastItem.randomNumber3);

                if (UnityEngine.Random.value < GameSettings.GetInstance().GetSideChangePosibility())
                {
                    rightSide = !rightSide;
                }

                currItem.rightSide = rightSide;

                int n = Rand.RandInt(1, 6);
                for (int k = 0; j < nSameAnimation && k < n; ++k, ++j)
                {
                    pattern[j] = currItem;
                }
            }

            patterns.Add(pattern);
        }

        ArrayList data = new ArrayList();
        int maxItems = 0;
        // Groups are drawn with replacement until there are at least 50 items, so maxItems can go
        // past 50 by up to the length of the last group.
        while (maxItems < 50)
        {
            PatternItem[] pattern = (PatternItem[])patterns[Rand.RandInt(patterns.Count)];
            data.Add(pattern);
            maxItems += pattern.Length;
        }

        // This local index hides the field; the field is reset separately in Next.
        int index = 0;

        this.data = new PatternItem[maxItems];
        // The initial runs take the first slots, and the array length stays at maxItems. For
        // example, with maxItems 53 and 5 initial runs, the last 5 drawn items are dropped.
        if (insertInitialRun)
        {
            PatternItem initialItem = new PatternItem();
            initialItem.animationType = AnimationType.Run;
            GenrateRandomNumber(out initialItem.randomNumber1, ref lastItem.randomNumber1);
            GenrateRandomNumber(out initialItem.randomNumber2, ref lastItem.randomNumber2);
            GenrateRandomNumber(out initialItem.randomNumber3, ref lastItem.randomNumber3);
            initialItem.rightSide = rightSide;
            int n = Rand.RandInt(4, 6);
            for (int i = 0; index < maxItems && i < n; ++i, ++index)
            {
                this.data[index] = initialItem;
            }
        }

        foreach (PatternItem[] pattern in data)
        {
            for (int i = 0; i < pattern.Length && index < maxItems; ++i, ++index)
            {
                this.data[index] = pattern[i];
            }
        }
    }
}
