/*
 * Acts as a score pickup. When the player enters it during play, it spawns pickup particles, plays
 * the pickup sound and a voice phrase, and adds ScorePoints. A bag that can respawn is moved to
 * the pool position and handed to LevelManager's SpawnBag coroutine; any other bag is destroyed.
 */
using UnityEngine;

public class Bag : MonoBehaviour
{
	public Transform ObjectPool;
	public ParticleEmitter PickupParticles;
	public int ScorePoints = 100;
	public bool CanRespawn = true;
	private Transform myTransform;
	
	void Start()
	{
		myTransform = transform;
		
		if(CanRespawn)
		{
			LevelManager.Instance.StartCoroutine(LevelManager.Instance.SpawnBag(myTransform));
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		// Touches outside the Play state are ignored entirely, so they give no score and no
		// respawn.
		if(PlayerManager.state != PlayerManager.PlayerState.Play) return;

		if(other.tag == "Player")
		{
			if(PickupParticles != null)
			{
				Instantiate(PickupParticles, transform.position, Quaternion.identity);
			}
			
			PlayerSoundFXController.Instance.PlayBagPickup();
			if(CanRespawn)
			{
				// The bag is parked at the pool position rather than destroyed, so SpawnBag reuses
				// the same transform.
				myTransform.position = ObjectPool.position;
				LevelManager.Instance.StartCoroutine(LevelManager.Instance.SpawnBag(myTransform));
			}
			else
			{
				Destroy(gameObject);
			}
			PlayerManager.Instance.AddScore(ScorePoints);
			Audio_PlayerVoiceController.instance.PlayPhrase(Audio_PlayerVoiceController.PhraseState.Money);
		}
	}
}
