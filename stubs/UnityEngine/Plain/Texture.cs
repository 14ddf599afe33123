// Stands in for Unity's UnityEngine.Texture and UnityEngine.Texture2D (Unity 4 API), written for this project.
namespace UnityEngine
{
	// A texture is only its name and pixel size here; nothing is drawn.
	public class Texture : Object
	{
		int _width;
		int _height;

		public virtual int width
		{
			get { return _width; }
			set { _width = value; }
		}

		public virtual int height
		{
			get { return _height; }
			set { _height = value; }
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}
}
