/*
 * Waits for a Fire1 press or any lifted touch, then resets level state, saves the player, clears
 * player lists, fades a plane to opaque and loads the configured level. levelIsChanging stops
 * Update from starting a second fade. StartFade polls the alpha that FadeCutscene raises, so the
 * two coroutines run side by side.
 */
using UnityEngine;
using System.Collections;

public class ChangeLevelTouch : MonoBehaviour {

    public int LevelToLoad;
    public Transform FadePlane;

    private bool levelIsChanging = false;

    void Awake()
    {
        // Hidden until the fade starts.
        FadePlane.renderer.enabled = false;
    }

	void Update () 
    {
        if (levelIsChanging) return;

        if (Input.GetButtonDown("Fire1"))
        {
            StartCoroutine(StartFade());
            return;
        }

        for (int i = 0, n = Input.touchCount; i < n; ++i)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                StartCoroutine(StartFade());
                break;
            }
        }
	}

    IEnumerator StartFade()
    {
        levelIsChanging = true;
        yield return null;
        SaveGame_Helper.ResetLevelState();
        SaveGame_Helper.SavePlayerState();
        PlayerManager.Instance.ClearLists();

        StartCoroutine(FadeCutscene());
        // Loading starts once alpha reaches 0.95, before FadeCutscene reaches 1 and hides the
        // plane again.
        while (FadePlane.renderer.material.color.a < 0.95f)
        {
            yield return null;
        }
        ChangeLevel();
    }

    void ChangeLevel()
    {
        Application.LoadLevel(LevelToLoad);
    }

    IEnumerator FadeCutscene()
    {
        FadePlane.renderer.enabled = true;
        // Subtracting full alpha starts the fade from transparent. Each frame then adds 0.05,
        // which takes about 20 frames to reach opaque.
        FadePlane.renderer.material.color -= new Color(0, 0, 0, 1);
        LevelStats.Instance.HideStats();
        while (FadePlane.renderer.material.color.a < 1)
        {
            FadePlane.renderer.material.color += new Color(0, 0, 0, 0.05f);
            yield return new WaitForEndOfFrame();
        }
        FadePlane.renderer.enabled = false;
    }
    
}
