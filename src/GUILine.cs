using System;
using UnityEngine;

//------------------------------------------------------------------------------
// Class: GUILine
//------------------------------------------------------------------------------
[Serializable]
public class GUILine : MonoBehaviour
{

	
    /// <summary>
    /// Seconds since Start; drives both the fade and the lifetime.
    /// </summary>
    private float fTimer;                                           // Timer var.



	//------------------------------------------------------------------------------
	// Constructor & Destructor
	//------------------------------------------------------------------------------  

    public GUILine() { }




	//------------------------------------------------------------------------------
	// Methods
	//------------------------------------------------------------------------------    

    /// <summary>
    /// Start() function.
    /// </summary>
    void Start()
    {
        fTimer = 0.0f;
    } // Start()


    /// <summary>
    /// Update() function.
    /// </summary>
    void Update()
    {

        // Update timer.
        fTimer += Time.deltaTime;

        // Set material color.
        renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - fTimer * 2.0f);

        // Destroy object.
        if (fTimer >= 0.5)
        {
            // Alpha is 1 - 2t, so it reaches zero at exactly the 0.5 s destroy point; at 0.25 s
            // alpha is 0.5.
            Destroy(renderer.material);
            Destroy(gameObject);
        }

	} // Update()


} // End of GUILine class
