// Stands in for Unity's UnityEngine.Collider (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	// Base of the collider shapes. The stand-in works with world axis-aligned boxes (spheres exactly for rays).
	// A plain Collider (never added by the game) behaves as a unit box scaled by its transform.
	public class Collider : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public bool isTrigger { get; set; }

		// World bounding box; empty (zero size at the origin) when the collider is disabled or its object is
		// inactive, as Unity documents.
		public Bounds bounds
		{
			get
			{
				if (!IsLive) return new Bounds(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
				Vector3 min, max;
				GetWorldBox(out min, out max);
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// The Rigidbody on this object or on the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				Transform t = transform;
				while (t != null)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
					t = t.parent;
				}
				return null;
			}
		}

		// The point of the bounding box closest to `position` (the position itself when inside).
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Vector3 min, max;
			GetWorldBox(out min, out max);
			return PhysicsMath.ClosestPointOnBox(min, max, position);
		}

		// ---- engine side ----

		// Enabled, on an active object and not destroyed.
		internal bool IsLive
		{
			get { return _enabled && !IsDestroyed && gameObject != null && gameObject.activeInHierarchy; }
		}

		// World axis-aligned box of the shape.
		internal virtual void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			PhysicsMath.LocalBoxToWorld(transform, new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), out min, out max);
		}

		// Ray (unit direction) against the shape grown by `inflate`. Boxes, capsules and
		// meshes are their world boxes; SphereCollider overrides this with an exact sphere.
		internal virtual bool RayShape(Vector3 origin, Vector3 dir, float inflate, out float distance, out Vector3 normal)
		{
			Vector3 min, max;
			GetWorldBox(out min, out max);
			Vector3 grow = new Vector3(inflate, inflate, inflate);
			return PhysicsMath.RayBox(min - grow, max + grow, origin, dir, out distance, out normal);
		}

		// Does the shape touch the sphere (center, radius)?
		internal virtual bool OverlapsSphere(Vector3 center, float radius)
		{
			Vector3 min, max;
			GetWorldBox(out min, out max);
			Vector3 p = PhysicsMath.ClosestPointOnBox(min, max, center);
			return PhysicsMath.Length(p - center) <= radius;
		}
	}
}
