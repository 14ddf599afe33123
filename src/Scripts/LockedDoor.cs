/*
 * Shows the locked door object until the player's score reaches PointsToUnlock, then swaps in the
 * unlocked one, checking every frame.
 */
using UnityEngine; 
 
public class LockedDoor : MonoBehaviour { 
 
  public int PointsToUnlock = 100;
  public Transform lockedTransform;
  public Transform unlockedTransform;
   
  void Awake () { 
    lockedTransform.gameObject.SetActiveRecursively(true);
    unlockedTransform.gameObject.SetActiveRecursively(false);
  } 
 
  void Update () { 
    if(PlayerManager.Instance.CurrentScore >= PointsToUnlock) {
      lockedTransform.gameObject.SetActiveRecursively(false);
      unlockedTransform.gameObject.SetActiveRecursively(true);
    }
  } 
   
  void OnTriggerEnter (Collider other) { 
    // While the door is locked, entering enemies are set to ignore collisions with it so they can
    // pass through.
    if (other.tag == "Enemy" && lockedTransform.gameObject.active) {
      Physics.IgnoreCollision(other.collider, lockedTransform.collider); 
    }
	if (other.tag == "Player" && PlayerManager.Instance.CurrentScore >= PointsToUnlock) {
	  // When the player enters with enough score, both door objects snap to this trigger's parent
	  // position.
	  lockedTransform.position = transform.parent.position;
	  unlockedTransform.position = transform.parent.position;
	}
  } 
}
