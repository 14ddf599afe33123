/*
 * Kills the player on entry and on every physics step spent inside the trigger.
 */
using UnityEngine; 
 
public class KillPlayerTrigger : MonoBehaviour { 
 
  private Collider playerCollider; 
   
  void Start () { 
    playerCollider = GameObject.FindWithTag("Player").collider; 
  } 
   
  void OnTriggerEnter (Collider other) { 
    if (other == playerCollider) { 
      // Subtracts twice the current health, so at 40 health the adjustment is -80.
      PlayerHealth.Instance.AdjustCurrentHealth(-PlayerHealth.Instance.curHealth * 2); 
    }     
  } 

  void OnTriggerStay (Collider other) { 
    if (other == playerCollider) { 
      PlayerHealth.Instance.AdjustCurrentHealth(-PlayerHealth.Instance.curHealth * 2); 
    }     
  } 
}
