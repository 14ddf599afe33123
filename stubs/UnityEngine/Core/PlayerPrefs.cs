// Stand-in for Unity's UnityEngine.PlayerPrefs (Unity 4 API), written for this project's scripts: an in-memory store saved to $PLAYERPREFS_DIR/PlayerPrefs.txt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static bool loaded;

		// the folder from PLAYERPREFS_DIR (default ~/.config/unity-standin)
		internal static string Folder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity-standin");
				return dir;
			}
		}

		static string FilePath
		{
			get { return Path.Combine(Folder, "PlayerPrefs.txt"); }
		}

		static void EnsureLoaded()
		{
			if (!loaded)
				Reload();
		}

		// forgets the memory and reads the file again
		internal static void Reload()
		{
			loaded = true;
			values.Clear();
			string path = FilePath;
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				if (line.Length == 0)
					continue;
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				string raw = Unescape(parts[2]);
				switch (parts[0])
				{
					case "int":
						int i;
						if (int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
							values[key] = i;
						break;
					case "float":
						float f;
						if (float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
							values[key] = f;
						break;
					case "string":
						values[key] = raw;
						break;
				}
			}
		}

		static string Escape(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in s)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\t': sb.Append("\\t"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					switch (n)
					{
						case 't': sb.Append('\t'); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						default: sb.Append(n); break;
					}
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Values reach the file only when this is called; Unity also writes its preferences by
		/// itself when the application quits, which this stub never does.
		/// </summary>
		public static void Save()
		{
			EnsureLoaded();
			Directory.CreateDirectory(Folder);
			List<string> keys = new List<string>(values.Keys);
			keys.Sort(StringComparer.Ordinal);
			StringBuilder sb = new StringBuilder();
			foreach (string key in keys)
			{
				object v = values[key];
				string type;
				string raw;
				if (v is int)
				{
					type = "int";
					raw = ((int)v).ToString(CultureInfo.InvariantCulture);
				}
				else if (v is float)
				{
					type = "float";
					raw = ((float)v).ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					type = "string";
					raw = (string)v;
				}
				sb.Append(type).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(raw)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		public static void SetInt(string key, int value)
		{
			EnsureLoaded();
			values[key] = value;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			EnsureLoaded();
			object v;
			if (key != null && values.TryGetValue(key, out v) && v is int)
				return (int)v;
			return defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			EnsureLoaded();
			values[key] = value;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			EnsureLoaded();
			object v;
			if (key != null && values.TryGetValue(key, out v) && v is float)
				return (float)v;
			return defaultValue;
		}

		public static bool HasKey(string key)
		{
			EnsureLoaded();
			return key != null && values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			EnsureLoaded();
			if (key != null)
				values.Remove(key);
		}

		public static void DeleteAll()
		{
			EnsureLoaded();
			values.Clear();
		}
	}
}
