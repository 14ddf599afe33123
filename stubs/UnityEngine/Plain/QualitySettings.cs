// Stands in for Unity's UnityEngine.QualitySettings (Unity 4 API), written for this project.
namespace UnityEngine
{
	// The quality level is only remembered.
	public static class QualitySettings
	{
		static int level = 3;

		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index)
		{
			SetQualityLevel(index, true);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = Mathf.Clamp(index, 0, names.Length - 1);
		}
	}
}
