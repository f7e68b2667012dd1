/*
 * Limits the tutorial arrows each counter instance hands out: 1 Follow, 5 Collect and 10 Press. No
 * arrows appear past level index 2 or in challenge mode.
 */
using UnityEngine;

public class InGameTutorialArrowCounter
{
    InGameTutorialArrow tutorialArrowPrefab;

    int[] arrowCounts = new int[] {
            1,
            5,
            10
        };

    public InGameTutorialArrowCounter(InGameTutorialArrow prefab)
    {
        tutorialArrowPrefab = prefab;
    }

    public GameObject SpawnArrow(bool rightSide, Transform parent, InGameTutorialArrow.Type type)
    {
        if (GameSettings.GetInstance().levelIndex > 2 || GameSettings.GetInstance().challengeMode)
        {
            return null;
        }

        int typeNum = (int)type;
        // Once a type's quota is used up, callers receive null.
        if (arrowCounts[typeNum] <= 0)
        {
            return null;
        }

        arrowCounts[typeNum]--;
        return InGameTutorialArrow.SpawnArrow(tutorialArrowPrefab, type, rightSide, parent);
    }
}
