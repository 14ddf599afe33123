/*
 * Keeps this object's AudioSource muted or unmuted to match the saved effects volume. It reads the
 * stored preference once in Start, then rechecks the shared GameManager value each time
 * EventManager.onSoundVolumeChange fires, until OnDestroy unsubscribes.
 */
using UnityEngine;

public class AudioEffect : MonoBehaviour
{
    void Start()
    {
        EventManager.onSoundVolumeChange += OnSettingsSetVolume;
        if(PlayerPrefs.HasKey("Settings_AudioVolume"))
        {
            // Only the mute flag changes. Any positive stored value unmutes the source, and the
            // level itself is never applied to it.
            if(PlayerPrefs.GetFloat("Settings_AudioVolume") > 0f) {
                audio.mute = false;
            } else {
                audio.mute = true;
            }
        }
        else {
            if(audio) {
                 audio.mute = false;
            }
            // On first run, both the shared value and the preference are seeded with full volume,
            // so later runs take the branch above.
            GameManager.AudioEffectsVolume = 1f;
            PlayerPrefs.SetFloat("Settings_AudioVolume", 1f);
            PlayerPrefs.Save();
        }
    }

    void OnDestroy()
    {
        EventManager.onSoundVolumeChange -= OnSettingsSetVolume;
    }

    void OnSettingsSetVolume()
    {
        if(audio) {
            if(GameManager.AudioEffectsVolume > 0f) {
                audio.mute = false;
            } else {
                audio.mute = true;
            }
        }
    }
}
