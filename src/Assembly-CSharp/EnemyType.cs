using UnityEngine;
using System.Collections;

// The enemy kinds of the AI pool, from the weakest to the strongest.
public enum EnemyType
{
	Guard       = 0,
	Officer     = 1,
	SWAT        = 2,
	SWATShield  = 3,
}
