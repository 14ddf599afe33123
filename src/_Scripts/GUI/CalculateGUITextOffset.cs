/*
 * Picks a font and material for the attached GUIText once, at Awake, then rescales its pixel
 * offset from the 1024x768 layout to the current screen.
 */
using UnityEngine;

public class CalculateGUITextOffset : MonoBehaviour 
{
    public bool smallFont;                  // small font only works for AmmoDisplay text; info text will display small-ish regardless of set
    public bool isShadow;

	private void Awake()
    {
        // The shadow flag selects the shadow material variants, and smallFont is passed through as
        // the useSmallFont choice.
        if (!isShadow)
        {
            if (smallFont)
                GUI_Helper.CalculateFontSize(GetComponent<GUIText>(), true);
            else
                GUI_Helper.CalculateFontSize(GetComponent<GUIText>(), false);
        }
        else
        {
            if (smallFont)
                GUI_Helper.CalculateShadowSize(GetComponent<GUIText>(), true);
            else
                GUI_Helper.CalculateShadowSize(GetComponent<GUIText>(), false);
        }

        GetComponent<GUIText>().pixelOffset = GUI_Helper.CalculateOffset(GetComponent<GUIText>().pixelOffset);
	}
}
