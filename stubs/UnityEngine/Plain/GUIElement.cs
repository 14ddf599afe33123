// Stands in for Unity's UnityEngine.GUIElement, GUITexture and GUIText (Unity 4 API), written for this project.
namespace UnityEngine
{
	// A screen-space element placed as Unity places GUI elements: the transform's x and y are viewport
	// coordinates (0..1) and its scale x and y a fraction of the screen size.
	public class GUIElement : Behaviour
	{
		// The pixel inset, relative to the anchor point; GUITexture has one, GUIText only a pixel offset.
		internal virtual Rect PixelRect
		{
			get { return new Rect(0f, 0f, 0f, 0f); }
		}

		public Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			Vector3 s = transform.lossyScale;
			Rect inset = PixelRect;
			float w = Screen.width;
			float h = Screen.height;
			return new Rect(p.x * w + inset.x, p.y * h + inset.y, s.x * w + inset.width, s.y * h + inset.height);
		}

		// Is the screen point (pixels, origin bottom left) inside the element?
		public bool HitTest(Vector3 screenPosition)
		{
			Rect r = GetScreenRect();
			float xMin = Mathf.Min(r.x, r.x + r.width);
			float xMax = Mathf.Max(r.x, r.x + r.width);
			float yMin = Mathf.Min(r.y, r.y + r.height);
			float yMax = Mathf.Max(r.y, r.y + r.height);
			return screenPosition.x >= xMin && screenPosition.x < xMax
				&& screenPosition.y >= yMin && screenPosition.y < yMax;
		}
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		internal override Rect PixelRect
		{
			get { return pixelInset; }
		}
	}

	public class GUIText : GUIElement
	{
		public Material material;
		public Font font;
		public Vector2 pixelOffset;
	}
}
