/*
 * Opens a door when the player presses the action button while looking at the generator, and keeps
 * that across reloads. Awake appends this object to SaveableEntityList. Start reads object plus
 * its index from PlayerPrefs, and a value of 0 moves the door and replays the handle's turnOff
 * event. The triggers subscribe OnActionButton and show the button only while the camera ray hits
 * the generator. Pressing it optionally advances the objective, moves the door over Timer seconds,
 * plays the sound and writes 0.
 */
using UnityEngine; 
 
public class DoorGeneratorTrigger : MonoBehaviour { 
 
  public GameObject DoorTransform; 
  public Transform DoorTargetPos; 
  public Transform Handle; 
  public float Timer = 2f; 
  public Transform GeneratorTransform; 
  public AudioClip DoorOpenSound; 
  public bool Objective; 
  private Transform player; 
  private bool triggered;   
  
  void Awake () {
    // The save key is the position in this list, so the order in which objects run Awake decides
    // which key each one reads.
    PlayerManager.Instance.SaveableEntityList.Add(gameObject);
    player = GameObject.FindWithTag("Player").transform;
  }
   
  void Start () { 
    triggered = false;
    if (PlayerPrefs.HasKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString())) {
	    if (PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString()) == 0) {
		    triggered = true;
		    iTween.MoveTo(DoorTransform, DoorTargetPos.position, Timer);
	      iTweenEvent.GetEvent(Handle.gameObject, "turnOff").Play();
	    }
	  }
  } 
   
  void OnDisable() { 
    EventManager.onActionButton -= OnActionButton;  
  } 
   
  /// <summary>
  /// The button is not shown on entry; OnTriggerStay decides that from the camera ray.
  /// </summary>
  void OnTriggerEnter (Collider other) { 
    if (other == player.collider && !triggered) { 
      EventManager.onActionButton += OnActionButton; 
    }       
  } 
   
  void OnTriggerStay (Collider other) { 
    if (PlayerManager.state != PlayerManager.PlayerState.Play) return;

    if (other == player.collider) { 
      RaycastHit hit; 
       
      if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit)) {   
        if (hit.collider == GeneratorTransform.collider && !triggered) { 
          ActionButton.Instance.EnableButton(); 
        } else { 
          ActionButton.Instance.DisableButton(); 
        }        
      }       
    }   
  } 
   
  void OnTriggerExit (Collider other) {     
    if (other == player.collider &&!triggered) { 
      EventManager.onActionButton -= OnActionButton; 
    } 
  } 
   
  void OnActionButton () { 
  if (Objective) {
		LevelManager.Instance.SetNextObjective();
    }	
    triggered = true; 
    iTween.MoveTo(DoorTransform, DoorTargetPos.position, Timer); 
  iTweenEvent.GetEvent(Handle.gameObject, "turnOff").Play();
    ActionButton.Instance.DisableButton(); 
    if (audio) { 
      audio.clip = DoorOpenSound; 
      audio.Play(); 
    } 
    PlayerPrefs.SetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString(), 0);
    EventManager.onActionButton -= OnActionButton; 
  } 
}
