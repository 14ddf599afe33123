/*
 * Static helpers that scale GUI layout from a 1024x768 reference to the actual screen and pick
 * font assets from Resources by screen width. Each position is turned into a fraction of the
 * reference size and multiplied by the screen size, so layout keeps its relative place. Font picks
 * fall into three bands: under 500 pixels wide, up to 1300 wide, and over 1300. The two-argument
 * font methods fall back to the one-argument info-text versions when the small font isn't
 * requested.
 */
using UnityEngine;

/// <summary>
/// iPad aspect ratio is 4:3
/// iPhone aspect ratio is 3:2
/// scale to iPad base pixel measurement (1024) to eliminate judder
/// </summary>
public class GUI_Helper : MonoBehaviour {

    public GUI_Helper()
    {
    }

    /// <summary>
    /// X and y keep their fraction of 1024x768, and width scales by the width ratio. Height scales
    /// by the height ratio if calcScale is true, otherwise by the width ratio, which keeps
    /// proportions. Example on 480x320 with source (512, 384, 100, 50): position (240, 160), size
    /// 46.875 by 23.4375 without calcScale, or 46.875 by 20.83 with it.
    /// </summary>
    static public Rect CalculateOffset(Rect source, bool calcScale)
    {
        Rect offsetScale;
        if (calcScale)
        {
            offsetScale = new Rect(source.x / 1024.0f,
                                   source.y / 768.0f,
                                   Screen.width / 1024.0f,
                                   Screen.height / 768.0f);
        }
        else
        {
            offsetScale = new Rect(source.x / 1024.0f,
                                   source.y / 768.0f,
                                   Screen.width / 1024.0f,
                                   Screen.width / 1024.0f);
        }

        Rect result = new Rect(Screen.width * offsetScale.x,
                               Screen.height * offsetScale.y,
                               source.width * offsetScale.width,
                               source.height * offsetScale.height);
        return result;
    }

    static public Vector2 CalculateOffset(Vector2 source)
    {
        // Same position mapping as the rect overload; for example, (512, 100) on a 2048x1536
        // screen becomes (1024, 200).
        Vector2 offsetScale = new Vector2(source.x / 1024,
                                          source.y / 768);

        Vector2 result = new Vector2(Screen.width * offsetScale.x,
                                     Screen.height * offsetScale.y);
        return result;

    }

    /// <summary>
    /// iPad aspect 4:3 needs less sensitivity compared to 1024 wide, scales at 768 px
    /// </summary>
    /// <returns></returns>
    static public float CalculateJoystickSensitivity()
    {
        // Inverse of the width ratio: 1 at 1024 wide, 0.5 at 2048 and about 2.13 at 480, so wider
        // screens get lower sensitivity.
        return 1024.0f / Screen.width;
    }

    static public void CalculateFontSize(GUIText source)
    {
        // Narrow screens return early with their own assets, skipping the ratio bands below.
        if (Screen.width < 500)
        {
            source.font = (Font)Resources.Load("fonts/INFO_TEXT_3GS");
            source.material = (Material)Resources.Load("fonts/m_INFO_TEXT_3GS");
            return;
        }

        float ratio = Screen.width / 1300.0f;
        // The bands split at 1300 pixels wide, and exactly 1300 gives a ratio of 1, which takes
        // the first band.
        if (ratio <= 1.0f)
        {
            source.font = (Font)Resources.Load("fonts/INFO_TEXT_IPAD1");
            source.material = (Material)Resources.Load("fonts/m_INFO_TEXT_IPAD1");
        }
        if (ratio > 1.0f)
        {
            source.font = (Font)Resources.Load("fonts/INFO_TEXT_IPAD3");
            source.material = (Material)Resources.Load("fonts/m_INFO_TEXT_IPAD3");
        }
    }

    /// <summary>
    /// Same width bands as CalculateFontSize, with the same fonts but shadow materials.
    /// </summary>
    static public void CalculateShadowSize(GUIText source)
    {
        if (Screen.width < 500)
        {
            source.font = (Font)Resources.Load("fonts/INFO_TEXT_3GS");
            source.material = (Material)Resources.Load("fonts/m_INFO_TEXT_3GS_SHADOW");
            return;
        }

        float ratio = Screen.width / 1300.0f;
        
        if (ratio <= 1.0f)
        {
            source.font = (Font)Resources.Load("fonts/INFO_TEXT_IPAD1");
            source.material = (Material)Resources.Load("fonts/m_INFO_TEXT_IPAD1_SHADOW");
        }

        if (ratio > 1.0f)
        {
            source.font = (Font)Resources.Load("fonts/INFO_TEXT_IPAD3");
            source.material = (Material)Resources.Load("fonts/m_INFO_TEXT_IPAD3_SHADOW");
        }
    }

    /// <summary>
    /// Below 500 pixels wide the ammo-display asset loads whether or not the small font is asked
    /// for; only wider screens honor useSmallFont.
    /// </summary>
    static public void CalculateFontSize(GUIText source, bool useSmallFont)
    {
        if (Screen.width < 500)
        {
            source.font = (Font)Resources.Load("fonts/AMMO_DISPLAY_3GS");
            source.material = (Material)Resources.Load("fonts/m_AMMO_DISPLAY_3GS");
            return;
        }

        float ratio = Screen.width / 1300.0f;
        if (useSmallFont)
        {
            if (ratio <= 1.0f)
            {
                source.font = (Font)Resources.Load("fonts/AMMO_DISPLAY_IPAD1");
                source.material = (Material)Resources.Load("fonts/m_AMMO_DISPLAY_IPAD1");
            }
            if (ratio > 1.0f)
            {
                source.font = (Font)Resources.Load("fonts/AMMO_DISPLAY_IPAD3");
                source.material = (Material)Resources.Load("fonts/m_AMMO_DISPLAY_IPAD3");
            }
        }
        else
        {
            // Text that doesn't ask for the small font gets the info-text bands.
            CalculateFontSize(source);
        }
    }

    /// <summary>
    /// Shadow counterpart of the small-font overload: same bands, shadow materials.
    /// </summary>
    static public void CalculateShadowSize(GUIText source, bool useSmallFont)
    {
        if (Screen.width < 500)
        {
            source.font = (Font)Resources.Load("fonts/AMMO_DISPLAY_3GS");
            source.material = (Material)Resources.Load("fonts/m_AMMO_DISPLAY_3GS_SHADOW");
            return;
        }

        float ratio = Screen.width / 1300.0f;
        if (useSmallFont)
        {
            if (ratio <= 1.0f)
            {
                source.font = (Font)Resources.Load("fonts/AMMO_DISPLAY_IPAD1");
                source.material = (Material)Resources.Load("fonts/m_AMMO_DISPLAY_IPAD1_SHADOW");
            }
            if (ratio > 1.0f)
            {
                source.font = (Font)Resources.Load("fonts/AMMO_DISPLAY_IPAD3");
                source.material = (Material)Resources.Load("fonts/m_AMMO_DISPLAY_IPAD3_SHADOW");
            }
        }
        else
        {
            CalculateShadowSize(source);
        }
    }
}
