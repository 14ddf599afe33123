// Stands in for Unity's UnityEngine.ParticleSystem (Shuriken, Unity 4 API), written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
	// Counts particles instead of drawing them. A playing system emits emissionRate particles a second
	// while enableEmission is on; each lives startLifetime seconds. A system that does not loop stops
	// emitting after duration and stops playing once its last particle is gone.
	public class ParticleSystem : Component
	{
		List<float> lives = new List<float>();
		float pending;
		bool playing;
		bool paused;
		bool awoken;

		public bool playOnAwake = true;
		public bool loop = true;
		public float duration = 5f;
		public float emissionRate = 10f;
		public float startLifetime = 5f;
		public bool enableEmission = true;
		public float time;

		// Stand-in extra for the host: every particle emitted since the system was made.
		public int emittedCount { get; private set; }

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			awoken = true;
			if (!playing)
				time = 0f;
			playing = true;
			paused = false;
			if (withChildren)
				foreach (ParticleSystem child in Children())
					child.Play(false);
		}

		// Stops emitting; particles already out live on.
		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			awoken = true;
			playing = false;
			paused = false;
			pending = 0f;
			if (withChildren)
				foreach (ParticleSystem child in Children())
					child.Stop(false);
		}

		public void Pause()
		{
			Pause(true);
		}

		public void Pause(bool withChildren)
		{
			awoken = true;
			paused = true;
			if (withChildren)
				foreach (ParticleSystem child in Children())
					child.Pause(false);
		}

		// Emits count particles at once, playing or not.
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				lives.Add(startLifetime);
				emittedCount++;
			}
		}

		IEnumerable<ParticleSystem> Children()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
				if ((object)p != (object)this)
					yield return p;
		}

		internal override void EngineUpdate()
		{
			if (!awoken)
			{
				awoken = true;
				if (playOnAwake)
					Play(false);
			}
			if (paused) return;
			float dt = Time.deltaTime;
			for (int i = lives.Count - 1; i >= 0; i--)
			{
				lives[i] -= dt;
				if (lives[i] <= 0f) lives.RemoveAt(i);
			}
			if (!playing) return;
			bool emitting = loop || time < duration;
			time += dt;
			if (!loop && time >= duration)
			{
				dt -= time - duration;
				time = duration;
			}
			if (emitting && enableEmission && dt > 0f)
			{
				pending += emissionRate * dt;
				int n = (int)pending;
				pending -= n;
				Emit(n);
			}
			else if (!enableEmission)
			{
				pending = 0f;
			}
			if (!loop && time >= duration && lives.Count == 0)
				playing = false;
			if (loop && duration > 0f && time >= duration)
				time -= duration;
		}

		// An Instantiate clone starts without particles of its own.
		internal override void EngineCloned()
		{
			base.EngineCloned();
			lives = new List<float>();
			pending = 0f;
			emittedCount = 0;
		}
	}
}
