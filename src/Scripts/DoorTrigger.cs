/*
 * Slides Door to Target over Timer seconds when something enters, and back to its starting
 * position when it leaves, playing the attached audio each time. With PlayerOnlyActivation only
 * the Player tag counts. Otherwise players and enemies are counted in occupants, and the door
 * closes only when the count runs out.
 */
using UnityEngine; 
 
public class DoorTrigger : MonoBehaviour { 
 
  public GameObject Door; 
  public Transform Target; 
  public float Timer = 1f; 
  public bool PlayerOnlyActivation; 
   
  private Vector3 doorPosition; 
  private int occupants; 
       
  void Start () { 
    // Recorded once as the position CloseDoor returns to.
    doorPosition = Door.transform.position; 
  } 
   
  void OnTriggerEnter (Collider other) { 
    if (PlayerOnlyActivation) { 
      if (other.tag == "Player") { 
        OpenDoor(); 
      } 
    } else { 
      if (other.tag == "Player" || other.tag == "Enemy") { 
        occupants++; 
        OpenDoor(); 
      } 
    } 
  } 
   
  void OnTriggerExit (Collider other) { 
    if (PlayerOnlyActivation) { 
      if (other.tag == "Player") { 
        CloseDoor(); 
      } 
    } else { 
      if (other.tag == "Player" || other.tag == "Enemy") { 
        occupants--; 
        // Example: two enemies enter (count 2), one leaves (1, stays open), the second leaves (0,
        // closes). The reset to 0 stops a negative count from carrying over.
        if (occupants <= 0) { 
          CloseDoor();  
          occupants = 0;  
        } 
      }         
    }     
  }   
   
  void OpenDoor () {     
    if (audio) { 
      audio.Play(); 
    }     
    iTween.MoveTo(Door, Target.position, Timer);   
  } 
   
  void CloseDoor () {     
    if (audio) { 
      audio.Play(); 
    }     
    iTween.MoveTo(Door, doorPosition, Timer);   
  } 
}
