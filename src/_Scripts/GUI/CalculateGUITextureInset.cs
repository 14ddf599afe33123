/*
 * Rescales the attached GUITexture's pixel inset once, at Awake, from the 1024x768 layout to the
 * current screen.
 */
using UnityEngine;

public class CalculateGUITextureInset : MonoBehaviour 
{
    public bool CalculateScale;

	private void Awake()
    {
        // True scales the height by the height ratio, while false scales it by the width ratio.
        if (CalculateScale)
            GetComponent<GUITexture>().pixelInset = GUI_Helper.CalculateOffset(GetComponent<GUITexture>().pixelInset, true);
        else
            GetComponent<GUITexture>().pixelInset = GUI_Helper.CalculateOffset(GetComponent<GUITexture>().pixelInset, false);
	}
}
