/*
 * Each checkpoint takes its position in the shared checkpoint list as ID; when the player's
 * collider enters, that ID becomes active and the player state is saved.
 */
using UnityEngine;

public class CheckpointTrigger : MonoBehaviour
{
	public Transform PlayerSpawnpoint;
	public int ID { get; set; }
	private Transform player;
	
	private void Awake() {
		player = GameObject.FindWithTag("Player").transform;
		PlayerManager.Instance.CheckpointList.Add(this);
		ID=PlayerManager.Instance.CheckpointList.IndexOf(this);
	}
	
	private void OnTriggerEnter(Collider other) {
		if(other == player.collider) {
			PlayerManager.Instance.activeCheckpointID=this.ID;
			SaveGame_Helper.SavePlayerState();
		}
	}
}
