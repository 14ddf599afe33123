using UnityEngine;

public class MusicVolumeController : MonoBehaviour {
    void Start()
    {
        EventManager.onMusicVolumeChange += OnChangeVolume;
        if(PlayerPrefs.HasKey("Settings_MusicVolume"))
        {
            GameManager.MusicVolume = PlayerPrefs.GetFloat("Settings_MusicVolume");
            if(GameManager.MusicVolume > 0f) {
                MusicPlayer.Insatance.MainClip.volume = 1f;
                MusicPlayer.Insatance.PauseClip.volume = 1f;
            } else {
                MusicPlayer.Insatance.MainClip.volume = 0f;
                MusicPlayer.Insatance.PauseClip.volume = 0f;
            }
        }
        else {
            if(MusicPlayer.Insatance) {
                MusicPlayer.Insatance.MainClip.volume = 1f;
                MusicPlayer.Insatance.PauseClip.volume = 1f;
            }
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
            MusicPlayer.Insatance.PauseClip.volume = 1f;
        } else {
            MusicPlayer.Insatance.PauseClip.volume = 0f;
        }
    }
}
