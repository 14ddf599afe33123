// Stands in for Unity's UnityEngine.Material and UnityEngine.Shader (Unity 4 API), written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public Shader(string name)
		{
			this.name = name;
		}

		// Returns a shader carrying the asked name (there is no shader compiler here).
		public static Shader Find(string name)
		{
			return new Shader(name);
		}
	}

	// A material remembers its shader and every property set on it, by name.
	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		// The renderer this material was copied for by Renderer.material (null for an asset).
		internal Renderer owner;

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
			colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}

		// True for a property the material has been given (the host sets a material's properties
		// as the inspector would, e.g. SetFloat("_Outline", 0.005f)), and for the color.
		public bool HasProperty(string propertyName)
		{
			return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}
	}
}
