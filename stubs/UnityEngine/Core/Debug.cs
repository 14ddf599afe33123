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

		public static void Log(object message, Object context)
		{
			Write(Text(message));
		}

		public static void LogWarning(object message)
		{
			Write("Warning: " + Text(message));
		}

		public static void LogWarning(object message, Object context)
		{
			Write("Warning: " + Text(message));
		}

		public static void LogError(object message)
		{
			Write("Error: " + Text(message));
		}

		public static void LogError(object message, Object context)
		{
			Write("Error: " + Text(message));
		}

		public static void LogException(Exception exception)
		{
			Write("Error: " + (exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message));
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

		public static void Break() { }

		public static bool isDebugBuild
		{
			get { return false; }
		}
	}
}
