/*
 * Debug helper that outlines a screen-space rectangle in red with Debug.DrawLine, mapping pixels
 * to world units through the main camera's orthographic size and aspect.
 */
using UnityEngine;

/// <summary>
/// Helper methods for graphics.
/// </summary>
public class GraphicsUtils
{
    //------------------------------------------------------------------------
    // Constructor & Destructor
    //------------------------------------------------------------------------   

    public GraphicsUtils() { }

    /// <summary>
    /// Draw quad oritented toward screen.
    /// </summary>
    /// <param name="rect">Rectangle specyfing position and dimmensions.</param>
    public static void DrawRect(Rect rect)
    {
        Camera cam          = Camera.main;
        Vector3 camPos      = cam.transform.position;
        float fSize         = cam.orthographicSize * 2.0f;
        float fAspect       = cam.aspect;

        // Pixels become fractions of the screen, are shifted so the screen centre is 0, then
        // scaled by the view height (2 x orthographicSize) and width (height x aspect). Example:
        // size 5, aspect 2, x = 0 on a 1000-pixel screen gives -0.5 x 10 x 2 = -10, plus the
        // camera's x.
        Rect d = new Rect((rect.x / Screen.width - 0.5f) * fSize * fAspect + camPos.x,
                          (rect.y / Screen.height - 0.5f) * fSize + camPos.y,
                          rect.width / Screen.width * fSize * fAspect,
                          rect.height / Screen.height * fSize);


        float z  = 10.0f;
        Vector3 l0 = new Vector3(d.x,            d.y,             z);
        Vector3 l1 = new Vector3(d.x + d.width,  d.y,             z);
        Vector3 l2 = new Vector3(d.x + d.width,  d.y + d.height,  z);
        Vector3 l3 = new Vector3(d.x,            d.y + d.height,  z);

        Color c = Color.red;

        Debug.DrawLine(l0, l1, c);
        Debug.DrawLine(l1, l2, c);
        Debug.DrawLine(l2, l3, c);
        Debug.DrawLine(l3, l0, c);
    }


} // End of GraphicsUtils class
