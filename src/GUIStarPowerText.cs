using UnityEngine;

public class GUIStarPowerText : MonoBehaviour {


    public GameObject	guiStarPowerText;       // Gui star power label object.


	/// <summary>
	/// Start() function.
	/// </summary>
	void Start()
	{
        // Disable star power message.
        EnableStartPowerText(false);

	} // Start()




    //------------------------------------------------------------------------------
    /// <summary>
    /// Enable/disable star power text.
    /// </summary>
    /// <param name="bEnable">Enable?</param>
    //------------------------------------------------------------------------------    
    public void EnableStartPowerText(bool bEnable)
    {
        // Only the renderer is switched; the label object stays active.
        guiStarPowerText.GetComponent<Renderer>().enabled = bEnable;
    } // EnableStartPowerText()



} // End of GUIStarPowerText class
