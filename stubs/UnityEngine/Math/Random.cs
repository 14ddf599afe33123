// Stand-in for Unity's UnityEngine.Random (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	// Static random numbers. Setting seed restarts the sequence, so the same seed gives the same numbers.
	public sealed class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		Random()
		{
		}

		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_Rng = new System.Random(value);
			}
		}

		// Reseeds with a fresh time-based seed (tests set seed afterwards to be repeatable).
		internal static void ResetState()
		{
			seed = Environment.TickCount;
		}

		// A float in [0, 1], both ends included.
		public static float value
		{
			get { return s_Rng.Next(0x1000001) / 16777216f; }
		}

		// min <= result <= max.
		public static float Range(float min, float max)
		{
			float t = value;
			float r = min + (max - min) * t;
			if (min <= max)
				return Mathf.Clamp(r, min, max);
			return Mathf.Clamp(r, max, min);
		}

		// min <= result < max (max excluded); min when min == max; max < result <= min when max < min.
		public static int Range(int min, int max)
		{
			if (min < max)
				return (int)(min + (long)(s_Rng.NextDouble() * ((long)max - min)));
			if (min > max)
				return (int)(min - (long)(s_Rng.NextDouble() * ((long)min - max)));
			return min;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Signed(), Signed(), Signed());
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(Signed(), Signed());
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Signed(), Signed(), Signed());
					float sqr = p.sqrMagnitude;
					if (sqr <= 1f && sqr > 1E-04f)
						return p / (float)Math.Sqrt(sqr);
				}
			}
		}

		// A uniformly distributed random rotation.
		public static Quaternion rotation
		{
			get
			{
				double u1 = s_Rng.NextDouble(), u2 = s_Rng.NextDouble(), u3 = s_Rng.NextDouble();
				double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
				return new Quaternion(
					(float)(a * Math.Sin(2.0 * Math.PI * u2)),
					(float)(a * Math.Cos(2.0 * Math.PI * u2)),
					(float)(b * Math.Sin(2.0 * Math.PI * u3)),
					(float)(b * Math.Cos(2.0 * Math.PI * u3)));
			}
		}

		public static Quaternion rotationUniform
		{
			get { return rotation; }
		}

		static float Signed()
		{
			return (float)(s_Rng.NextDouble() * 2.0 - 1.0);
		}
	}
}
