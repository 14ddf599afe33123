/*
 * Plays the footstep sources in round-robin order at a rate set by the player controller's
 * velocity, with no game-state check.
 */
using UnityEngine;

public class PlayerFootstepController : MonoBehaviour {
    public AudioSource[] Footsteps;

    private int currentFootstep = 0;
    private float timer;

    void Start () {
        currentFootstep = 0;
        timer = 0f;
    }
	
    void Update () {

        if(TP_Controller.controller.velocity.magnitude < 0.1f) {
            return;
        }

        if(timer < 0f) {
            Footsteps[currentFootstep].Play();
            currentFootstep++;
            if (currentFootstep > Footsteps.Length - 1) {
                currentFootstep = 0;
            }
            // At 6 units/s a step plays every 1.5 / 6 = 0.25 s. The countdown pauses while the
            // player stands still and resumes when they move again.
            timer = 1.5f / TP_Controller.controller.velocity.magnitude;
        }
        timer -= Time.deltaTime;
    }
}
