// Stands in for Unity's UnityEngine.RaycastHit (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	// What a ray or sphere cast hit: point, surface normal, distance along the ray and the collider.
	public struct RaycastHit
	{
		Vector3 _point;
		Vector3 _normal;
		float _distance;
		Collider _collider;

		public Vector3 point { get { return _point; } }
		public Vector3 normal { get { return _normal; } }
		public float distance { get { return _distance; } }
		public Collider collider { get { return _collider; } }
		/// <summary>
		/// Collider's transform here; Unity prefers the attached Rigidbody's transform.
		/// </summary>
		public Transform transform { get { return _collider != null ? _collider.transform : null; } }
		public Rigidbody rigidbody { get { return _collider != null ? _collider.attachedRigidbody : null; } }

		internal static RaycastHit Make(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			RaycastHit hit = new RaycastHit();
			hit._collider = collider;
			hit._point = point;
			hit._normal = normal;
			hit._distance = distance;
			return hit;
		}
	}
}
