/*
 * Static event hub: each static On method raises its matching static event when it has
 * subscribers, and OnActionButton does so only while PlayerManager.state is Play.
 */
using UnityEngine;

public class EventManager : MonoBehaviour {

	/// <summary>
	/// This field is not static, so reaching it needs a reference to this component; subscribing to
	/// or raising the static events works without it.
	/// </summary>
	public EventManager Instance;

	public delegate void EventHandler ();
	public static event EventHandler onActionButton;
	public static event EventHandler onSoundVolumeChange;
	public static event EventHandler onMusicVolumeChange;
	public static event EventHandler onSettingsSensitivity;

	void Awake () {
		Instance = this;
	}
	
	public static void OnActionButton ()
	{
		if (PlayerManager.state != PlayerManager.PlayerState.Play) return; // if player is dead, or busy, cancel action event

		if (onActionButton != null) onActionButton();
	}

	public static void OnSoundVolumeChange ()
	{
		if (onSoundVolumeChange != null) onSoundVolumeChange();
	}

	public static void OnMusicVolumeChange ()
	{
		if (onMusicVolumeChange != null) onMusicVolumeChange();
	}

	public static void OnSettingsSensitivity ()
	{
		if (onSettingsSensitivity != null) onSettingsSensitivity();
	}

}
