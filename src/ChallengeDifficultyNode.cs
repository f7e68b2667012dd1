using UnityEngine;

// Node storing probability of encountering sequence of notes of given length.
class ChallengeDifficultyNode
{

    /// <summary>
    /// Chance of meeting a note sequence at this level.
    /// </summary>
    public float fProbability;          // Probability of encountering.
    public int iLevelIndex;           // Level of notes.

    public ChallengeDifficultyNode(float fProb, int iLvl)
    {
        fProbability  = fProb;
        iLevelIndex       = iLvl;
    }

} // End of 'ChallengeDifficultyNode' class.
