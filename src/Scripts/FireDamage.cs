/*
 * Hurts the player by Damage every Timer seconds while inside the trigger, with the first hit on
 * entry.
 */
using UnityEngine; 
using System.Collections; 
 
public class FireDamage : MonoBehaviour { 
  public int Damage = 3; 
  public float Timer = 0.75f;
 
  private Transform player; 
 
  void Start () { 
    player = GameObject.FindWithTag("Player").transform; 
    StopAllCoroutines(); 
  } 
 
  void OnTriggerEnter (Collider other) { 
    if (other == player.collider) { 
      // Started by name so the matching StopCoroutine call by name can end it.
      StartCoroutine("ApplyDamage"); 
    } 
  } 
   
  void OnTriggerExit (Collider other) { 
    if (other == player.collider) { 
      StopCoroutine("ApplyDamage"); 
    } 
  } 
   
  IEnumerator ApplyDamage () { 
    // Loops while the component is enabled; leaving the trigger stops it.
    while (enabled) { 
      PlayerHealth.Instance.AdjustCurrentHealth(-Damage); 
      yield return new WaitForSeconds(Timer); 
    } 
  } 
}
