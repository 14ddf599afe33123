/*
 * Wipes saved player state and all PlayerPrefs whenever a touch begins on the attached GUITexture.
 */
using UnityEngine;

public class DeleteSaveButton : MonoBehaviour 
{

    private GUITexture gui;

    void Awake()
    {
        gui = GetComponent<GUITexture>();
    }

	void Update () 
    {
        for (int i = 0, n = Input.touchCount; i < n; ++i)
        {
            Touch touch = Input.GetTouch(i);
            // Only the Began phase counts, so a finger held on the button deletes once rather than
            // every frame.
            if (touch.phase == TouchPhase.Began && gui.HitTest(touch.position))
            {
                DeleteStats();
            }
        }
	}

    void DeleteStats()
    {
        SaveGame_Helper.ClearPlayerState();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Debug.Log("Player data deleted!");
    }
}
