using UnityEngine;
using System.Collections;

// An enemy: gives access to its controller and its health script.
public interface IEnemy
{
	/// <summary>
	/// Lets code reach an enemy's AI and health without knowing its concrete class.
	/// </summary>
	AI_Controller GetController();
	EnemyHealth GetHealth();
}
