/*
 * Shows an integer as a row of quads, each displaying one glyph of a 4-column texture atlas by
 * moving its texture offset. Start spawns digitNumber quads, each with its own material copy, laid
 * out right to left with the ones digit at the origin, then shows 0. SetNumber blanks every quad
 * and fills in digits from the least significant upward, dropping any that don't fit.
 */
using UnityEngine;
using System.Collections;

public class GUINumber : MonoBehaviour
{

    public int digitNumber;
    public GameObject prefabQuad;


    private ArrayList createdDigits;

    //------------------------------------------------------------------------------
    // Constructor & Destructor
    //------------------------------------------------------------------------------  

    public GUINumber() { }



	/// <summary>
	/// Standard Unity function.
	/// </summary>
	void Start ()
    {
        createdDigits = new ArrayList();

        for (int i = 0; i < digitNumber; ++i)
        {
            GameObject obj  = (GameObject)GameObject.Instantiate(prefabQuad, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
			// Copying the material gives each digit its own texture offset; with one shared
			// material every quad would show the same glyph.
			Material mat    = new Material(obj.GetComponent<Renderer>().material);

			obj.GetComponent<Renderer>().material = mat;
            obj.GetComponent<Renderer>().material.renderQueue = 3004;

            // Set parent and position.
            obj.transform.parent = transform;
            // Digit i sits 0.3 units left of digit i - 1, so index 0 is the rightmost, ones place.
            obj.transform.localPosition = new Vector3(-0.3f * i, 0.0f, 0.0f);

            createdDigits.Add(obj);
        }

        SetNumber(0);
	} // Start()






    //------------------------------------------------------------------------------
    // Functions
    //------------------------------------------------------------------------------  

    /// <summary>
    /// Show number.
    /// </summary>
    /// <param name="iNumber">Number to show.</param>
    public void SetNumber(int iNumber)
    {
        // Switch off all.
        for (int i = 0; i < createdDigits.Count; ++i)
        {
            GameObject obj = (GameObject)createdDigits[i];
            // 32 is the space character code, which maps to the blank atlas cell (0, 3).
            PrintChar(obj.GetComponent<Renderer>().material, 32);
        }

        // Switch on some.
        int iRest;
        int c = 0;
        // The do-while runs at least once so 0 still prints a single digit. Example: 305 writes 5,
        // 0, 3 into quads 0, 1, 2; with digitNumber 2 the 3 is dropped and 05 shows.
        do
        {
            iRest       = iNumber % 10;
            iNumber    /= 10;

            if (createdDigits.Count > c)
            {
                GameObject obj = (GameObject)createdDigits[c];
                PrintChar(obj.GetComponent<Renderer>().material, iRest);
            }
            ++c;

        } while (iNumber != 0);

    } // SetNumber()



    // Disable.
    public void DisableRendering()
    {
        for (int i = 0; i < createdDigits.Count; ++i)
        {
            GameObject obj = (GameObject)createdDigits[i];
            obj.GetComponent<Renderer>().enabled = false;
        }
    } // DisableRendering()





    /// <summary>
    /// Get UV offset of given symbol.
    /// </summary>
    /// <param name="v">Digit value or symbol code.</param>
    private static Vector2 SymbolUvOffset(int v)
    {
        Vector2 c = new Vector2(0, 0);
        // Cases 0-9 are digit values, while ':', '*' and ' ' are matched by character code; any
        // other value falls back to cell (0, 0), the glyph used for 0.
        switch (v)
        {
            // 0
            case 0:
                c = new Vector2(0, 0);
                break;

            // 1
            case 1:
                c = new Vector2(1, 0);
                break;

            // 2
            case 2:
                c = new Vector2(2, 0);
                break;

            // 3
            case 3:
                c = new Vector2(3, 0);
                break;

            // 4
            case 4:
                c = new Vector2(0, 1);
                break;

            // 5
            case 5:
                c = new Vector2(1, 1);
                break;

            // 6
            case 6:
                c = new Vector2(2, 1);
                break;

            // 7
            case 7:
                c = new Vector2(3, 1);
                break;

            // 8
            case 8:
                c = new Vector2(0, 2);
                break;



            // 9
            case 9:
                c = new Vector2(1, 2);
                break;

            // 10
            case (int)':':
                c = new Vector2(2, 2);
                break;               

            // 11
            case (int)'*':
                c = new Vector2(3, 2);
                break;  
                          
                
            // 12          
            case (int)' ':
                c = new Vector2(0, 3);
                break;            
        };

        // Cells are 1/4.5 of the texture wide and high, and rows count down from the top. Example:
        // 5 is cell (1, 1), giving offset (0.222, 1 - 2 / 4.5 = 0.556).
        return new Vector2(c.x * symbolUvScaleX, 1.0f - (c.y + 1) * symbolUvScaleY);
    } // SymbolUvOffset()
    



    static void PrintChar(Material m, int c)
    {
        m.mainTextureOffset     = SymbolUvOffset(c);
        // The scale equals one cell, so each quad samples exactly that glyph's area.
        m.mainTextureScale      = new Vector2(symbolUvScaleX, symbolUvScaleY);
    } // PrintChar()






    //------------------------------------------------------------------------------
    // Variables
    //------------------------------------------------------------------------------  

    static float symbolUvScaleX = 1.0f / 4.5f;
    static float symbolUvScaleY = 1.0f / 4.5f;



} // End of GUINumber class
