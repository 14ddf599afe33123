/*
 * Ties a turret to a generator object: disabling it stops the turret and swaps the generator for a
 * replacement model. The state is saved under "object" plus this object's index in
 * SaveableEntityList, so the key only stays stable while entities register in the same order on
 * each load. A saved 0 makes Start reapply the swap.
 */
using UnityEngine;

public class TurretGeneratorMessage : MonoBehaviour {

	public Transform TurretTransform;
	public Transform GeneratorTransform;
	public Transform ReplacementTransform;
	public Transform ObjectPool;
	public AudioClip DisableTurretSound;
	private Turret turretScript;
	public bool IsObjective = false;
	
	private void Awake() {
		PlayerManager.Instance.SaveableEntityList.Add(this.gameObject);
		this.turretScript = this.TurretTransform.GetComponent<Turret>();		
	}
	
	private void Start() {
		this.ReplacementTransform.position = this.ObjectPool.position;
		if (PlayerPrefs.HasKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(this.gameObject).ToString())) {
			if (PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(this.gameObject).ToString()) == 0) {
				DisableGenerator();
			}	
		}
	}
	
	private void DeactivateTurret() {
		if (this.IsObjective) {
			LevelManager.Instance.SetNextObjective();	
		}
		if (this.audio) {
			this.audio.clip = this.DisableTurretSound;
			this.audio.Play();
		}
		DisableGenerator();
		PlayerPrefs.SetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(this.gameObject).ToString(), 0);
		PlayerPrefs.Save();
	}
	
	private void DisableGenerator() {
		this.turretScript.DisableTurret();
		this.ReplacementTransform.position = this.GeneratorTransform.position;
		this.ReplacementTransform.rotation = this.GeneratorTransform.rotation;
		// The replacement takes the generator's place and the generator is parked at the object
		// pool, where the replacement had waited since Start.
		this.GeneratorTransform.position = this.ObjectPool.position;
	}
}
