/*
 * Plays the bank destruction sequence as a singleton. StartCutscene, run as a coroutine by
 * Bank2Final, freezes play, removes active enemies and swaps the game camera for Cam1 and then
 * Cam2, fading through each camera's plane. It then sets off explosions and falling blocks,
 * returns to the game camera and starts Bank2ExplosionController's timed explosions. EnableSectors
 * is what Bank2Final calls to turn the sectors back on when the player dies after the explosions
 * have started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bank2DestructionCutscene : MonoBehaviour
{
	public static Bank2DestructionCutscene Instance;
	public Camera Cam1;
	public Camera Cam2;
	public Transform Cam1FadePlane;
	public Transform Cam2FadePlane;
	public GameObject[] DoorsToDisable;
	public Transform ComputerScreen;
	public Transform StartDestructionScreen;
	public Transform RunningDestructionScreen;
	public SectorController[] SectorsToDisable;
	public GameObject[] FallingBlocks;
    public Transform[] ExplosionPoints;
    public GameObject ExplosionPrefab;
	
	private void Awake()
	{
		Instance = this;
	}
	
	private void Start()
	{
		foreach(GameObject go in FallingBlocks)
			go.SetActive(false);
		Cam1.enabled = false;
		Cam1FadePlane.renderer.enabled = false;
		Cam2.enabled = false;
		Cam2FadePlane.renderer.enabled = false;
	}
	
	public IEnumerator StartCutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		// disable ammoCounter
		AmmoDisplay.Instance.DisableDisplay();
		// hide gui
		GUI_Ingame.Instance.HideGUI();
		// fade out enemies and dummy enemies
		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		// Waits until the player's spawn-plane fade has finished before any enemy is removed.
		while(PlayerHealth.Instance.SpawnPlaneRunning)
		{
			yield return null;
		}
		// remove enemy target
		Targeting.Instance.TargetEnemy = null;
		// remove active enemies
		var enemiesToRemove = new Queue<AI_Controller>();
		foreach(AI_Controller enemy in LevelManager.Instance.actualActiveEnemies)
		{
			enemy.CancelRespawnAfterDelay();
			enemiesToRemove.Enqueue(enemy);
		}
		while(enemiesToRemove.Count > 0)
			enemiesToRemove.Dequeue().SetDead();
		
		// enable camera
		Cam1.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		
		// change screens
		ComputerScreen.renderer.enabled = false;
		StartDestructionScreen.renderer.enabled = true;
		
		// fade into cutscene
		StartCoroutine(FadeInCutscene());
		// FadeInCutscene adds 0.03 alpha per frame, so starting from alpha 0 this waits about 34
		// frames (0.03 × 34 = 1.02) before sectors and doors are switched off behind the full
		// fade.
		while(Cam1FadePlane.renderer.material.color.a < 1f)
		{
			yield return null;
		}
		
		// disable Sectors
		DisableSectors();
		// start animation(destroy sectors, etc.)
		DisableDoors();
		yield return new WaitForSeconds(1);
		
		StartDestructionScreen.renderer.enabled = false;
		RunningDestructionScreen.renderer.enabled = true;

		yield return new WaitForSeconds(1);
		
		Cam2.enabled = true;
		Cam1.enabled = false;
		yield return new WaitForSeconds(0.5f);
		// blow up huge wall
		foreach(Transform pos in ExplosionPoints)
        {
            Instantiate(ExplosionPrefab, pos.position, pos.rotation);
            yield return new WaitForSeconds(0.2f);
        }
		// enable falling blocks
		foreach(GameObject o in FallingBlocks)
		{
			o.SetActive(true);
			yield return new WaitForSeconds(0.2f);
		}
		yield return new WaitForSeconds(2);
		StartCoroutine(FadeOutCutscene());
		while(Cam2FadePlane.renderer.material.color.a < 1f)
		{
			yield return null;
		}
		// The falling blocks are hidden only after the second fade covers the view.
		TP_Camera.Instance.camera.enabled = true;
		Cam2.enabled = false;
		DeactivateFallingBlocks();
		Bank2ExplosionController.Instance.StartCoroutine(Bank2ExplosionController.Instance.StartExplosions());
		// enable GUI
		PlayerManager.state = PlayerManager.PlayerState.Play;
		GUI_Ingame.Instance.ShowGUI();
		// enable ammocounter
		AmmoDisplay.Instance.EnableDisplay();
	}
	
	/// <summary>
	/// Adds 0.03 alpha each frame until the plane is opaque, then hides it; the material keeps its
	/// alpha, and StartCutscene's waiting loop reads that same value.
	/// </summary>
	private IEnumerator FadeInCutscene()
	{
		Cam1FadePlane.renderer.enabled = true;
		while(Cam1FadePlane.renderer.material.color.a < 1f)
		{
			Cam1FadePlane.renderer.material.color += new Color(0,0,0,0.03f);
			yield return new WaitForEndOfFrame();
		}
		Cam1FadePlane.renderer.enabled = false;
	}
	
	private IEnumerator FadeOutCutscene()
	{
		Cam2FadePlane.renderer.enabled = true;
		while(Cam2FadePlane.renderer.material.color.a < 1f)
		{
			Cam2FadePlane.renderer.material.color += new Color(0,0,0,0.03f);
			yield return new WaitForEndOfFrame();
		}
		Cam2FadePlane.renderer.enabled = false;
	}
	
	public void DeactivateFallingBlocks()
	{
		foreach(GameObject o in FallingBlocks)
		{
			o.SetActive(false);
		}
	}
	
	public void DisableDoors()
	{
		foreach(GameObject o in DoorsToDisable)
		{
			o.SetActive(false);
		}
	}
	
	/// <summary>
	/// Re-enables each sector's collider and calls LevelManager.ActivateEnemies once per sector.
	/// </summary>
	public void EnableSectors()
	{
		foreach(SectorController s in SectorsToDisable)
		{
			s.collider.enabled = true;
			LevelManager.Instance.ActivateEnemies();
		}
	}
	
	public void DisableSectors()
	{
		foreach(SectorController s in SectorsToDisable)
		{
			s.collider.enabled = false;
		}
	}
}
