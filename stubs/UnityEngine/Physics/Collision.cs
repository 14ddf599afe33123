// Stands in for Unity's UnityEngine.Collision and UnityEngine.ContactPoint (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	// One contact between two colliders, seen from the receiver: the normal points out of the other collider.
	public struct ContactPoint
	{
		Vector3 _point;
		Vector3 _normal;
		Collider _thisCollider;
		Collider _otherCollider;

		public Vector3 point { get { return _point; } }
		public Vector3 normal { get { return _normal; } }

		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			_point = point;
			_normal = normal;
			_thisCollider = thisCollider;
			_otherCollider = otherCollider;
		}
	}

	// What OnCollisionEnter receives: the other collider (and its object, transform, rigidbody), the velocity of
	// the other body relative to the receiver, and the contact points.
	public class Collision
	{
		Collider _collider;
		Vector3 _relativeVelocity;
		ContactPoint[] _contacts;

		internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint[] contacts)
		{
			_collider = other;
			_relativeVelocity = relativeVelocity;
			_contacts = contacts;
		}

		public Collider collider { get { return _collider; } }

		public ContactPoint[] contacts { get { return _contacts; } }
	}
}
