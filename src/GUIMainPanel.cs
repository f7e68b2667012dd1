/*
 * Drives the in-game panel: a blood bar showing level-up progress, a row of counter lamps, three
 * multiplier badges and a score label. Start sets render queues so the panel body (2006) draws
 * beneath the blood bar (3003) and the labels and badges (3004), and makes the bar fully
 * transparent. UpdateBloodValue writes the bar's alpha directly; above 0.40 it hands the alpha to
 * Update, which adds a sine pulse on top of the last value. EnableMultiplier dims all badges and
 * lights one, and DisableStuff turns off every renderer at once.
 */
using UnityEngine;


public class GUIMainPanel : MonoBehaviour {

    public GameObject   guiMainPanelBlood;                          // "Blood" bar that indicates levelup progress.
    public GameObject[] guiMainPanelCounter;                        // Counter with range [0-3].

    public GameObject   guiMainPanelMultiplier_x2;                  // Multiplier indicator [x2].
    public GameObject   guiMainPanelMultiplier_x3;                  // Multiplier indicator [x3].
    public GameObject   guiMainPanelMultiplier_x4;                  // Multiplier indicator [x4].

    public GUIScoreFactor scoreFactorAnimation;

    public Text2D       guiMainPanelScore;                          // Score counter gameobject.

    public Material     guiMainPanelCounterMaterialOff;             // Counter material [OFF].
    public Material     guiMainPanelCounterMaterialOn;              // Counter material [ON].


    private bool		bBloodPulsating;               	            // Should the panel animate?
	private float		fBloodPulsationTime;           	            // Animation pulsation accumulator factor.
	private float		fCurrentBloodVal;              	            // Last value we've been given.

    /// <summary>
    /// -1 makes the first EnableMultiplier call redraw unless that call also passes -1.
    /// </summary>
    int lastMultiplier = -1;


	/// <summary>
	/// Start() function.
	/// </summary>
	void Start()
	{
        // Adjust main panel material [queue].
        GetComponent<Renderer>().material.renderQueue        = 2006;
        
        // Adjust blood material [queue].
        guiMainPanelBlood.GetComponent<Renderer>().material.color   = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        // 3003 puts the bar above the panel body at 2006 but below the score, badges and counter
        // at 3004.
        guiMainPanelBlood.GetComponent<Renderer>().material.renderQueue        = 3003;

        // Adjust score label material [queue].
        guiMainPanelScore.GetComponent<Renderer>().material.renderQueue      = 3004;


        // Adjust multiplier [queue].
        guiMainPanelMultiplier_x2.GetComponent<Renderer>().material.color   = new Color(1.0f, 1.0f, 1.0f, 0.3f);
        // Badges start dimmed to 0.3 alpha; EnableMultiplier raises only the current one to full.
        guiMainPanelMultiplier_x2.GetComponent<Renderer>().material.renderQueue  = 3004;


        guiMainPanelMultiplier_x3.GetComponent<Renderer>().material.color   = new Color(1.0f, 1.0f, 1.0f, 0.3f);
        guiMainPanelMultiplier_x3.GetComponent<Renderer>().material.renderQueue          = 3004;

        guiMainPanelMultiplier_x4.GetComponent<Renderer>().material.color    = new Color(1.0f, 1.0f, 1.0f, 0.3f);
        guiMainPanelMultiplier_x4.GetComponent<Renderer>().material.renderQueue          = 3004;

        // Adjust counter [queue].
        for (int i = 0; i < guiMainPanelCounter.Length; ++i)
        {
            guiMainPanelCounter[i].GetComponent<Renderer>().material.renderQueue = 3004;
        }

        // Disable pulsating.
        bBloodPulsating = false;


	} // Start()


