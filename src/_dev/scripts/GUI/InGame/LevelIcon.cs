/*
 * On the action button, clears the active checkpoint, saves the player state, and loads scene
 * LevelID when it is a valid build index.
 */
using UnityEngine;

public class LevelIcon : MonoBehaviour {
	public int LevelID;
	
	void OnActionButton()
	{
		PlayerManager.Instance.activeCheckpointID = -1;
		SaveGame_Helper.SavePlayerState();
		
		if (LevelID >= 0 && LevelID < Application.levelCount)
		{
			Application.LoadLevel(LevelID);
		}
	}
}
