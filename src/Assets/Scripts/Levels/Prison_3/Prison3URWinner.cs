/*
 * Grants a one-time reward when the player stays inside this trigger for 10 seconds; leaving
 * earlier stops the countdown. The PlayerPrefs key keeps the score and notification from repeating
 * across sessions, and the PlayerManager flag makes the zone ignore the player for the rest of the
 * session.
 */
using UnityEngine;
using System.Collections;

public class Prison3URWinner : MonoBehaviour {
	
	private void Start() {
		if (PlayerPrefs.HasKey("Winner Achievment")) {
			PlayerManager.Instance.WinnerAchievmentUnlocked = true;
		}
		return;
	}
	
	private void OnTriggerEnter(Collider other) {
		if (PlayerManager.Instance.WinnerAchievmentUnlocked) {
			return;
		}
		if (other.transform == TP_Controller.Instance.transform && !PlayerManager.Instance.WinnerAchievmentUnlocked) {
            StartCoroutine(Winner());
        }
	}
	
	private void OnTriggerExit(Collider other) {
		if (PlayerManager.Instance.WinnerAchievmentUnlocked) {
			return;
		}
		if (other.transform == TP_Controller.Instance.transform && !PlayerManager.Instance.WinnerAchievmentUnlocked) {
			StopAllCoroutines();
        }
	}
	
	private IEnumerator Winner() {
        yield return new WaitForSeconds(10.0f);
        // Checked again after the wait, so a key saved in the meantime does not pay out twice.
        if (!PlayerPrefs.HasKey("Winner Achievment")) {
            PlayerManager.Instance.AddScore(5000);
            InfoText.Instance.ShowNotification("LOL! You're WINNER!");
            PlayerPrefs.SetInt("Winner Achievment", 1);
            LevelStats.Instance.ReportAchievement(100, "Winner LOL");
        }
        PlayerManager.Instance.WinnerAchievmentUnlocked = true;
	}
}
