// Stands in for no Unity type: the host's reset of the plain stand-ins' static state, written for this project.
namespace UnityEngine
{
	// For the host's Reset: puts the static settings of the plain stand-ins back to their start values.
	internal static class PlainReset
	{
		internal static void ResetState()
		{
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			SystemInfo.ResetState();
			Resources.ResetState();
			WWW.ResetState();
			ParticleEmitter.rng = new System.Random(12345);
		}
	}
}
