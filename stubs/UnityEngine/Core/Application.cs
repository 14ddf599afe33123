// Stand-in for Unity's UnityEngine.Application (Unity 4 API), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public sealed class Application
	{
		static int loadedLevelValue;
		static string loadedLevelNameValue = "";
		static int levelCountOverride = -1;

		internal static void Reset()
		{
			loadedLevelValue = 0;
			loadedLevelNameValue = Host.SceneName(0);
			levelCountOverride = -1;
			runInBackground = false;
			targetFrameRate = -1;
		}

		internal static void SetLoaded(int index, string name)
		{
			loadedLevelValue = index;
			loadedLevelNameValue = name;
		}

		// ---- levels ----

		public static int loadedLevel
		{
			get { return loadedLevelValue; }
		}

		public static string loadedLevelName
		{
			get { return loadedLevelNameValue; }
		}

		// settable by the host; by default the highest registered scene index + 1 (at least 1, the running level)
		public static int levelCount
		{
			get
			{
				if (levelCountOverride >= 0)
					return levelCountOverride;
				return Math.Max(Math.Max(Host.SceneCount, loadedLevelValue + 1), 1);
			}
			// Settable in this stub, unlike Unity, where levelCount is read-only.
			set { levelCountOverride = value; }
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= levelCount)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Host.RequestLoad(index);
		}

		public static void LoadLevel(string name)
		{
			int index = Host.SceneIndex(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Host.RequestLoad(index);
		}

		// ---- platform ----

		public static bool runInBackground { get; set; }

		public static int targetFrameRate { get; set; }

		// ---- browser / OS calls (logged) ----

		public static void ExternalCall(string functionName, params object[] args)
		{
			// This stub only logs the call. Unity calls the named function in the web page that
			// hosts the player.
			StringBuilder sb = new StringBuilder();
			sb.Append("ExternalCall: ").Append(functionName).Append("(");
			if (args != null)
				for (int i = 0; i < args.Length; i++)
				{
					if (i > 0)
						sb.Append(", ");
					object a = args[i];
					sb.Append(a == null ? "null" : Convert.ToString(a, CultureInfo.InvariantCulture));
				}
			sb.Append(")");
			Debug.Log(sb.ToString());
		}

		public static void ExternalEval(string script)
		{
			Debug.Log("ExternalEval: " + script);
		}
	}
}
