/*
 * Advances the level objective when the player's collider enters this trigger, but only while Obj
 * is active.
 */
using UnityEngine;

public class NextObjectiveTrigger : MonoBehaviour {

	public Objective Obj;

	void OnTriggerEnter(Collider other) {
		if (PlayerManager.Instance.activeObjective.ID != Obj.ID) { return; }

		if (other == TP_Controller.Instance.collider) {
			LevelManager.Instance.SetNextObjective();
		}
	}
}
