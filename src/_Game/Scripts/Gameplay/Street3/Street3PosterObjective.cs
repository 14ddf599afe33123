/*
 * Runs one poster in the Street3 poster objective. The poster is a trigger zone the player must
 * stay in while the burn runs, and the object also holds two burn sequences and a saved per-poster
 * flag. Entering the zone while PosterObjective is active hands this poster to
 * Street3PosterController and starts the start-burn particles. Leaving before completion resets
 * the controller and plays the fail audio. Save and ClearSave use a PlayerPrefs key built from
 * this poster's index in the controller's PosterObjectives list.
 */
using UnityEngine;
using System.Collections;

public class Street3PosterObjective : MonoBehaviour
{
    public Camera CutsceneCamera;
    public Transform FadeEffectPlane;
    public Transform MeshTransform;
    public Objective PosterObjective;
    public GameObject Ring;
    public ParticleSystem[] StartBurnParticles;
    public GameObject BurnParticleParent;
    public ParticleSystem[] BurnParticles;
    public GameObject[] PosterMesh;

    /// <summary>
    /// Set true in Start when the save marks the poster burned, and settable from outside. Both
    /// trigger handlers ignore the player once it is true, and Save writes its key only while it is
    /// true.
    /// </summary>
    public bool IsCompleted { get; set;}
	
