// Stand-in for Unity's UnityEngine.Debug (Unity 4 API), written for this project's scripts: log lines go to Host.Log.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Debug
	{
		static void Write(string line)
		{
			Host.Log.Add(line);
			if (Host.Echo)
				Console.WriteLine(line);
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message)
		{
			Write(Text(message));
		}

		public static void LogWarning(object message)
		{
			Write("Warning: " + Text(message));
		}

		public static void LogError(object message)
		{
			Write("Error: " + Text(message));
		}
	}
}
