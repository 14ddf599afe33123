/*
 * Describes one level objective, with its text, audio and highlighted objects. Its ID is its index
 * in LevelManager.Objectives. ChangeToOutline and ChangeToOriginal swap the renderer materials
 * between the outline set and the set saved in Awake. RemindObjective repeats the objective text
 * while it stays active.
 */
using UnityEngine;
using System.Collections;

public class Objective : MonoBehaviour {
	public Transform[] ObjectiveTransform;
	public Material[] OutlineMaterial;
	public string ObjectiveText;
	public string ObjectiveDescriptionText;
	public AudioClip SuccessAudio;
	public AudioClip FailAudio;

	Material[] originalMaterial;
	[SerializeField]
	int id; public int ID { get { return id; } }

	void Start() {
		for (int i = 0; i < LevelManager.Instance.Objectives.Length; i++) {
			// If this objective is not in the list, the serialized id is kept.
			if (LevelManager.Instance.Objectives[i] == this) id = i;
		}
	}

	// before any Start: LevelManager.Start may outline this objective first
	void Awake() {
		// ObjectiveTransform and OutlineMaterial are indexed in parallel, so both arrays need
		// matching lengths.
		originalMaterial = new Material[OutlineMaterial.Length];
		for (int i = 0; i < ObjectiveTransform.Length; i++) {
			if (ObjectiveTransform[i].renderer != null) {
				originalMaterial[i] = ObjectiveTransform[i].renderer.material;
			}
		}
	}

	public void ChangeToOutline() {
		for (int i = 0; i < ObjectiveTransform.Length; i++) {
			if (ObjectiveTransform[i].renderer != null) {
				ObjectiveTransform[i].renderer.material = OutlineMaterial[i];
			}
		}
	}

	public void ChangeToOriginal() {
		for (int i = 0; i < ObjectiveTransform.Length; i++) {
			if (ObjectiveTransform[i].renderer != null) {
				ObjectiveTransform[i].renderer.material = originalMaterial[i];
			}
		}
	}

	public IEnumerator RemindObjective(float delay) {
		while (PlayerManager.Instance.activeObjective == this) {
			yield return new WaitForSeconds(delay);
			// The check is repeated after the wait so that a reminder is not shown once the
			// objective has changed.
			if (PlayerManager.Instance.activeObjective != this) { yield break; }
			InfoText.Instance.ShowNotification(ObjectiveText);
		}
	}

	public void CancelRemindObjective(float delay) {
		// Stopping every coroutine on this component and starting a new one resets the reminder
		// countdown.
		this.StopAllCoroutines();
		StartCoroutine(RemindObjective(delay));
	}

	public void PlayAudio() {
		if (audio) {
			audio.clip = SuccessAudio;
			audio.Play();
		}
	}

	public void PlayFailAudio() {
		if (audio) {
			audio.clip = FailAudio;
			audio.Play();
		}
	}


}
