/*
 * Deactivate switches Target and all its children off after Delay seconds.
 */
using UnityEngine;

public class DeactivateObject : MonoBehaviour
{
	
	public GameObject Target;
	public float Delay=1.0f;
	
	public void Deactivate() {
		Invoke("DeactivateRecursively", Delay);
	}
	
	private void DeactivateRecursively() {
		Target.SetActiveRecursively(false);
	}
}
