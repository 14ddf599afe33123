// Stands in for Unity's UnityEngine.Handheld (Unity 4 API), written for this project.
namespace UnityEngine
{
	// No device to shake or movie player: the calls are logged.
	public static class Handheld
	{
		public static void Vibrate()
		{
			Debug.Log("Handheld.Vibrate()");
		}
	}
}
