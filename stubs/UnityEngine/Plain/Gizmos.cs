// Stands in for Unity's UnityEngine.Gizmos (Unity 4 API), written for this project.
namespace UnityEngine
{
	// Editor drawing: nothing to draw here.
	public static class Gizmos
	{
		public static Color color = Color.white;
	}
}
