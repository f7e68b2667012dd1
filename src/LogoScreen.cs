/*
 * Shows a splash object only once per run and signals when it has finished. The first instance to
 * start makes its renderers draw late, mutes secondary audio and plays a start sound. Any later
 * instance destroys itself, because the static display flag is already false. Update ends the
 * splash after six real-time seconds or a mouse press, then stores the finish time.
 */
using UnityEngine;

public class LogoScreen : MonoBehaviour
{
    private static float isDoneTime;

    float startTime;

    public AudioClip clickSound;
    public AudioClip startSound;
    public AudioClip endSound;
    static bool display = true;
    public static bool GetIsDone()
    {
        // While the splash is up, isDoneTime is -1, which makes this false. Because of the strict
        // less-than, it turns true only on a frame after the one that set it.
        return (isDoneTime >= 0 && isDoneTime < Time.time);
    }

    // Use this for initialization
    void Start()
    {
        if (display)
        {
            gameObject.SetActiveRecursively(true);
            Renderer[] comicRenderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in comicRenderers)
            {
                r.material.renderQueue = 4100;

            }

            isDoneTime = -1;
            startTime = Time.realtimeSinceStartup;
            display = false;

            if (clickSound == null)
            {
                Debug.LogError("ClickSound is missing");
            }

            AudioPlayer.GetInstance().MuteSecondary();
            AudioPlayer.GetInstance().PlaySingle(startSound, 1f);
        }
        else
            GameObject.Destroy(this.gameObject);

    }

    // Update is called once per frame
    void Update()
    {
        // Once the finish time is recorded, no further input or sound is handled.
        if (isDoneTime >= 0) return;
        float duration = 6f;

        if (Time.realtimeSinceStartup - startTime > duration
            || Input.GetMouseButtonDown(0))
        {
            if (Input.GetMouseButtonDown(0))
                AudioPlayer.GetInstance().PlaySingle(clickSound, 1f);

            AudioPlayer.GetInstance().PlaySingle(endSound, 1f);
            AudioPlayer.GetInstance().UnmuteSecondary();


            isDoneTime = Time.time;
            GameObject.Destroy(this.gameObject);
        }
    }
}
