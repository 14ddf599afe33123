/*
 * Runs a timed puzzle in which the player must pull every generator lever before a shared
 * countdown runs out, which opens a set of gates. Entering the trigger plays an intro cutscene
 * that opens the generators' fences and enables them. Each pull then reaches StartOpenTimer, which
 * counts pulls and starts the countdown. Update drains the timer and calls StopOpenTimer on
 * timeout or player death, which resets every generator. Progress is kept in two PlayerPrefs keys,
 * so Start can restore the intro and the open gates after a checkpoint reload.
 */
using UnityEngine;
using System.Collections;

public class Street2WarehouseGate : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake so generators can reach the gate through Street2WarehouseGate.Instance; the
	/// last instance to wake replaces any earlier one.
	/// </summary>
	public static Street2WarehouseGate Instance;

	public Street2WarehouseGateGenerator[] Generators;
	public GameObject[] Gates;

	private int generatorsActivated;
	/// <summary>
	/// triggered means a countdown is running; activated means the gates have opened, after which
	/// StopOpenTimer no longer resets anything.
	/// </summary>
	private bool triggered, activated;

	public int GeneratorsActivated { get { return generatorsActivated; } set { generatorsActivated = value; } }

	public float GeneratorActivationTime = 30f;
	public string fonsText;

	private float timer;
	public float Timer { get { return timer; } }

	public Camera StartCutsceneCamera;
	public Transform StartFadePlane;

	public Camera OpenCutsceneCamera;
	public Transform OpenFadePlane;

	private bool cutsceneTriggered;
	
	// Use this for initialization
	void Awake () 
	{
		Instance = this;
	}

	void Start () 
	{
		// No pull has happened yet, so triggered is false and no fail audio plays; the call only
		// fills the timer, zeroes the count, resets every generator handle and hides the progress
		// bar.
		StopOpenTimer();

		StartCutsceneCamera.enabled = false;
		StartFadePlane.renderer.enabled = false;

		OpenCutsceneCamera.enabled = false;
		OpenFadePlane.renderer.enabled = false;

		foreach(Street2WarehouseGateGenerator g in Generators)
		{
			g.enabled = false;
		}

		// A checkpoint ID of -1 discards both saved keys, so the restore checks below find nothing
		// on a fresh run.
		if(PlayerManager.Instance.activeCheckpointID == -1)
		{
			PlayerPrefs.DeleteKey("Street2Gate activated");
			PlayerPrefs.DeleteKey("Street2Gate triggered");
		}

		if(PlayerPrefs.HasKey("Street2Gate triggered"))
		{
			cutsceneTriggered = true;
			triggered = true;

			foreach(Street2WarehouseGateGenerator g in Generators)
			{
				g.enabled = true;
				iTweenEvent.GetEvent(g.ElectroFence, "open").Play();
			}
		}

		if(PlayerPrefs.HasKey("Street2Gate activated"))
		{
			// Gate opened at checkpoint
			activated = true;

			foreach(GameObject gate in Gates)
			{
				iTweenEvent.GetEvent(gate, "open").Play();
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if(triggered && !activated)
		{
			if(PlayerHealth.Instance.curHealth <= 0)
			{
				StopOpenTimer();
			}

			// The health check sits before this return, so death resets the puzzle even outside
			// Play state, while the countdown itself pauses in any other state.
			if(PlayerManager.state != PlayerManager.PlayerState.Play)
				return;
			
			// The slider shows the remaining time as a fraction: with GeneratorActivationTime 30,
			// after 15 seconds timer is 15 and the bar reads 0.5.
			GUI_ProgresBar.Instance.progress.sliderValue = timer / GeneratorActivationTime;
	
			if(timer <= 0)
			{
				StopOpenTimer();
			}

			// Only StopOpenTimer refills the timer, so the countdown runs from the first pull and
			// every generator must be pulled within one GeneratorActivationTime.
			timer -= Time.deltaTime;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Fires once per run, because cutsceneTriggered is also set by a generator pull or a
		// restored save.
		if(other == TP_Controller.Instance.collider && !cutsceneTriggered)
		{
			cutsceneTriggered = true;
			PlayerPrefs.SetInt("Street2Gate triggered", 1);

			StartCoroutine(StartCutscene());
		}
	}

	public void StartOpenTimer()
	{
		if(!activated)
		{
			triggered = true;

			GUI_ProgresBar.Instance.ShowGUI(fonsText);

			// For those doing generator first
			if(!cutsceneTriggered)
			{
				cutsceneTriggered = true;
			}
	
			// With two generators, the first pull sets the count to 1 and the second to 2, which
			// meets Generators.Length and opens the gates.
			generatorsActivated++;

			if(generatorsActivated >= Generators.Length)
			{
				activated = true;

				GUI_ProgresBar.Instance.HideGUI();

				PlayerPrefs.SetInt("Street2Gate activated", 1);

				StartCoroutine(OpenCutscene());
			}
		}
	}


	public void StopOpenTimer()
	{
		if(!activated)
		{
			// Fail audio plays only when a countdown was running, so repeated calls stay silent.
			if(triggered)
			{
				triggered = false;
				PlayerManager.Instance.activeObjective.PlayFailAudio();
			}

			timer = GeneratorActivationTime;
			generatorsActivated = 0;

			foreach(Street2WarehouseGateGenerator g in Generators)
			{
				g.OnStopTimer();
			}
		}

		GUI_ProgresBar.Instance.HideGUI();
	}


	public void OpenGate()
	{
		foreach(GameObject gate in Gates)
		{
			iTweenEvent.GetEvent(gate, "open").Play();
		}

		if(audio)
		{
			audio.Play();
		}
	}


	/// <summary>
	/// Freezes the player, waits for the spawn plane fade, then moves a separate camera while the
	/// fences of Generators[0] and Generators[1] open, so at least two generators are needed; the
	/// generators are enabled only near the end.
	/// </summary>
	IEnumerator StartCutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;

		TP_Motor.Instance.MoveVector = Vector3.zero;

		TP_Animator.Instance.State = TP_Animator.AnimationState.Idle;
		TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");

		AmmoDisplay.Instance.DisableDisplay();
		GUI_Ingame.Instance.HideGUI();

		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());

		while(PlayerHealth.Instance.SpawnPlaneRunning)
		{
			yield return null;
		}

		StartCutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;

		yield return new WaitForSeconds(1f);

		// Camera 1
		iTweenEvent.GetEvent(StartCutsceneCamera.gameObject, "move1").Play();
		iTweenEvent.GetEvent(StartCutsceneCamera.gameObject, "rotate1").Play();

		yield return new WaitForSeconds(3f);

		// Camera 2
		iTweenEvent.GetEvent(Generators[0].ElectroFence, "open").Play();

		yield return new WaitForSeconds(2f);

		iTweenEvent.GetEvent(StartCutsceneCamera.gameObject, "move2").Play();
		iTweenEvent.GetEvent(StartCutsceneCamera.gameObject, "rotate2").Play();
		
		yield return new WaitForSeconds(4f);
		
		// Camera 3
		iTweenEvent.GetEvent(Generators[1].ElectroFence, "open").Play();
		
		yield return new WaitForSeconds(2f);

		foreach(Street2WarehouseGateGenerator g in Generators)
		{
			g.enabled = true;
		}

		StartCoroutine(FadeStartCutscene());
		
		// FadeStartCutscene raises alpha by 0.03 per frame, so a plane starting at alpha 0 is
		// opaque after 34 frames; control returns to the player camera only then.
		while(StartFadePlane.renderer.material.color.a < 1f)
		{
			yield return null;
		}

		LevelManager.Instance.SetNextObjective();

		TP_Camera.Instance.camera.enabled = true;
		StartCutsceneCamera.enabled = false;

		PlayerManager.state = PlayerManager.PlayerState.Play;

		GUI_Ingame.Instance.ShowGUI();
		AmmoDisplay.Instance.EnableDisplay();
	}

	/// <summary>
	/// Runs once, when the last generator is pulled: a second camera shows the gates opening, then
	/// control goes back to the player.
	/// </summary>
	IEnumerator OpenCutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;

		AmmoDisplay.Instance.DisableDisplay();

		TP_Motor.Instance.MoveVector = Vector3.zero;

		TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");

		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		
		while(PlayerHealth.Instance.SpawnPlaneRunning)
		{
			yield return null;
		}
	
		GUI_Ingame.Instance.HideGUI();

		OpenCutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;

		yield return new WaitForSeconds(1f);

		OpenGate();

		yield return new WaitForSeconds(2f);

		StartCoroutine(FadeOpenCutscene());
		
		while(OpenFadePlane.renderer.material.color.a < 1f)
		{
			yield return null;
		}

		TP_Camera.Instance.camera.enabled = true;
		OpenCutsceneCamera.enabled = false;

		LevelManager.Instance.SetNextObjective();

		PlayerManager.state = PlayerManager.PlayerState.Play;

		AmmoDisplay.Instance.EnableDisplay();

		GUI_Ingame.Instance.ShowGUI();
		GUI_ProgresBar.Instance.HideGUI();
	}

	IEnumerator FadeStartCutscene()
	{
		StartFadePlane.renderer.enabled = true;

		while(StartFadePlane.renderer.material.color.a < 1f)
		{
			StartFadePlane.renderer.material.color += new Color(0f, 0f, 0f, 0.03f);

			yield return new WaitForEndOfFrame();
		}

		StartFadePlane.renderer.enabled = false;
	}

	IEnumerator FadeOpenCutscene()
	{
		OpenFadePlane.renderer.enabled = true;
		
		while(OpenFadePlane.renderer.material.color.a < 1f)
		{
			OpenFadePlane.renderer.material.color += new Color(0f, 0f, 0f, 0.03f);
			
			yield return new WaitForEndOfFrame();
		}
		
		OpenFadePlane.renderer.enabled = false;
	}
}
