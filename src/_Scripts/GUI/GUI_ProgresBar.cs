/*
 * Progress bar HUD element with a text label and a slider, reachable through a static Instance.
 * Showing and hiding are deferred to the end of the frame. Once it is shown, Update keeps the
 * anchor visible only while the player is in the play state.
 */
using UnityEngine;
using System.Collections;

public class GUI_ProgresBar : MonoBehaviour
{
    private static GUI_ProgresBar _instance;
    public static GUI_ProgresBar Instance { get { return _instance; } }

    public GameObject guiAnchor;
    public UILabel fons;
    public UISlider progress;

    private bool _isEnabled;

    void Awake()
    {
        _instance = this;
    }
    void Start()
    {
        _isEnabled = false;
        guiAnchor.SetActive(false);
    }

    void Update()
    {
        if (_isEnabled)
        {
            if (PlayerManager.state != PlayerManager.PlayerState.Play)
            {
                guiAnchor.SetActive(false);
            }
            else
            {
                guiAnchor.SetActive(true);
            }
        }
    }
    public void ShowGUI(string fonsText)
    {
        StartCoroutine(EnableGUI(fonsText));
    }

    public void HideGUI()
    {
        StartCoroutine(DisableGUI());
    }

    IEnumerator EnableGUI(string txt)
    {
        yield return new WaitForEndOfFrame();
        _isEnabled = true;
        fons.text = txt;
        guiAnchor.SetActive(true);
    }

    IEnumerator DisableGUI()
    {
        // Cleared before the wait so that Update stops reactivating the anchor in the meantime.
        _isEnabled = false;
        yield return new WaitForEndOfFrame();
        guiAnchor.SetActive(false);
    }
}
