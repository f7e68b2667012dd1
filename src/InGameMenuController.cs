/*
 * In Start, places one copy of textPrefab at the local origin, unrotated, under each of four
 * objects found by path under "scores". The copy under score is also resized, with its x scale
 * negated. Each path must exist when Start runs, because the found object is used without a null
 * check.
 */
using UnityEngine;

public class InGameMenuController : MonoBehaviour
{
    public GameObject textPrefab;

    void Start()
    {
        // add text objects to parent
        GameObject parent = GameObject.Find("scores/hitrate");
        GameObject textInstance = (GameObject)Instantiate(textPrefab);
        textInstance.transform.parent = parent.transform;
        textInstance.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        textInstance.transform.localEulerAngles = new Vector3(0, 0, 0);

        parent = GameObject.Find("scores/longeststreak");
        textInstance = (GameObject)Instantiate(textPrefab);
        textInstance.transform.parent = parent.transform;
        textInstance.transform.localPosition = new Vector3(0, 0, 0);
        textInstance.transform.localEulerAngles = new Vector3(0, 0, 0);

        parent = GameObject.Find("scores/multiplier");
        textInstance = (GameObject)Instantiate(textPrefab);
        textInstance.transform.parent = parent.transform;
        textInstance.transform.localPosition = new Vector3(0, 0, 0);
        textInstance.transform.localEulerAngles = new Vector3(0, 0, 0);

        parent = GameObject.Find("scores/score");
        textInstance = (GameObject)Instantiate(textPrefab);
        textInstance.transform.parent = parent.transform;
        textInstance.transform.localPosition = new Vector3(0, 0, 0);
        textInstance.transform.localEulerAngles = new Vector3(0, 0, 0);
        textInstance.transform.localScale = new Vector3(-0.25f, 0.25f, 0.15f);
    }
}
