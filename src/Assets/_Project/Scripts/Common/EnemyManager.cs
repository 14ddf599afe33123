/*
 * Holds per-scene enemy settings and registries (unlock flags, combo and ragdoll limits) and lists
 * of patrol points, damageable and killable objects, which Awake creates empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {

	public bool guardUnlocked;
	public bool officerUnlocked;
	public bool swatUnlocked;
	public bool swatShieldUnlocked;

	public int comboKillModifier = 3;
	public int maxRagdolls = 3;

	public List<Transform> ActivePatrolPoints;
	public List<IDamageable<int>> damagableListInt;
	public List<IKillable> killableList;

	void Awake () {
		ActivePatrolPoints = new List<Transform>();

		damagableListInt = new List<IDamageable<int>>();
		killableList = new List<IKillable>();
	}
}
