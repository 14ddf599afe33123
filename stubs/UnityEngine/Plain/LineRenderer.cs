// Stands in for Unity's UnityEngine.LineRenderer (Unity 4 API), written for this project.
namespace UnityEngine
{
	// Remembers its points, widths and colors; nothing is drawn.
	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public bool useWorldSpace = true;

		public float startWidth = 1f;
		public float endWidth = 1f;
		public Color startColor = Color.white;
		public Color endColor = Color.white;

		public void SetVertexCount(int count)
		{
			if (count < 0) count = 0;
			Vector3[] next = new Vector3[count];
			System.Array.Copy(positions, next, System.Math.Min(count, positions.Length));
			positions = next;
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			positions[index] = position;
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		// Stand-in extras for the host: the points the line goes through.
		public int vertexCount
		{
			get { return positions.Length; }
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}

		// An Instantiate clone gets its own points.
		internal override void EngineCloned()
		{
			base.EngineCloned();
			positions = (Vector3[])positions.Clone();
		}
	}
}
