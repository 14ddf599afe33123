// Stands in for Unity's UnityEngine.AudioClip (Unity 4 API), written for this project.
namespace UnityEngine
{
	// A sound asset without samples: its name and how long it plays.
	public class AudioClip : Object
	{
		float _length;

		// For the host (as the inspector's asset): a clip of the given length in seconds.
		public AudioClip(string name, float length)
		{
			this.name = name;
			_length = length;
		}

		public float length
		{
			get { return _length; }
		}
	}
}
