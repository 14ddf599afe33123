/*
 * Replays this object's AudioSource at random intervals between MinTime and MaxTime, but only
 * while the player state is Play or Cutscene.
 */
using UnityEngine;

public class PlayRandom : MonoBehaviour {

	public float MinTime = 1f;
	public float MaxTime = 3f;
	
	private float timer;

	void Update () {
        if (!audio) {
            return;
        }

		if(PlayerManager.state != PlayerManager.PlayerState.Play && PlayerManager.state != PlayerManager.PlayerState.Cutscene)
		{
			return;
		}

        if(audio.enabled) {
            if(timer <= 0f) {
                // The float Random.Range includes both ends, so the defaults give 1 to 3 s.
                // Because the timer starts at 0, the first play comes on the first qualifying
                // frame.
                timer = UnityEngine.Random.Range(MinTime, MaxTime);
                audio.Play();
            }
            timer -= Time.deltaTime;
        }
	}
}
