/*
 * Plays the footstep sources in round-robin order while this object's rigidbody moves during play.
 * The gap between steps shrinks as speed rises.
 */
using UnityEngine;

public class EnemyFootstepController : MonoBehaviour {

    public AudioSource[] Footsteps;

    private int currentFootstep = 0;
    private float timer;

    void Start () {
        currentFootstep = 0;
        timer = 0f;
    }
	
    void Update () {

        if(PlayerManager.state != PlayerManager.PlayerState.Play)
        {
            return;
        }

        if(rigidbody.velocity.magnitude < 0.1f) {
            return;
        }

        // The timer starts at 0 and is decremented after this test, so the first step sounds on
        // the second moving frame. After that, a speed of 3 gives 1.5 / 3 = 0.5 s between steps.
        if(timer < 0f) {
            Footsteps[currentFootstep].Play();
            currentFootstep++;
            if (currentFootstep > Footsteps.Length - 1) {
                currentFootstep = 0;
            }
            timer = 1.5f / rigidbody.velocity.magnitude;
        }
        timer -= Time.deltaTime;
    }
}
