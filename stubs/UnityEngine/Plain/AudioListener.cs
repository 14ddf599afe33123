// Stands in for Unity's UnityEngine.AudioListener (Unity 4 API), written for this project.
namespace UnityEngine
{
	// The ears of the scene; with pause set, no AudioSource advances.
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
