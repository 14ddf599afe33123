// Stands in for Unity's UnityEngine.Light (Unity 4 API), written for this project.
namespace UnityEngine
{
	// A light holds its settings; nothing is lit.
	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}
}
