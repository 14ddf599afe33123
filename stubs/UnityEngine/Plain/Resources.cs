// Stands in for Unity's UnityEngine.Resources (Unity 4 API), written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// There is no Resources folder here: Load answers with what the host registered for the path, or else
	// with a new blank asset named, as in Unity, after the path's file name. Without a type the kind is read from the path as the
	// project names its assets: ".../m_X" is a Material, "fonts/..." a Font, "sounds"/"audio" an AudioClip,
	// else a Texture2D.
	public static class Resources
	{
		static Dictionary<string, Object> registered = new Dictionary<string, Object>();

		// Stand-in extra for the host: what Load answers for this path (null to forget it).
		public static void Register(string path, Object asset)
		{
			if (asset == null)
				registered.Remove(path);
			else
				registered[path] = asset;
		}

		internal static void ResetState()
		{
			registered.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (registered.TryGetValue(path, out asset) && asset != null)
			{
				if (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(asset))
					return asset;
				return null;
			}
			Type kind = systemTypeInstance ?? KindOf(path);
			return Blank(kind, path);
		}

		static Type KindOf(string path)
		{
			string lower = path.ToLowerInvariant();
			int slash = lower.LastIndexOf('/');
			string file = slash >= 0 ? lower.Substring(slash + 1) : lower;
			if (file.StartsWith("m_")) return typeof(Material);
			if (lower.StartsWith("fonts/") || lower.Contains("/fonts/")) return typeof(Font);
			if (lower.Contains("sound") || lower.Contains("audio") || lower.Contains("music")) return typeof(AudioClip);
			return typeof(Texture2D);
		}

		static Object Blank(Type kind, string path)
		{
			Object asset;
			if (kind == typeof(Material))
				asset = new Material(Shader.Find("Diffuse"));
			else if (kind == typeof(Font))
				asset = new Font();
			else if (kind == typeof(AudioClip))
				asset = new AudioClip(path, 1f);
			else if (kind == typeof(Texture2D) || kind == typeof(Texture) || kind == typeof(Object))
				asset = new Texture2D(0, 0);
			else if (kind == typeof(Shader))
				asset = new Shader(path);
			else if (kind == typeof(AnimationClip))
				asset = new AnimationClip(path, 1f);
			else
				return null;
			int slash = path.LastIndexOf('/');
			asset.name = slash >= 0 ? path.Substring(slash + 1) : path;
			return asset;
		}

		// Nothing is cached here, so there is nothing to unload.
		public static void UnloadUnusedAssets()
		{
		}
	}
}
