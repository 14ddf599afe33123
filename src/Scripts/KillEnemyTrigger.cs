/*
 * Sends AdjustHealth(-500) to any entering Enemy-tagged collider, and objects without that method
 * are ignored.
 */
using UnityEngine; 
 
public class KillEnemyTrigger : MonoBehaviour { 
 
  void OnTriggerEnter (Collider other) { 
    if (other.tag == "Enemy") { 
      other.SendMessage("AdjustHealth", -500, SendMessageOptions.DontRequireReceiver); 
    }     
  } 
}
