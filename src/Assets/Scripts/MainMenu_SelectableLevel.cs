/*
 * Represents one level on the select screen. SetUnlocked compares LevelID with the saved last
 * unlocked level, which is raised to at least 3, and locks higher levels. A locked level gets the
 * locked material, shows its Lock object and disables its collider so raycasts can't select it.
 * SetUnlocked runs in Awake and again after stats are deleted.
 */
using UnityEngine;

public class MainMenu_SelectableLevel : MonoBehaviour {

	public Transform PreviewPoint;
	public int LevelID;
	public Material LockedMaterial;
	public Material ContinueMaterial;
	public bool Locked{
		get{
			return locked;
		} set{
			locked = value;
		}
	}
		
	public GameObject Lock;
	private bool locked;
	private int _firstLevelLoaderID=3;

	void Awake(){
		SetUnlocked();
	}
	
	public void SetUnlocked(){

		if(PlayerPrefs.HasKey("Last Unlocked Level")){
			int lastUnlockedLevel = PlayerPrefs.GetInt("Last Unlocked Level");

			// For example, a saved 2 becomes 3, so levels 1 to 3 are always open.
			if(lastUnlockedLevel <= _firstLevelLoaderID){
				lastUnlockedLevel = _firstLevelLoaderID;
			}
			
			// This method only applies locks and never reverses one.
			if(lastUnlockedLevel < LevelID){
				locked = true;
				transform.renderer.material = LockedMaterial;
				Lock.SetActive(true);
				collider.enabled = false;
			}

			// The level whose ID is one less than the last played level ID gets the continue
			// material. For example, last played 5 highlights level 4.
			if(LevelID == PlayerPrefs.GetInt("Last played level ID")-1){
				transform.renderer.material = ContinueMaterial;
			}
		}else{
			// On first run the floor value 3 is saved as the last unlocked level.
			PlayerPrefs.SetInt("Last Unlocked Level",_firstLevelLoaderID);
			
			if(LevelID > _firstLevelLoaderID){
				locked = true;
				transform.renderer.material = LockedMaterial;
				Lock.SetActive(true);
				collider.enabled = false;
			}
		}
	}
}
