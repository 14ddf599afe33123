/*
 * Holds the main and pause music sources and starts both together. While a fade is active, Update
 * eases the main source's volume toward a target set by FadeInMusic or FadeOutMusic. A static
 * Instance set in Awake lets MusicVolumeController and other scripts reach the sources.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {

    public static MusicPlayer Instance;

    public AudioSource MainClip;
    public AudioSource PauseClip;

    public float PauseFadeTime = 1f;

    private float targetVolume;

    private bool isFading = false;

    public bool IsFading
    {
        get { return isFading; }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start () {
        MainClip.Play();
        PauseClip.Play();
    }

    void Update () {
        if(!isFading) {
            return;
        }

        // Each frame moves a fixed share of the remaining distance, so the volume eases in but
        // never lands exactly on the target. The 0.01 snap below ends the fade. The share uses
        // fixedDeltaTime, not the frame time.
        MainClip.volume = Mathf.Lerp(MainClip.volume, targetVolume, PauseFadeTime * Time.fixedDeltaTime);
        if(Mathf.Abs(MainClip.volume - targetVolume) < 0.01f) {
            MainClip.volume = targetVolume;
            isFading = false;
        }
    }

    public void FadeInMusic()
    {
        // With music switched off, fades are skipped and the volume stays where it is.
        if(GameManager.MusicVolume <= 0f) {
            return;
        }

        isFading = true;
        targetVolume = GameManager.MusicVolume;
    }

    public void FadeOutMusic()
    {
        if(GameManager.MusicVolume <= 0f) {
            return;
        }

        isFading = true;
        targetVolume = 0f;
    }
}
