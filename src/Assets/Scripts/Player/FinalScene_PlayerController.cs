/*
 * Drives the scripted player of the final scene: while the moving flag is set, each Update moves
 * the CharacterController forward at playerSpeed per second and plays the walk clip. SetDead swaps
 * the animated mesh for the ragdoll, handing over bone poses and the controller's current
 * velocity.
 */
using UnityEngine;

public class FinalScene_PlayerController : MonoBehaviour
{
    public Animation playerAnimator;
	public FinalScene_PlayerRagdoll ragdoll;
	public Transform modelMesh;
	
	public string moveAnimation = "walkForward";
	public string idleAnimation = "idle";
	
	public float playerSpeed = 1f;
	
	private CharacterController _controller;
	
	private bool _isMoving;
	
	void Awake()
	{
		_controller = GetComponent<CharacterController>();
	}
	
	void Update()
	{
		if (_isMoving)
		{
			_controller.Move(playerSpeed * transform.forward * Time.deltaTime);
			playerAnimator.Play(moveAnimation);
		}
	}
	
	public void SetIsMoving()
	{
		_isMoving = true;
	}
	
	public void CancelIsMoving()
	{
		_isMoving = false;
		
		playerAnimator.CrossFade(idleAnimation);
	}
	
	public void SetDead()
	{
		// The ragdoll is placed 2 units above the player, facing the same way.
		ragdoll.transform.position = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
		ragdoll.transform.rotation = transform.rotation;
        ragdoll.CopyTransformsRecursive(modelMesh, ragdoll.modelMesh, _controller.velocity);
        // The animated mesh is hidden before the ragdoll appears, so only one body shows.
        modelMesh.gameObject.SetActive(false);
        ragdoll.EnableRagdoll();
	}
}
