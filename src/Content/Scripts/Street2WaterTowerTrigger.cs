/*
 * Activates the water tower the first time the player's controller enters, showing its progress
 * bar and outline material; does nothing once the tower is active or destroyed.
 */
using UnityEngine;

public class Street2WaterTowerTrigger : MonoBehaviour 
{
	void Start()
	{
		GUI_ProgresBar.Instance.HideGUI();
	}

	void OnTriggerEnter(Collider other)
	{
		if(other == TP_Controller.Instance.collider && !Street2WaterTower.Instance.Activated && !Street2WaterTower.Instance.Destroyed)
		{
			GUI_ProgresBar.Instance.ShowGUI(Street2WaterTower.Instance.fonsText);

			Street2WaterTower.Instance.Activated = true;
			Street2WaterTower.Instance.TowerMesh.renderer.material = Street2WaterTower.Instance.OutlineMaterial;
		}
	}
}
