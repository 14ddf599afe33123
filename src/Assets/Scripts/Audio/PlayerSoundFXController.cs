/*
 * Exposes a static Instance, set in Awake, that plays the bag pickup clip on SoundFXObject's
 * AudioSource, without looping.
 */
using UnityEngine;

public class PlayerSoundFXController : MonoBehaviour
{
    public static PlayerSoundFXController Instance;

    public GameObject SoundFXObject;

    public AudioClip BagPickup;

    void Awake()
    {
        Instance = this;
    }

    public void PlayBagPickup()
    {
        SoundFXObject.audio.clip = BagPickup;
        SoundFXObject.audio.loop = false;

        // A pickup heard while that source is still playing does not restart it.
        if(!SoundFXObject.audio.isPlaying) {
            SoundFXObject.audio.Play();
        }
    }
}
