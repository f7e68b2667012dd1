using System;
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
// Class: GUIBrokenNote
//------------------------------------------------------------------------------
[Serializable]
public class GUIBrokenNote : MonoBehaviour
{


    /// <summary>
    /// Each piece is paired by index with an entry in randomVal, so both arrays must keep the same
    /// length and order.
    /// </summary>
    public GameObject[]     brokenPiecies;                          // Arrays containing broken note's parts.
    private ArrayList       randomVal;                              // Array storing random values for each object.



    //------------------------------------------------------------------------------
    // Constructor & Destructor
    //------------------------------------------------------------------------------  

    public GUIBrokenNote() { }




    //------------------------------------------------------------------------------
    // Methods
    //------------------------------------------------------------------------------    

    /// <summary>
    /// Start() function.
    /// </summary>
    void Start()
    {
        // Create array storing random values for each note's parts.
        randomVal = new ArrayList(brokenPiecies.GetLength(0));

        for (int i = 0; i < brokenPiecies.GetLength(0); ++i)
        {
            // Per piece: fall speed in [1.5, 3.5), forward drift in [-5, 5), starting scale in
            // [1.35, 1.6), assuming RandFloat(n) returns a value in [0, n).
            randomVal.Add(new BrokenNoteNode(Rand.RandFloat(2.0f) + 1.5f, Rand.RandFloat(10.0f) - 5.0f, 1.35f + Rand.RandFloat(0.25f)));
        }

    } // Start()


    /// <summary>
    /// Update() function.
    /// </summary>
    void Update()
    {
        
        // Counts pieces that have shrunk to zero this frame; the object is destroyed only when
        // every piece has.
        int iAllDeleted = 0;

        // Update elements.
        float deltaTime = Time.deltaTime;  

        for (int i = 0; i < brokenPiecies.GetLength(0); ++i)
        {
            // BrokenNoteNode is read by reference here, so changing fScale below persists into the
            // next frame.
            BrokenNoteNode node = ((BrokenNoteNode)(randomVal[i]));

            Vector3 pos = brokenPiecies[i].transform.position;      // Get position.

            pos.z   -= node.fDirection * deltaTime;                 // Add bending forward.
            pos.y   -= deltaTime * node.fSpeed;                     // Recalculate position base on speed (move down).

            brokenPiecies[i].transform.position = pos;              // Set recalculated position.

            brokenPiecies[i].transform.Rotate(new Vector3(0, 0, deltaTime * 40.0f * node.fSpeed));               // Rotate.

            // Scale is applied before it is decreased, so a piece is shown one frame at its
            // starting scale before it shrinks.
            brokenPiecies[i].transform.localScale    = new Vector3(node.fScale, node.fScale, node.fScale);    // Modify scale.
            // Shrinks by 2 units per second: a starting scale of 1.5 reaches zero after 0.75 s.
            node.fScale                             -= deltaTime * 2.0f;                                     // Decrease scale.
            if (node.fScale <= 0.0f)
            {
                ++iAllDeleted;
                // Clamped so a finished piece stays at zero scale instead of inverting on later
                // frames.
                node.fScale = 0.0f;
            }
        }

        // If all faded, destroy all object.
        if (iAllDeleted == brokenPiecies.GetLength(0))
        {
            // With an empty piece array the count matches at once and the object is destroyed on
            // its first Update.
            Destroy(gameObject);        // Destroy all.
        }

    } // Update()


} // End of GUIBrokenNote class
