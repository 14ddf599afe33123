using UnityEngine;

/// <summary>
/// Tracks the keycodes the swat drops. The counter is stored in PlayerPrefs under the same key
/// Bank1KeycodeTrigger writes.
/// </summary>
public class Bank1SwatKeycode : MonoBehaviour {
	
	public static Bank1SwatKeycode Instance;
	public GameObject[] Keycodes;
	public GameObject Swat;
	public Objective objective;
	
	private int keycodeCounter;
	private int keycodeCount = 3;
	private string startObjectiveText;
	
	// Swat script components
	private EnemyHealth healthScript;
	private AI_Controller _swatController;
	private bool _swatDead;
	
	#region Properties
	
	public int KeycodeCount
	{
		get{ return keycodeCount;}
		set{ keycodeCount = value;}
	}
	public int KeycodeCounter
	{
		get{ return keycodeCounter;}
		set{ keycodeCounter = value;}
	}
	
	public string StartObjectiveText
	{
		get{ return startObjectiveText;}
		set{ startObjectiveText = value;}
	}
	#endregion
	#region Init methods
	
	void Awake()
	{
		Instance = this;
		
		// Get the script components on Swat
		healthScript = Swat.GetComponent<EnemyHealth>();
		_swatController = Swat.GetComponent<AI_Controller>();
	}
	
	void Start()
	{	// Number of keycodes
		// The array length replaces the default of 3.
		keycodeCount = Keycodes.Length;
		// Check if new game start
		if(PlayerManager.Instance.activeCheckpointID == -1)
		{
			PlayerPrefs.DeleteKey("Bank1 keycode counter");
			PlayerPrefs.Save();
			
			keycodeCounter = 0;
		}
		if(PlayerPrefs.HasKey("Bank1 keycode counter"))
		{
			keycodeCounter = PlayerPrefs.GetInt("Bank1 keycode counter");
		}
		else
		{
			keycodeCounter = 0;
		}
		// Setup delegate method on death
		if(healthScript != null)
		{
			// SpawnCard indexes Keycodes with the counter, so the counter must be below
			// Keycodes.Length when the swat dies.
			healthScript.onDeath += SpawnCard;
		}
		// The base text is kept before the "n/m" suffix is added, so later updates rebuild from
		// it, for example base + "1/3".
		startObjectiveText = objective.ObjectiveText;
		
		if(keycodeCounter > 0)
		{
			objective.ObjectiveText = StartObjectiveText + KeycodeCounter.ToString() + "/" + KeycodeCount.ToString();
		}
	}
	
	/// <summary>
	/// Unsubscribes so the health script no longer calls into a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		if(healthScript != null)
		{
			healthScript.onDeath -= SpawnCard;
		}
	}
	#endregion
	#region Methods
	
	void RespawnSwat()
	{
	}
	
	// Spawn the card based on the number returned from keycodeCounter
	void SpawnCard()
	{
		// Set active
		Keycodes[keycodeCounter].SetActiveRecursively(true);
		// Set the position of the card
		Keycodes[keycodeCounter].transform.position = healthScript.HitPosition;
	}
	
	#endregion
}
