using System;
using UnityEngine;

//------------------------------------------------------------------------------
// Class: GUIProgressQuad
//------------------------------------------------------------------------------
[Serializable]
public class GUIProgressQuad : MonoBehaviour
{

	
    /// <summary>
    /// Only the first iQuadNumber quads are shown and faded, but all of them are destroyed.
    /// </summary>
    public GameObject[] guiQuads;               // List of created quads.


    private int iQuadNumber;                    // Number of quads in 'guiQuads' array.
    private float fTimer;                       // Lifetime timer variable.



	//------------------------------------------------------------------------------
	// Constructor & Destructor
	//------------------------------------------------------------------------------  

    public GUIProgressQuad() { }




	//------------------------------------------------------------------------------
	// Methods
	//------------------------------------------------------------------------------    

    /// <summary>
    /// Start() function.
    /// </summary>
    void Start()
    {
        fTimer  = 0.0f;
    } // Start()


    /// <summary>
    /// iQuadNum must not exceed guiQuads.Length.
    /// </summary>
    public void InitQuads(int iQuadNum)
    {
        iQuadNumber = iQuadNum;

        for (int i = 0; i < iQuadNum; ++i)
        {
            guiQuads[i].GetComponent<Renderer>().enabled = true;
        }

    } // InitQuads()

    /// <summary>
    /// Update() function.
    /// </summary>
    void Update()
    {

        // Update timer.
        fTimer += Time.deltaTime;

        // Set material color.
        if (fTimer > 0.25f)
        {
            for (int i = 0; i < iQuadNumber; ++i)
            {
                Color color = guiQuads[i].GetComponent<Renderer>().material.color;

                // Holds full alpha for 0.25 s, then fades out over the next 0.25 s: at 0.375 s
                // alpha is 0.5.
                guiQuads[i].GetComponent<Renderer>().material.color = new Color(color.r, color.g, color.b, 1.0f - (fTimer - 0.25f) * 4.0f);
            }
        }

        // Destroy object.
        if (fTimer >= 0.5f)
        {
            for (int i = 0; i < guiQuads.Length; ++i)
            {
                // The shown quads' faded material copies go with them.
                if (i < iQuadNumber)
                {
                    Destroy(guiQuads[i].GetComponent<Renderer>().material);
                }
                Destroy(guiQuads[i]);
            }

            // Destroyed together with its quads when the 0.5 s lifetime ends.
            Destroy(gameObject);
        }

	} // Update()


} // End of GUIProgressQuad class
