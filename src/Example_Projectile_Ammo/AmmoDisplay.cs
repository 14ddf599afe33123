/*
 * Keeps a static Instance, set in Awake, that shows or hides the ammo label.
 */
using UnityEngine;

public class AmmoDisplay : MonoBehaviour {
	
	public static AmmoDisplay Instance;

	public UILabel ammoLabel;
	
	void Awake()
	{
		Instance = this;
	}

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void DisableDisplay()
	{
		// SetActiveRecursively sets the active flag on the label object and every one of its
		// children.
		ammoLabel.gameObject.SetActiveRecursively(false);
	}
	
	public void EnableDisplay()
	{
		ammoLabel.gameObject.SetActiveRecursively(true);
	}
}
