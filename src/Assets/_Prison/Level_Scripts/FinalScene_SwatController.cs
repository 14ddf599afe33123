/*
 * Controls one SWAT unit of the final scene. FireWeapon sets firing after a random delay of up to
 * 0.5 s; while firing, Update calls the weapon every frame and crossfades the fire clip. While
 * cheering, Update crossfades the cheer clip; otherwise the head-look target follows the player.
 */
using UnityEngine;

public class FinalScene_SwatController : MonoBehaviour
{
	public FinalScene_SwatWeapon weapon;
	
	public string idleAnimation;
	public string fireAnimation;
	public string cheerAnimation;
	
	public Animation animator;
	
	private Transform _playerTransform;
	private HeadLookController _headlook;
	private bool _isFiring;
	private bool _isCheering;
	
	void Awake()
	{
		animator.Play(idleAnimation);
		_isFiring = false;
		
		_headlook = GetComponent<HeadLookController>();
		_playerTransform = GameObject.FindWithTag("Player").transform;
	}

	void Update()
	{
		if (_isFiring) {
			weapon.FireWeapon();
			animator.CrossFade(fireAnimation);
		}
        if (_isCheering)
        {
            animator.CrossFade(cheerAnimation);
        }
        else
        {
            _headlook.target = _playerTransform.position;
        }
	}
	
	public void FireWeapon()
	{
		_isCheering = false;

        // The IsInvoking check stops repeated calls from queuing a second delayed start.
        if (!IsInvoking("FireWeaponDelayed"))
            Invoke("FireWeaponDelayed", Random.value * 0.5f);
	}
	
	public void CancelFireWeapon()
	{
		_isFiring = false;
        animator.CrossFade(idleAnimation);
	}
	
	public void Cheer()
	{
		_isCheering = true;
	}
	
	void FireWeaponDelayed()
	{
		_isFiring = true;
	}
}
