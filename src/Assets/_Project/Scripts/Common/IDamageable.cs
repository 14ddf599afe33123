using UnityEngine;
using System.Collections;

// Anything weapons and explosions can hurt (enemies, barrels, cars, the water tower...).
// Registered in EnemyManager.damagableListInt; the shooter matches GetCollider() with its raycast hit,
// passes the hit point, then the (negative) health change.
public interface IDamageable<T>
{
	Collider GetCollider();
	void AdjustHealth(T amount);
	void SetHitPosition(Vector3 hitPos);
}
