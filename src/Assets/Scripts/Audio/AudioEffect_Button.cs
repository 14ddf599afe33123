/*
 * Copies the shared effects volume into the UIButtonSound on this object whenever
 * EventManager.onSoundVolumeChange fires. The component is cached in Awake, which runs before
 * Start subscribes, so the handler always has it.
 */
using UnityEngine;

public class AudioEffect_Button : MonoBehaviour
{
    private UIButtonSound _buttonSound;

    void Awake()
    {
        _buttonSound = GetComponent<UIButtonSound>();
    }

    void Start()
    {
        EventManager.onSoundVolumeChange += OnVolumeChange;
    }

    void OnDestroy()
    {
        EventManager.onSoundVolumeChange -= OnVolumeChange;
    }

    void OnVolumeChange()
    {
        _buttonSound.volume = GameManager.AudioEffectsVolume;
    }
}
