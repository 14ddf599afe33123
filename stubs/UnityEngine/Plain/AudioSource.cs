// Stands in for Unity's UnityEngine.AudioSource (Unity 4 API), written for this project.
namespace UnityEngine
{
	// Plays no sound, but keeps the playing state: Play() plays the clip for its length in real time
	// (as audio does, whatever Time.timeScale is), or forever when loop is on; AudioListener.pause holds it.
	public class AudioSource : Behaviour
	{
		bool playing;
		bool paused;
		bool awoken;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;

		// Playing position in seconds.
		public float time;

		// Stand-in extras for the host: how many times Play()/PlayOneShot() were called, and the last one-shot clip.
		public int playCount { get; private set; }
		public int oneShotCount { get; private set; }
		public AudioClip lastOneShotClip { get; private set; }

		public bool isPlaying
		{
			get { return playing && !paused && enabled && gameObject.activeInHierarchy; }
		}

		// Without a clip there is nothing to play (the call is still counted).
		public void Play()
		{
			awoken = true;
			playCount++;
			if (clip == null)
				return;
			playing = true;
			paused = false;
			time = 0f;
		}

		public void Stop()
		{
			awoken = true;
			playing = false;
			paused = false;
			time = 0f;
		}

		public void Pause()
		{
			if (playing)
				paused = true;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			lastOneShotClip = clip;
			oneShotCount++;
		}

		// The first update of an active source with playOnAwake plays its clip, as Unity does on load.
		internal override void EngineUpdate()
		{
			if (!awoken)
			{
				awoken = true;
				if (playOnAwake && clip != null)
				{
					Play();
					return;
				}
			}
			float dt = Time.unscaledDeltaTime;
			if (!playing || paused || AudioListener.pause || dt <= 0f)
				return;
			time += dt * Mathf.Abs(pitch);
			float length = clip != null ? clip.length : 0f;
			if (time < length)
				return;
			if (!loop)
				Stop();
			else if (length > 0f)
				time %= length;
		}
	}
}
