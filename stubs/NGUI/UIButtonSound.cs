// Stand-in for NGUI's UIButtonSound, written from this project's callers; not NGUI's code.
using UnityEngine;

// Plays audioClip when the object gets the trigger message. There is no sound: playing goes to the
// AudioSource of the scene's AudioListener (PlayOneShot, added when missing) and is counted in playCount.
public class UIButtonSound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
	public float pitch = 1f;

	// How many times this button played its sound (host-facing record).
	public int playCount;
	// The last clip a UIButtonSound played, and at which volume (host-facing record).
	public static AudioClip lastClip;
	public static float lastVolume;

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Play();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Play();
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Play();
	}

	void Play()
	{
		// Like NGUI: silent when there is no clip or the volume is (almost) zero.
		if (audioClip == null || volume <= 0.01f) return;
		playCount++;
		lastClip = audioClip;
		lastVolume = volume;

		AudioListener listener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
		if (listener == null) return;
		AudioSource source = listener.GetComponent<AudioSource>();
		if (source == null) source = listener.gameObject.AddComponent<AudioSource>();
		source.pitch = pitch;
		source.PlayOneShot(audioClip, volume);
	}
}
