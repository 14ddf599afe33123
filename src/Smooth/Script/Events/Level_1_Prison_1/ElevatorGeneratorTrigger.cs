using UnityEngine;

/// <summary>
/// Generator the player puts a battery into. Each generator lowers ElevatorTrigger.enabledCount
/// once and saves its own state.
/// </summary>
public class ElevatorGeneratorTrigger : MonoBehaviour 
{
	public Transform ElevatorTriggerTransform;
	public GameObject Handle;
	public Renderer ObjectiveRing;
	
	public Transform GeneratorTransform;
	
	
	public Material ObjectiveMaterial;
	public Material OriginalMaterial {get {return originalMaterial;}}
	
	
	private ElevatorTrigger elevatorScript;
	private Material originalMaterial;
	
	private bool triggered = false;
	
	private Transform player;

	// Use this for initialization
	private void Start ()
	{
		// Kept so OnActionButton can put this material back on the generator.
		originalMaterial = GeneratorTransform.renderer.material;
		triggered = false;
		elevatorScript = ElevatorTriggerTransform.GetComponent<ElevatorTrigger>();
		player = GameObject.FindWithTag("Player").transform;
	}
	
	#region Player ready to put the battery in
	//Check to see if the player hit the generator
	private void OnTriggerEnter(Collider other)
	{
		// Subscribes only while unused. OnActionButton unsubscribes itself, so a generator is
		// counted at most once.
		if(other == player.collider && triggered == false)
		{
			EventManager.onActionButton += OnActionButton;
		}
	}
	
	//do a raycast to see if the player is looking at the hit target to show Action Button
	private void OnTriggerStay(Collider other) 
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;
		
		RaycastHit hit;
		// This raycast has no range limit, so the trigger volume alone bounds where the button can
		// appear.
		if(other == player.collider && 
			Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit))
		{
			if(hit.collider == GeneratorTransform.collider && triggered == false)
			{
				ActionButton.Instance.EnableButton();
			}
			else
			{
				ActionButton.Instance.DisableButton();
			}
		}
	}
	
	//disable action button
	private void OnTriggerExit(Collider other)
	{
		if(other == player.collider)
		{
			// Once triggered, OnActionButton has already removed the subscription.
			if(!triggered)
				EventManager.onActionButton -= OnActionButton;
			ActionButton.Instance.DisableButton();
		}
	}
	
	//Put the battery in and show the text on the screen
	private void OnActionButton()
	{
		triggered = true;
		elevatorScript.enabledCount -= 1;
		// The key uses the generator's position in elevatorScript.Generators, e.g. "Generator2"
		// for the third entry.
		PlayerPrefs.SetInt("Generator" + elevatorScript.Generators.IndexOf(this), 1);
		PlayerPrefs.SetInt("Enabled generator count", elevatorScript.enabledCount);
		PlayerPrefs.Save();
		ActionButton.Instance.DisableButton();
		iTweenEvent.GetEvent(Handle, "turn off").Play();
		ObjectiveRing.enabled = false;
		GeneratorTransform.renderer.material = originalMaterial;
		elevatorScript.ShowText();
		PlayerManager.Instance.activeObjective.PlayAudio();
		EventManager.onActionButton -= OnActionButton;
	}
	
	#endregion
}
