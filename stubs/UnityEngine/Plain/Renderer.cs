// Stands in for Unity's UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer (Unity 4 API), written for this project.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _shared;
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		// As in Unity, reading material gives this renderer its own copy of the shared material
		// (named "<name> (Instance)") unless the material already is a copy made for this renderer;
		// a renderer without any material gets a default one.
		public Material material
		{
			get
			{
				if (_shared != null && (object)_shared.owner == (object)this)
					return _shared;
				if (_shared == null)
				{
					_shared = new Material(Shader.Find("Diffuse"));
					_shared.name = "Default-Diffuse";
				}
				Material copy = new Material(_shared);
				copy.name = _shared.name + " (Instance)";
				copy.owner = this;
				_shared = copy;
				return copy;
			}
			set { _shared = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
