/*
 * Fires the player's active weapon every frame while Fire1 is held during play, and drives the
 * shooting animation flag. OnPress latches the held state on button down and up. Update reads the
 * latch before checking input, so firing begins the frame after the press. Leaving the play state
 * or switching weapons clears the latch, so the button must be pressed again.
 */
using UnityEngine;

public class FireButton : MonoBehaviour
{
    static public FireButton Instance;

    private bool _messageActive;
	
    public bool MessageActive { get { return _messageActive; } }

    void Awake()
    {
        Instance = this;
    }

    void OnDisable()
    {
        _messageActive = false;
        if (TP_Animator.Instance != null)
        {
            TP_Animator.Instance.IsShooting = false; //turn off shooting animation
        }
    }

	void Update () 
    {
        if (PlayerManager.state != PlayerManager.PlayerState.Play)
        {
            _messageActive = false;
            TP_Animator.Instance.IsShooting = false; //turn off shooting animation
            return; //bailout here if we're not in a play state
        }

        if (_messageActive)
        {
            // A weapon switch cancels the latch without touching the animation flag.
            if (WeaponSelection.Instance.IsSwitching)
            {
                _messageActive = false;
                return;
            }
            TP_Animator.Instance.IsShooting = true; //turn on shooting animation
            PlayerManager.Instance.activeWeapon.FireWeapon();
        }

        if (Input.GetButtonDown("Fire1"))
        {
            OnPress(true);
        }

        if (Input.GetButtonUp("Fire1"))
        {
            OnPress(false);
        }
	}

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            _messageActive = true;
        }
        else
        {
            _messageActive = false;
        }
    }
}
