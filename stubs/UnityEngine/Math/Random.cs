// Stand-in for Unity's UnityEngine.Random (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	// Static random numbers. Setting seed restarts the sequence, so the same seed gives the same numbers.
	public sealed class Random
	{
		static int s_Seed = Environment.TickCount;
		/// <summary>
		/// Built on System.Random, so a seed gives other numbers than Unity's generator.
		/// </summary>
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

		static float Signed()
		{
			return (float)(s_Rng.NextDouble() * 2.0 - 1.0);
		}
	}
}
