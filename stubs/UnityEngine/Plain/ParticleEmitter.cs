// Stands in for Unity's legacy UnityEngine.ParticleEmitter (Unity 4 API), written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
	// Counts particles instead of drawing them: each particle lives for its energy (seconds),
	// and while emit is on the emitter emits between minEmission and maxEmission particles a second.
	public class ParticleEmitter : Component
	{
		// Particle randomness has its own generator so the game's Random.seed sequence stays untouched.
		internal static System.Random rng = new System.Random(12345);

		List<float> lives = new List<float>();
		float pending;
		bool _enabled = true;

		public bool emit = true;
		public float minEmission = 50f;
		public float maxEmission = 50f;
		public float minEnergy = 3f;
		public float maxEnergy = 3f;
		public float minSize = 0.1f;
		public Vector3 localVelocity = Vector3.zero;

		// Stand-in extra for the host: every particle emitted since the emitter was made.
		public int emittedCount { get; private set; }

		// Emits a burst of minEmission..maxEmission particles.
		public void Emit()
		{
			Emit((int)Mathf.Round(Between(minEmission, maxEmission)));
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
				Add(Between(minEnergy, maxEnergy));
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			// Only the energy is kept; unlike Unity, position, velocity, size and color are
			// ignored.
			Add(energy);
		}

		void Add(float energy)
		{
			lives.Add(energy);
			emittedCount++;
		}

		static float Between(float min, float max)
		{
			if (max <= min) return min;
			return min + (float)rng.NextDouble() * (max - min);
		}

		internal override void EngineUpdate()
		{
			if (!_enabled) return;
			float dt = Time.deltaTime;
			for (int i = lives.Count - 1; i >= 0; i--)
			{
				lives[i] -= dt;
				if (lives[i] <= 0f) lives.RemoveAt(i);
			}
			if (emit)
			{
				pending += Between(minEmission, maxEmission) * dt;
				int n = (int)pending;
				pending -= n;
				Emit(n);
			}
			else
			{
				pending = 0f;
			}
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
