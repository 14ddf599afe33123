// Stands in for Unity's UnityEngine.LineRenderer (Unity 4 API), written for this project.
namespace UnityEngine
{
	// Remembers its points, widths and colors; nothing is drawn.
	public class LineRenderer : Renderer
	{
		/// <summary>
		/// Always two points, as this stub has no SetVertexCount.
		/// </summary>
		Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			positions[index] = position;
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
