// Stands in for Unity's UnityEngine.BoxCollider (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	// A box (center, size in local space); the stand-in uses the world axis-aligned box around it.
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = new Vector3(0f, 0f, 0f);
		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

		internal override void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			PhysicsMath.LocalBoxToWorld(transform, center, size, out min, out max);
		}
	}
}
