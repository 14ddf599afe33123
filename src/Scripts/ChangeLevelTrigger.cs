/*
 * When the player enters, saves state and loads the next scene by build index, wrapping to scene 0
 * after the last one.
 */
using UnityEngine;

public class ChangeLevelTrigger : MonoBehaviour {

	void OnTriggerEnter(Collider other){
		if(other.tag=="Player") {
			
			PlayerManager.state=PlayerManager.PlayerState.Cutscene;
			
			Resources.UnloadUnusedAssets();
			int levelID=LevelManager.Instance.levelID+=1;
			SaveGame_Helper.ResetLevelState();
			SaveGame_Helper.SavePlayerState();
			PlayerManager.Instance.ClearLists();
			
			// With 5 scenes, levelID 5 loads scene 0.
			if(levelID<Application.levelCount){
		       Application.LoadLevel(levelID);
			}
			else {
				 Application.LoadLevel(0);
			}
		}
	}
}
