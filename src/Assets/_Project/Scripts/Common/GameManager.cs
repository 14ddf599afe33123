using UnityEngine;

/// <summary>
/// Plain static holder: these defaults hold until other code assigns new values.
/// </summary>
public class GameManager {

	// Helps determine the next level
	public static int LastPlayedLevelID;

	// Player Settings
	public static float AudioEffectsVolume = 1f;
	public static float MusicVolume = 1f;
	public static bool InvertJoystickAxis;
	public static float JoystickSensitivity = .5f;
	public static bool FreeLookJoystick = true;
	
}