	/// <summary>
	/// Update() function.
	/// </summary>
	void Update()
	{
        if (bBloodPulsating)
        {
            // The pulse term (sin(t - pi/2) + 1) / 2 runs from 0 to 1 and is 0 at t = 0; scaled to
            // 0..0.3, it is added to the stored value and capped at 1. Example: value 0.6 at t =
            // pi gives 0.6 + 0.3 = 0.9, while value 0.9 gives 1.2, clamped to 1.
            float value = Mathf.Min(fCurrentBloodVal + ((Mathf.Sin(fBloodPulsationTime - Mathf.PI / 2) + 1) / 2 * 0.3f), 1.0f);
            guiMainPanelBlood.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, value);

            // At 8 radians per second one full pulse lasts about 0.79 s (2 pi / 8).
            fBloodPulsationTime += Time.deltaTime * 8.0f;
        }
	} // Update()


	//------------------------------------------------------------------------------
	// Methods
	//------------------------------------------------------------------------------    

    // Update blood val.
    public void UpdateBloodValue(float fBloodVal)
    {
        // Set transparency.
        if (!bBloodPulsating)
        {
            // While pulsing, Update rewrites the alpha every frame, so the value is only stored
            // below for Update to build on.
            guiMainPanelBlood.GetComponent<Renderer>().material.color   = new Color(1.0f, 1.0f, 1.0f, fBloodVal);
        }

		fCurrentBloodVal = fBloodVal;

        // Check if pulsating [40%] on.
        if (!bBloodPulsating && fBloodVal > 0.40f)
        {
            // Restarting at 0 makes the pulse begin with zero extra alpha, so switching it on
            // causes no jump.
            fBloodPulsationTime = 0.0f;
            bBloodPulsating     = true;
        }
        // Check if pulsating [40%] off.
        else if (fBloodVal <= 0.40f)
        {
            // At or below 0.40 pulsing stops and the alpha is written again here, because the
            // first write is skipped whenever pulsing had been on.
            bBloodPulsating = false;

            // Set transparency.
            guiMainPanelBlood.GetComponent<Renderer>().material.color   = new Color(1.0f, 1.0f, 1.0f, fBloodVal);
        }

    } // UpdateBloodValue()



    // On multiplier gui push.
    public void EnableMultiplier(int iMultiplier)
    {
        // Calls repeating the current value do nothing, so the score animation plays only when the
        // multiplier changes.
        if (lastMultiplier != iMultiplier)
        {
            // Set all transparency.
            guiMainPanelMultiplier_x2.GetComponent<Renderer>().material.color   = new Color(1.0f, 1.0f, 1.0f, 0.3f);
            guiMainPanelMultiplier_x3.GetComponent<Renderer>().material.color   = new Color(1.0f, 1.0f, 1.0f, 0.3f);
            guiMainPanelMultiplier_x4.GetComponent<Renderer>().material.color   = new Color(1.0f, 1.0f, 1.0f, 0.3f);

            // Set current multiplier transparency.
            switch (iMultiplier)
            {                                                                                              
                // Values other than 2, 3 or 4 leave all three badges dimmed.
                case 2 :                                                                            
                    guiMainPanelMultiplier_x2.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);       
                    break;
                case 3 :
                    guiMainPanelMultiplier_x3.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    break;
                case 4 :
                    guiMainPanelMultiplier_x4.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    break;        
            }
            // GUIScoreFactor picks its texture by factor - 2, so only values of 2 or more are
            // passed to it; a multiplier of 1 just dims the badges.
            if (iMultiplier > 1)
            {
                scoreFactorAnimation.Play(iMultiplier);
            }
            lastMultiplier = iMultiplier;
        }
    } // EnableMultiplier()



    // Set counter value. 
    public void SetCounterValue(int iValue)
    {
        int i;

        // Switch off all digits.
        for (i = 0; i < guiMainPanelCounter.Length; ++i)
        {
            // Every lamp is reset to Off first, so lowering the value turns lamps back off.
            guiMainPanelCounter[i].GetComponent<Renderer>().material = guiMainPanelCounterMaterialOff;
            guiMainPanelCounter[i].GetComponent<Renderer>().material.renderQueue = 3003;
        }
        // Enable switching on only some of them.
        for (i = 0; i < guiMainPanelCounter.Length; i++)
        {
            // Lamp i lights when iValue > i: a value of 2 lights lamps 0 and 1, values above the
            // lamp count light all, and zero or negative lights none.
            if (iValue > i)
            {
                guiMainPanelCounter[i].GetComponent<Renderer>().material = guiMainPanelCounterMaterialOn;
                guiMainPanelCounter[i].GetComponent<Renderer>().material.renderQueue = 3003;
            }
        }

    } // SetCounterValue()



    // Set score value.
    public void SetScoreValue(int iScore)
    {
        // int.ToString adds no grouping separators, so a score of 12000 shows as 12000.
        guiMainPanelScore.text = iScore.ToString();

    } // SetScoreValue().


    // Disable panel rendering.
    public void DisableStuff()
    {
        // Only renderers are switched off; the objects stay active, so Update keeps running and
        // later Set calls still change the hidden state.
        guiMainPanelScore.GetComponent<Renderer>().enabled = false;
        GetComponent<Renderer>().enabled = false;

        guiMainPanelBlood.GetComponent<Renderer>().enabled = false;

        guiMainPanelMultiplier_x2.GetComponent<Renderer>().enabled = false;
        guiMainPanelMultiplier_x3.GetComponent<Renderer>().enabled = false;
        guiMainPanelMultiplier_x4.GetComponent<Renderer>().enabled = false;

        for (int i = 0; i < guiMainPanelCounter.Length; ++i)
        {
            guiMainPanelCounter[i].GetComponent<Renderer>().enabled = false;
        }

    } // DisableStuff().


} // End of GUIMainPanel class
