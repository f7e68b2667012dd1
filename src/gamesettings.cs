using System.Collections;
using UnityEngine;

public class GameSettings
{
    public const int kDifficultyLevelCount = 6;
    public const int kMaxLevelCount = 10;
    private static GameSettings instance;

    public bool challengeMode;
    public bool bDisolveLoadingInMenu;

    public int difficultyLevel = 2; // this is from 0 to 5
    public int levelIndex;

    // this is the probability increase for each difficulty level
    private float[]  sideChangePosibilities  = {0.1f, 0.3f, 0.6f, 0.8f, 0.9f, 1};
    private float[]  swingPosibilities = {0.1f, 0.05f, 0.005f, 0.005f, 0.001f, 0.001f };
    // challenge mode difficulty policy wrt to the general settings
    private float[] fDifficultyRanges = // range is [left,right), -1 means unlimited
    {
        -75, 75,
        0, 150,
        75, 250,
        125, 500,
        250, 1000,
        500, -1
    };                          
    

    public GameSettings()
    {
    }

    public static GameSettings GetInstance()
    {
        if (instance == null)
        {
            instance = new GameSettings();
        }

        return instance;
    }

    /// <summary>
    /// difficultyLevel must stay within 0..5 to index these arrays.
    /// </summary>
    public float GetSideChangePosibility()
    {
        return sideChangePosibilities[difficultyLevel];
    }

    public float GetRunPosibility()
    {
        return 0.001f;
    }

    public float GetSwingPosibility()
    {
        return swingPosibilities[difficultyLevel];
    }

    public float GetMovementSpeed()
    {
        return 1.8f + 0.35f*difficultyLevel;
    }

    public float GetChallengeMovementSpeedFromOffset(float fOffset)
    {
        int i; // go down, use priority policy
        int iNumRanges = fDifficultyRanges.Length / 2;
        // Each range's threshold is its midpoint, or twice its left end when unlimited: 0, 75,
        // 162.5, 312.5, 625, 1000. An offset of 200 gives i = 2 and a speed of 2.5.
        for (i = iNumRanges - 1; i >= 0; --i)
        {
            float fLowestPoint = (fDifficultyRanges[i * 2] + fDifficultyRanges[i * 2 + 1]) *0.5f; // average
            if (fDifficultyRanges[i * 2 + 1] == -1) fLowestPoint = fDifficultyRanges[i * 2]*2; // hack for insane

            if (fLowestPoint < fOffset)
                return 1.8f + 0.35f * i;
        }

        // in worst case - scale like in our difficulty policy
        return GetMovementSpeed();
    }

    /// <summary>
    /// Weights each range by how close the shifted offset is to its center, then draws one range
    /// index at random in proportion to those weights.
    /// </summary>
    public int GenerateChallengeDifficultyFromOffset(float fOffset)
    {
        // difficult policy in terms of spawning probability - probability zero => don't spawn
        ArrayList difficultLevels = new ArrayList();

        int i;
        int iNumRanges = fDifficultyRanges.Length / 2;
        // Adds the right ends of the first difficultyLevel ranges, at most five, to the offset. At
        // level 2, offset 10 becomes 10 + 75 + 150 = 235.
        for (i = 0; i < iNumRanges-1; ++i)
        {
            if (difficultyLevel > i)  // shift the offset so higher difficulty levels also serve obstacles of other levels
                fOffset += fDifficultyRanges[i * 2 + 1];
            else
                break;
        }

        float fProbSum = 0;
        for (i = 0; i < iNumRanges; ++i)
        {
            // in the left end and in the right end only
            if (fOffset >= fDifficultyRanges[i*2] && fOffset < fDifficultyRanges[i*2+1] 
               || fOffset >= fDifficultyRanges[i * 2] && fDifficultyRanges[i * 2 + 1] == -1)
            {
                float fHalfRange = (fDifficultyRanges[i * 2 + 1] - fDifficultyRanges[i * 2])*0.5f;

                // tilt with fraction
                // The unlimited range has no centre, so it keeps a full weight.
                float fRangeProb = fDifficultyRanges[i * 2 + 1] == -1 ? 1 : 1-Mathf.Abs(fDifficultyRanges[i * 2] + fHalfRange - fOffset) / fHalfRange;
                fProbSum += fRangeProb;
                difficultLevels.Add(new ChallengeDifficultyNode(fRangeProb,i));
            }
        }

        // Reached when no range holds the offset or all weights are 0, such as an offset below
        // -75.
        if (fProbSum == 0)
        {
            Debug.LogError("Challenge mode cannot generate difficulty level from 0 probability!");
            return 0;
        }

        float fSum = 0;
        float fRand = Rand.RandFloat(0, fProbSum);

        for (i = 0; i < difficultLevels.Count; ++i)
        {
            ChallengeDifficultyNode node = ((ChallengeDifficultyNode)difficultLevels[i]);
            if (fRand >= fSum && fRand < fSum + node.fProbability)
            {
                return node.iLevelIndex;
            }
            fSum += node.fProbability;
        }
       
        Debug.LogError("Challenge mode did not find any suitable difficulty level!");
        return 0;
    }


    // Used when opening a new scene that has to disolve out the image
    public void ShowMenuLoadingScreenDisolve(bool bShow)
    {
        this.bDisolveLoadingInMenu = bShow;
    }
}
