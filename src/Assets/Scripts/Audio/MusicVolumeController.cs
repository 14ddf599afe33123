/*
 * Applies the saved music setting to MusicPlayer's two sources at start, and updates the pause
 * source whenever EventManager.onMusicVolumeChange fires. Volume is treated as on or off: any
 * positive value sets a source to 1, and zero sets it to 0. It relies on MusicPlayer.Instance,
 * which is assigned in that component's Awake.
 */
using UnityEngine;

public class MusicVolumeController : MonoBehaviour {
    void Start()
    {
        EventManager.onMusicVolumeChange += OnChangeVolume;
        if(PlayerPrefs.HasKey("Settings_MusicVolume"))
        {
            GameManager.MusicVolume = PlayerPrefs.GetFloat("Settings_MusicVolume");
            if(GameManager.MusicVolume > 0f) {
                MusicPlayer.Instance.MainClip.volume = 1f;
                MusicPlayer.Instance.PauseClip.volume = 1f;
            } else {
                MusicPlayer.Instance.MainClip.volume = 0f;
                MusicPlayer.Instance.PauseClip.volume = 0f;
            }
        }
        else {
            if(MusicPlayer.Instance) {
                MusicPlayer.Instance.MainClip.volume = 1f;
                MusicPlayer.Instance.PauseClip.volume = 1f;
            }
            // On first run, full volume is stored so that later runs take the branch above.
            GameManager.MusicVolume = 1f;
            PlayerPrefs.SetFloat("Settings_MusicVolume", 1f);
            PlayerPrefs.Save();
        }
    }

    void OnDestroy()
    {
        EventManager.onMusicVolumeChange-= OnChangeVolume;
    }

    void OnChangeVolume()
    {
        if (GameManager.MusicVolume > 0f) {
            // Only the pause source is changed here. The main source's level is left to
            // MusicPlayer's fades.
            MusicPlayer.Instance.PauseClip.volume = 1f;
        } else {
            MusicPlayer.Instance.PauseClip.volume = 0f;
        }
    }
}
