/*
 * Runs the elevator objective: the first press of the elevator button starts a generator task, and
 * once every generator is done the elevator can be ridden. OnTriggerEnter and OnTriggerStay arm
 * the action button while the player stands in the zone and looks at the button. OnActionButton
 * then either starts the generator task or, once activated, runs the ride cutscene. Update watches
 * enabledCount, which nothing in this class lowers, and when it reaches zero after triggering it
 * plays the activation cutscene. Progress is kept in PlayerPrefs so Start can rebuild the
 * triggered or activated state after a checkpoint reload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ElevatorTrigger : MonoBehaviour {
	public List<ElevatorGeneratorTrigger> Generators;
	public Transform ElevatorButtonTransform;
	public GameObject ElevatorPlatform;
	public Transform ElevatorTarget;
	public Camera CutsceneCamera;
	public Material LampMaterial;
	public Color LampOnColor;
	public Color LampOffColor;
	public AudioClip ElevatorSound;
	public Camera ActivatedCutsceneCamera;
	public Transform ActivatedFadePlane;
	public Transform CutsceneFadePlane;
	public string ActivateGeneratorsText = "Activated generators";
	public string ActivateGeneratorsDescription;
	/// <summary>
	/// Generators still to be activated. It starts at Generators.Count and is saved when the task
	/// starts, so a reload resumes from the same number; ShowText reports Count minus this value.
	/// </summary>
	public int enabledCount;
	public ParticleEmitter[] Particles;
	public AudioSource SparkAudio;
	/// <summary>
	/// activated means all generators are done and the elevator can ride; triggered means the
	/// generator task is running. Update clears triggered once activated is set, so after that
	/// frame the two are not both true.
	/// </summary>
	private bool activated;
	private bool triggered;
	/// <summary>
	/// Copied from the active objective in OnActionButton before the prison cutscene advances it,
	/// and written back by Update when the task ends.
	/// </summary>
	private string elevatorObjectiveText;
	private string elevatorObjectiveDescription;
	private Transform player;
	
	private void Start () {
		// All cutscene cameras and fade planes start hidden; the coroutines switch them on as
		// needed.
		CutsceneCamera.enabled = false;
		CutsceneFadePlane.renderer.enabled = false;
		ActivatedCutsceneCamera.enabled = false;
		ActivatedFadePlane.renderer.enabled = false;
		player = GameObject.FindWithTag("Player").transform;
		triggered = false;
		enabledCount = Generators.Count;
	
		foreach (ElevatorGeneratorTrigger trigger in this.Generators) {
			trigger.GeneratorTransform.renderer.material = trigger.OriginalMaterial;
			trigger.ObjectiveRing.enabled = false;
		}
		foreach (ParticleEmitter particle in Particles) {
			if (particle.emit) {
				particle.emit = false;
			}
			SparkAudio.enabled = false;
		}
		this.LampMaterial.color = this.LampOnColor;
		// A checkpoint ID of -1 is treated as a fresh level start, so saved elevator progress is
		// erased before the checks below can read it.
		if (PlayerManager.Instance.activeCheckpointID == -1) {
			PlayerPrefs.DeleteKey("Elevator triggered");
			PlayerPrefs.DeleteKey("Elevator activated");
			PlayerPrefs.DeleteKey("Enabled generator count");
			foreach (ElevatorGeneratorTrigger trigger in this.Generators) {
				// Per-generator keys are named by list index, for example "Generator0" and
				// "Generator1"; their presence marks a finished generator.
				PlayerPrefs.DeleteKey("Generator" + this.Generators.IndexOf(trigger));
			}
			PlayerPrefs.Save();
		}
		// Resuming mid-task: generators without a saved key get the objective look again, the lamp
		// shows the off color, the doors are opened, and the progress text is shown.
		if (PlayerPrefs.HasKey("Elevator triggered")) {
			this.triggered = true;
			this.enabledCount = PlayerPrefs.GetInt("Enabled generator count");
			foreach (ElevatorGeneratorTrigger trigger in this.Generators) {
				if (!PlayerPrefs.HasKey("Generator" + this.Generators.IndexOf(trigger))) {
					trigger.GeneratorTransform.renderer.material = trigger.ObjectiveMaterial;
					trigger.ObjectiveRing.enabled = true;
				}
			}
			foreach (ParticleEmitter particle in Particles) {
				if (particle.emit) {
					particle.emit = true;
				}
				SparkAudio.enabled = true;
			}
			this.LampMaterial.color = this.LampOffColor;
			foreach (GameObject door in Prison3ElevatorCutscene.Instance.Doors) {
				iTweenEvent.GetEvent(door, "openRestes").Play();
			}
			ShowText();
		}
		// Resuming after activation: the doors are reopened and activated is set, so the next
		// button press runs the ride cutscene.
		if (PlayerPrefs.HasKey("Elevator activated")) {
			this.triggered = true;
			this.enabledCount = PlayerPrefs.GetInt("Enabled generator count");
			this.activated = true;
			foreach (GameObject door in Prison3ElevatorCutscene.Instance.Doors) {
				iTweenEvent.GetEvent(door, "openRestes").Play();
			}
		}
	}
	
	private void Update() {
		// Reaching zero while triggered ends the task once. Clearing triggered stops this block
		// from repeating on later frames, and the saved key is swapped from triggered to
		// activated.
		if (this.triggered && this.enabledCount <= 0) {
			if (!this.activated) {
				StartCoroutine(ElevatorActivatedCutscene());
			}
			this.activated = true;
			this.triggered = false;
			PlayerPrefs.SetInt("Elevator activated", 1);
			PlayerPrefs.DeleteKey("Elevator triggered");
			PlayerPrefs.Save();
			if (this.elevatorObjectiveText != null) {	// kept only when the generators were asked for in this session
				PlayerManager.Instance.activeObjective.ObjectiveText = this.elevatorObjectiveText;
				PlayerManager.Instance.activeObjective.ObjectiveDescriptionText = this.elevatorObjectiveDescription;
			}
		}
		// Sparks and their audio follow triggered every frame, so they run for the whole generator
		// task and stop once it ends.
		if (this.triggered) {
			foreach (ParticleEmitter particle in Particles) {
				if (!particle.emit) {
					particle.emit = true;
				}
			}
			SparkAudio.enabled = true;
		} else {
			foreach (ParticleEmitter particle in Particles) {
				if (particle.emit) {
					particle.emit = false;
				}
			}
			if (SparkAudio.isPlaying) {
				SparkAudio.Stop();
			}
			SparkAudio.enabled = false;
		}
	}
	
	private void OnTriggerEnter(Collider other) {
		// The handler is only subscribed while the task has not started; OnActionButton
		// unsubscribes itself when it starts the task.
		if (other == this.player.collider && !this.triggered) {
			EventManager.onActionButton += new EventManager.EventHandler(OnActionButton);
		}
	}
	
	void OnTriggerStay(Collider other) {
		if (PlayerManager.state != PlayerManager.PlayerState.Play) {
			return;
		}
		if (other == this.player.collider) {
			RaycastHit hit;
			// The prompt shows only while the main camera's forward ray hits the button collider
			// first; if the ray hits nothing, the prompt keeps its previous state.
			if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit)) {
				if (hit.collider == this.ElevatorButtonTransform.collider && !this.triggered) {
					ActionButton.Instance.EnableButton();
				} else {
					ActionButton.Instance.DisableButton();
				}
			}
		}
	}
	
	private void OnTriggerExit(Collider other) {
		if (other == this.player.collider) {
			// When triggered, OnActionButton has already removed the handler, so it is only
			// removed here in the untriggered case.
			if (!this.triggered) {
				EventManager.onActionButton -= new EventManager.EventHandler(OnActionButton);
			}
			ActionButton.Instance.DisableButton();
		}
	}
	
	private void OnActionButton() {
		if (!this.triggered) {
			if (this.activated) {
				StartCoroutine(Cutscene());
			} else {
				// First press: the task starts with the current enabledCount saved, the generators
				// highlighted and the prison cutscene played; the progress text follows after 8
				// seconds.
				triggered = true;
				PlayerPrefs.SetInt("Elevator triggered", 1);
				PlayerPrefs.SetInt("Enabled generator count", this.enabledCount);
				PlayerPrefs.Save();
				foreach (ElevatorGeneratorTrigger trigger in this.Generators) {
					trigger.GeneratorTransform.renderer.material = trigger.ObjectiveMaterial;
					trigger.ObjectiveRing.enabled = true;
				}
				this.LampMaterial.color = this.LampOffColor;
				this.elevatorObjectiveText = PlayerManager.Instance.activeObjective.ObjectiveText;
				this.elevatorObjectiveDescription = PlayerManager.Instance.activeObjective.ObjectiveDescriptionText;
				Prison3ElevatorCutscene.Instance.StartCoroutine(Prison3ElevatorCutscene.Instance.PlayCutscene());
				Invoke("ShowText", 8.0f);
				EventManager.onActionButton -= new EventManager.EventHandler(OnActionButton);
				ActionButton.Instance.DisableButton();
			}
		}
	}
	
	/// <summary>
	/// Ride cutscene: advances the objective, freezes the player, parks every active enemy at the
	/// object pool and deactivates it, and waits for the spawn plane fade before switching cameras.
	/// </summary>
	private IEnumerator Cutscene() {
		LevelManager.Instance.SetNextObjective();
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		GUI_Ingame.Instance.HideGUI();
		TP_Motor.Instance.MoveVector = Vector3.zero;
		TP_Animator.Instance.State = TP_Animator.AnimationState.Idle;
		TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
		Targeting.Instance.TargetEnemy = null;
		foreach (AI_Controller enemy in LevelManager.Instance.ActiveEnemyList) {
			enemy.transform.position = PlayerHealth.Instance.objectPool.position;
			enemy.gameObject.SetActive(false);
		}
		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		while (PlayerHealth.Instance.SpawnPlaneRunning) {
			yield return null;
		}
		this.CutsceneFadePlane.renderer.enabled = false;
		this.CutsceneFadePlane.renderer.material.color -= new Color(0,0,0,1.0f);
		this.CutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		yield return new WaitForSeconds(1.0f);
		// Platform and player both move over an iTween time of 20 to the target height. The player
		// keeps its own x and z, so it rides up with the platform instead of snapping to its
		// centre.
		iTween.MoveTo(ElevatorPlatform, ElevatorTarget.position, 20);
		iTween.MoveTo(this.player.gameObject, new Vector3(player.position.x, ElevatorTarget.position.y, player.position.z), 20);
		if (this.audio) {
			this.audio.clip = ElevatorSound;
			this.audio.Play();
		}
		yield return new WaitForSeconds(0.3f);
		StartCoroutine(FadeCutscene());
		// Stats are shown once the fade plane is nearly opaque, at alpha 0.9 or more.
		while (this.CutsceneFadePlane.renderer.material.color.a < 0.9f) {
			yield return null;
		}
		LevelStats.Instance.ShowStats();
		this.CutsceneCamera.enabled = false;
	}
	
	/// <summary>
	/// Played once from Update when the last generator is done. After 2 seconds the sparks stop and
	/// the lamp returns to its on color; after 2 more seconds the view fades and control and GUI
	/// are handed back.
	/// </summary>
	private IEnumerator ElevatorActivatedCutscene() {
		LevelManager.Instance.SetNextObjective();
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		AmmoDisplay.Instance.DisableDisplay();
		GUI_Ingame.Instance.HideGUI();
		TP_Motor.Instance.MoveVector = Vector3.zero;
		TP_Animator.Instance.State = TP_Animator.AnimationState.Idle;
		TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		while (PlayerHealth.Instance.SpawnPlaneRunning) {
			yield return null;
		}
		this.ActivatedCutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		yield return new WaitForSeconds(2.0f);
		foreach (ParticleEmitter particle in Particles) {
			particle.emit = false;
		}
		this.LampMaterial.color = this.LampOnColor;
		yield return new WaitForSeconds(2.0f);
		StartCoroutine(FadeActivatedCutscene());
		yield return null;
		while (this.ActivatedFadePlane.renderer.material.color.a < 1f) {
			yield return null;
		}
		TP_Camera.Instance.camera.enabled = true;
		this.ActivatedCutsceneCamera.enabled = false;
		PlayerManager.state = PlayerManager.PlayerState.Play;
		GUI_Ingame.Instance.ShowGUI();
		AmmoDisplay.Instance.EnableDisplay();
	}
	
	/// <summary>
	/// Drops alpha by 1, then adds 0.05 each frame; starting from zero it needs about 20 frames to
	/// reach 1, after which alpha is lowered by 1 again.
	/// </summary>
	private IEnumerator FadeCutscene() {
		this.CutsceneFadePlane.renderer.enabled = true;
		this.CutsceneFadePlane.renderer.material.color -= new Color(0, 0, 0, 1.0f);
		while (this.CutsceneFadePlane.renderer.material.color.a < 1.0f) {
			this.CutsceneFadePlane.renderer.material.color += new Color(0, 0, 0, 0.05f);
			yield return new WaitForEndOfFrame();
		}
		this.CutsceneFadePlane.renderer.material.color -= new Color(0, 0, 0, 1.0f);
	}
	
	/// <summary>
	/// Same ramp as FadeCutscene, but the plane's renderer is also switched off at the end.
	/// </summary>
	private IEnumerator FadeActivatedCutscene() {
		this.ActivatedFadePlane.renderer.enabled = true;
		this.ActivatedFadePlane.renderer.material.color -= new Color(0, 0, 0, 1.0f);
		while (this.ActivatedFadePlane.renderer.material.color.a < 1.0f) {
			this.ActivatedFadePlane.renderer.material.color += new Color(0, 0, 0, 0.05f);
			yield return new WaitForEndOfFrame();
		}
		this.ActivatedFadePlane.renderer.enabled = false;
		this.ActivatedFadePlane.renderer.material.color -= new Color(0, 0, 0, 1.0f);
	}
	
	/// <summary>
	/// Example: with 3 generators and enabledCount 1 the objective reads "Activated generators
	/// 2/3"; the description puts the same counter after ActivateGeneratorsDescription.
	/// </summary>
	public void ShowText() {
		PlayerManager.Instance.activeObjective.ObjectiveText = this.ActivateGeneratorsText + " " + (Generators.Count - enabledCount).ToString() +
			"/" + Generators.Count.ToString();
		PlayerManager.Instance.activeObjective.ObjectiveDescriptionText = this.ActivateGeneratorsDescription + " " + (Generators.Count - enabledCount).ToString() +
			"/" + Generators.Count.ToString();
		InfoText.Instance.ShowNotification(PlayerManager.Instance.activeObjective.ObjectiveText);
		return;
	}
}
