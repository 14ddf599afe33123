/*
 * Handles keycode pickups by adding one to the shared counter on Bank1SwatKeycode. It then either
 * shows the progress text or, on the last card, moves on to the next objective, saves the count to
 * PlayerPrefs and destroys itself.
 */
using UnityEngine;

public class Bank1KeycodeTrigger : MonoBehaviour {
	
	#region Events
	
	void OnTriggerEnter (Collider other)
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
		{
			return;
		}
		if(other == TP_Controller.Instance.collider)
		{
			Bank1SwatKeycode.Instance.KeycodeCounter++;
			// Check if keycodecounter is below amount required, if not disable the script and start next objective
			if(Bank1SwatKeycode.Instance.KeycodeCounter < Bank1SwatKeycode.Instance.KeycodeCount)
			{
				// With a count of 3, the first pickup gives the start text followed by "1/3".
				PlayerManager.Instance.activeObjective.ObjectiveText = Bank1SwatKeycode.Instance.StartObjectiveText + Bank1SwatKeycode.Instance.KeycodeCounter.ToString() + "/" + Bank1SwatKeycode.Instance.KeycodeCount.ToString();
				InfoText.Instance.ShowNotification(PlayerManager.Instance.activeObjective.ObjectiveText);
			}
			else
			{
				Bank1SwatKeycode.Instance.enabled = false;
				LevelManager.Instance.SetNextObjective();
			}
			PlayerPrefs.SetInt("Bank1 keycode counter", Bank1SwatKeycode.Instance.KeycodeCounter);
			Destroy(gameObject);
		}
	}
	
	#endregion
	
}
