// Stands in for Unity's UnityEngine.Font (Unity 4 API), written for this project.
namespace UnityEngine
{
	// A font asset: only its name (and the material it would draw with) is kept.
	public class Font : Object
	{
		public Font()
		{
		}
	}
}
