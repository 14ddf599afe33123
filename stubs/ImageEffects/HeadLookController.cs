// Stand-in for Unity's HeadLookController sample script, written from this project's callers; not its code.
using UnityEngine;

// Makes a character look at a point: here it only keeps the point the enemies and the player set
// (no bones are bent).
public class HeadLookController : MonoBehaviour
{
	// World point to look at.
	public Vector3 target = Vector3.zero;
}
