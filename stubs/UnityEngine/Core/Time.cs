// Stand-in for Unity's UnityEngine.Time (Unity 4 API), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Time
	{
		internal static double frameTimeValue;        // scaled game time of the current frame
		internal static double fixedTimeValue;        // time of the last fixed step
		internal static double realtimeValue;         // unscaled, advanced by the host's dt
		internal static double timeSinceLevelLoadValue;
		internal static int frameCountValue;
		internal static float deltaTimeValue;
		internal static float unscaledDeltaTimeValue;
		internal static bool inFixedStep;
		static float timeScaleValue = 1f;
		static float fixedDeltaTimeValue = 0.02f;

		internal static void Reset()
		{
			frameTimeValue = 0.0;
			fixedTimeValue = 0.0;
			realtimeValue = 0.0;
			timeSinceLevelLoadValue = 0.0;
			frameCountValue = 0;
			deltaTimeValue = 0f;
			unscaledDeltaTimeValue = 0f;
			inFixedStep = false;
			timeScaleValue = 1f;
			fixedDeltaTimeValue = 0.02f;
		}

		internal static void BeginFrame(float dt)
		{
			if (dt < 0f)
				dt = 0f;
			frameCountValue++;
			unscaledDeltaTimeValue = dt;
			realtimeValue += dt;
			// deltaTime is not capped here, unlike Unity, which limits it to
			// Time.maximumDeltaTime.
			deltaTimeValue = dt * timeScaleValue;
			frameTimeValue += deltaTimeValue;
			timeSinceLevelLoadValue += deltaTimeValue;
		}

		public static float time
		{
			get { return inFixedStep ? (float)fixedTimeValue : (float)frameTimeValue; }
		}

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTimeValue : deltaTimeValue; }
		}

		public static float unscaledDeltaTime
		{
			get { return unscaledDeltaTimeValue; }
		}

		public static float fixedDeltaTime
		{
			get { return fixedDeltaTimeValue; }
		}

		public static float timeScale
		{
			get { return timeScaleValue; }
			set
			{
				// Only negative values are rejected here, while Unity also rejects values above
				// 100.
				if (value < 0f)
				{
					Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
					return;
				}
				timeScaleValue = value;
			}
		}

		public static int frameCount
		{
			get { return frameCountValue; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)realtimeValue; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)timeSinceLevelLoadValue; }
		}
	}
}