    void Start()
    {
		// Cameras, the fade plane and every particle emitter start off, so nothing shows until
		// Activate or a burn sequence turns it on.
		IsCompleted = false;
        CutsceneCamera.enabled = false;
        FadeEffectPlane.renderer.enabled = false;
        foreach (ParticleSystem p in StartBurnParticles)
        {
            p.enableEmission = false;
        }
        foreach (ParticleSystem p in BurnParticles)
        {
            p.enableEmission = false;
        }

        // A checkpoint ID of -1 drops this poster's saved state, so the check below finds no key
        // and the poster starts unburned.
        if (PlayerManager.Instance.activeCheckpointID == -1)
        {
            ClearSave();
        }
        // The key is "Street3Poster" plus the list index, so the third poster reads
        // "Street3Poster2". A stored 1 hides the meshes and ring and adds one to the controller's
        // CompletedCount.
        if (PlayerPrefs.HasKey("Street3Poster" + Street3PosterController.Instance.PosterObjectives.IndexOf(this))) 
        {
            if (PlayerPrefs.GetInt("Street3Poster" + Street3PosterController.Instance.PosterObjectives.IndexOf(this)) == 1)
            {
                IsCompleted = true;
                foreach (GameObject g in PosterMesh)
                {
                    g.SetActive(false);
                }
                Ring.SetActive(false);
                Street3PosterController.Instance.CompletedCount++;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
		if (IsCompleted) return;
		if (Street3PosterController.Instance.CompletedCount > Street3PosterController.Instance.PosterObjectives.Count) return;
        if (PlayerManager.Instance.activeObjective != PosterObjective) return;

        if (other == TP_Controller.Instance.collider)
        {
            Activate();
        }
    }

    void OnTriggerExit(Collider other)
    {
		// Leaving counts as a failure only while the poster is unfinished and its objective is
		// still the active one.
		if (IsCompleted) return;
		if (Street3PosterController.Instance.CompletedCount >= Street3PosterController.Instance.PosterObjectives.Count) return;
        if (PlayerManager.Instance.activeObjective != PosterObjective) return;

        if (other == TP_Controller.Instance.collider)
        {
            Reset();
            PlayerManager.Instance.activeObjective.PlayFailAudio();
        }
    }

    void Activate()
    {
        Street3PosterController.Instance.ActiveObjective = this;
        Street3PosterController.Instance.Activate();
        Ring.SetActive(true);
        foreach (ParticleSystem p in StartBurnParticles)
        {
            p.enableEmission = true;
        }
    }

    void Reset()
    {
        Street3PosterController.Instance.ActiveObjective = null;
        Street3PosterController.Instance.Reset();
        foreach (ParticleSystem p in StartBurnParticles)
        {
            p.enableEmission = false;
        }
    }

    /// <summary>
    /// Writes 1 only when completed, but hides the ring either way.
    /// </summary>
    public void Save()
    {
        if (IsCompleted)
        {
            PlayerPrefs.SetInt("Street3Poster" + Street3PosterController.Instance.PosterObjectives.IndexOf(this), 1);
            PlayerPrefs.Save();
        }
        Ring.SetActive(false);
    }
    public void ClearSave()
    {
        PlayerPrefs.SetInt("Street3Poster" + Street3PosterController.Instance.PosterObjectives.IndexOf(this), 0);
        PlayerPrefs.DeleteKey("Street3Poster" + Street3PosterController.Instance.PosterObjectives.IndexOf(this));
        PlayerPrefs.Save();
    }

    public void StartCutscene()
    {
        StartCoroutine(Cutscene());
    }

    public void StartBurnPoster()
    {
        StartCoroutine(BurnPoster());
    }

    /// <summary>
    /// Advances the objective, waits a frame, then freezes the player, hides the HUD and swaps to
    /// CutsceneCamera. After 0.5 s the burn particles replace the start-burn ones and the "move"
    /// and "scale" iTween events play. The fade starts 5 s later.
    /// </summary>
    IEnumerator Cutscene()
    {
        LevelManager.Instance.SetNextObjective();
        
        yield return null;

        PlayerManager.state = PlayerManager.PlayerState.Cutscene;
        AmmoDisplay.Instance.DisableDisplay();
        GUI_Ingame.Instance.HideGUI();
        Ring.SetActive(false);
        TP_Motor.Instance.MoveVector = Vector3.zero;
        TP_Animator.Instance.State = TP_Animator.AnimationState.Idle;
        TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
        CutsceneCamera.enabled = true;
        TP_Camera.Instance.camera.enabled = false;
        yield return new WaitForSeconds(0.5f);

        foreach (ParticleSystem p in StartBurnParticles)
        {
            p.enableEmission = false;
        }
        foreach (ParticleSystem p in BurnParticles)
        {
            p.enableEmission = true; 
        }
        iTweenEvent.GetEvent(BurnParticleParent, "move").Play();

        foreach (GameObject g in PosterMesh)
        {
            iTweenEvent.GetEvent(g, "scale").Play();
        }
        
        yield return new WaitForSeconds(5.0f);

        StartCoroutine(FadeCutscene());

        // Waits for near-opaque alpha 0.95 (about 32 frames at 0.03 per frame from 0), so the swap
        // back to TP_Camera happens behind the fade.
        while (FadeEffectPlane.renderer.material.color.a < 0.95f)
        {
            yield return null;
        }

        foreach (ParticleSystem p in BurnParticles)
        {
            p.enableEmission = false;
        }
        TP_Camera.Instance.camera.enabled = true;
        CutsceneCamera.enabled = false;
		
		// The notification shows the objective active after SetNextObjective ran at the start.
		InfoText.Instance.ShowNotification(PlayerManager.Instance.activeObjective.ObjectiveText);
		PlayerManager.state = PlayerManager.PlayerState.Play;
		GUI_Ingame.Instance.ShowGUI();
		AmmoDisplay.Instance.EnableDisplay();

    }

    /// <summary>
    /// Drops alpha by 1, then adds 0.03 per frame until it reaches 1. From alpha 1 it restarts at 0
    /// and takes about 34 frames before the plane is hidden.
    /// </summary>
    IEnumerator FadeCutscene()
    {
        FadeEffectPlane.renderer.material.color -= new Color(0.0f, 0.0f, 0.0f, 1.0f);
        FadeEffectPlane.renderer.enabled = true;
        while (FadeEffectPlane.renderer.material.color.a < 1.0f)
        {
            yield return null;
            FadeEffectPlane.renderer.material.color += new Color(0.0f, 0.0f, 0.0f, 3.0f / 100.0f);
        }
        FadeEffectPlane.renderer.enabled = false;
    }

    /// <summary>
    /// Runs the same burn without the camera, state or HUD changes, and stops the burn particles
    /// after 6 s.
    /// </summary>
    IEnumerator BurnPoster()
    {
        LevelManager.Instance.SetNextObjective();

        foreach (ParticleSystem p in StartBurnParticles)
        {
            p.enableEmission = false;
        }
        foreach (ParticleSystem p in BurnParticles)
        {
            p.enableEmission = true;
        }
        iTweenEvent.GetEvent(BurnParticleParent, "move").Play();

        foreach (GameObject g in PosterMesh)
        {
            iTweenEvent.GetEvent(g, "scale").Play();
        }

        yield return new WaitForSeconds(6.0f);
        foreach (ParticleSystem p in BurnParticles)
        {
            p.enableEmission = false;
        }
    }
}
