/*
 * Runs the vault door as a singleton that opens once ComputersHacked reaches the number of
 * Computers, with each Bank2Computer counting in through AddComputerCount. Opening runs a
 * five-second cutscene on CutsceneCamera, plays the "open" iTween event and saves 0 under this
 * object's "object"+index PlayerPrefs key. On load, that saved value opens the door directly in
 * Start without the cutscene.
 */
using UnityEngine;
using System.Collections;

public class Bank2VaultDoor : MonoBehaviour
{
	public static Bank2VaultDoor Instance;
	public Bank2Computer[] Computers;
	public GameObject DoorTransform;
	public AudioClip DoorOpenSound;
	public Camera CutsceneCamera;
	private Transform player;
	private bool triggered;
	
	public int ComputersHacked
	{
		get;
		set;
	}
	
	private void Awake()
	{
		Instance = this;
		// Add this object to List of saveable objects for Mission Checkpointing
		PlayerManager.Instance.SaveableEntityList.Add(gameObject);
		
		player = GameObject.FindWithTag("Player").transform;
		// The count is reset in Awake, and Unity runs every Awake before any Start, so the
		// re-counting in Bank2Computer.Start adds onto zero.
		ComputersHacked = 0;
	}
	
	private void Start()
	{
		triggered = false;
		CutsceneCamera.enabled = false;
		if(UnityEngine.PlayerPrefs.HasKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString()))
		{
			if(UnityEngine.PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString()) == 0)
			{
				triggered = true;
				iTweenEvent.GetEvent(DoorTransform.gameObject, "open").Play();
			}
		}
	}
	
	private IEnumerator OpenDoor()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		GUI_Ingame.Instance.HideGUI();
		CutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		
		// One frame passes with the cutscene camera active before the door tween starts.
		yield return null;
		
		triggered = true;
		iTweenEvent.GetEvent(DoorTransform.gameObject, "open").Play();
		if(audio)
		{
			audio.clip = DoorOpenSound;
			audio.Play();
		}
		// Add entry to PlayerPrefs
		PlayerPrefs.SetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString(), 0);
		
		yield return new WaitForSeconds(5);
		
		TP_Camera.Instance.camera.enabled = true;
		CutsceneCamera.enabled = false;
		GUI_Ingame.Instance.ShowGUI();
		
		PlayerManager.state = PlayerManager.PlayerState.Play;
	}
	
	public void AddComputerCount()
	{
		ComputersHacked ++;
		// triggered stops a second opening once the door is open, including when the count goes
		// past Computers.Length.
		if(ComputersHacked >= Computers.Length && !triggered)
		{
			StartCoroutine(OpenDoor());
		}
	}
}
