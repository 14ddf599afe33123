using UnityEngine;
using System.Collections;

// Anything that can be killed outright; registered in EnemyManager.killableList.
public interface IKillable
{
	/// <summary>
	/// Takes no damage value or source; the object is killed outright.
	/// </summary>
	void Kill();
}
