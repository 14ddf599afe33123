/*
 * Shows or hides the in-game HUD by toggling a set of anchor objects, with a static Instance
 * pointing at the most recently awakened copy. Both changes are deferred to the end of the frame
 * by coroutines. Showing also tells the action button to disable itself.
 */
using UnityEngine;
using System.Collections;

public class GUI_Ingame : MonoBehaviour
{
    private static GUI_Ingame _instance;
    public static GUI_Ingame Instance { get { return _instance; } }

    public GameObject[] guiAnchors;
    public bool showOnStart;
    
    void Awake()
    {
        _instance = this;

        if (showOnStart)
            ShowGUI();
        else
            HideGUI();
    }

    public void ShowGUI()
    {
        StartCoroutine(EnableGUI());
    }

    public void HideGUI()
    {
        StartCoroutine(DisableGUI());
    }

    IEnumerator EnableGUI()
    {
        yield return new WaitForEndOfFrame();
        foreach (GameObject o in guiAnchors)
            o.SetActive(true);
        if (ActionButton.Instance != null)
            ActionButton.Instance.DisableButton();
        else
            Debug.LogWarning("GUI_Ingame.ShowGUI(): no ActionButton.Instance found; t: " + Time.time);
    }

    IEnumerator DisableGUI()
    {
        yield return new WaitForEndOfFrame();
        foreach (GameObject o in guiAnchors)
            o.SetActive(false);
    }

}
