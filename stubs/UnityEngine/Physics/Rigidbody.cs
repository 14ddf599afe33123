// Stands in for Unity's UnityEngine.Rigidbody and ForceMode (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	// A body moved by Physics.Simulate: gravity, linear drag, velocity and angular velocity (no collision response,
	// no friction, no joints). Continuous forces (Force, Acceleration) are gathered and applied at the next physics
	// step; instant ones (Impulse, VelocityChange) change the velocity at once. Kinematic bodies ignore forces.
	public class Rigidbody : Component
	{
		Vector3 _velocity;
		Vector3 _angularVelocity;
		float _mass = 1f;
		bool _sleeping;

		// Pending velocity changes from continuous forces, per second (applied as * dt at the next step).
		internal Vector3 pendingAcceleration;
		internal Vector3 pendingAngularAcceleration;

		public Vector3 velocity
		{
			get { return _velocity; }
			set { _velocity = value; _sleeping = false; }
		}

		public float mass
		{
			get { return _mass; }
		}

		public float drag { get; }
		public float angularDrag { get; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; } = true;

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			_sleeping = false;
			switch (mode)
			{
				case ForceMode.Force: pendingAcceleration += force / _mass; break;
				case ForceMode.Acceleration: pendingAcceleration += force; break;
				case ForceMode.Impulse: _velocity += force / _mass; break;
				case ForceMode.VelocityChange: _velocity += force; break;
			}
		}

		// As Unity: the force points from the explosion (moved down by upwardsModifier) to the body and falls off
		// linearly to zero at `explosionRadius` (0 = no fall-off); the distance is measured to the closest point
		// of the body's collider bounds (its position when it has no collider). Nothing beyond the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			if (isKinematic) return;
			Vector3 center = transform.position;
			Vector3 closest = center;
			Collider col = GetComponent<Collider>();
			if (col != null && col.IsLive) closest = col.ClosestPointOnBounds(explosionPosition);
			float distance = PhysicsMath.Length(closest - explosionPosition);
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			Vector3 source = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
			Vector3 dir = PhysicsMath.Normalized(center - source);
			if (PhysicsMath.Length(dir) < 0.5f) dir = new Vector3(0f, 1f, 0f);
			AddForce(dir * (explosionForce * scale), mode);
		}

		// ---- engine side (Physics.Simulate) ----

		internal bool Simulated
		{
			get { return !isKinematic && !_sleeping; }
		}

		// New velocities for a step of dt: gathered forces, gravity, then drag.
		internal void IntegrateVelocity(float dt, Vector3 gravity)
		{
			_velocity += pendingAcceleration * dt;
			_angularVelocity += pendingAngularAcceleration * dt;
			pendingAcceleration = new Vector3(0f, 0f, 0f);
			pendingAngularAcceleration = new Vector3(0f, 0f, 0f);
			if (useGravity) _velocity += gravity * dt;
			_velocity *= MathF.Max(0f, 1f - drag * dt);
			_angularVelocity *= MathF.Max(0f, 1f - angularDrag * dt);
		}

		internal Vector3 AngularVelocityRaw
		{
			get { return _angularVelocity; }
		}
	}
}
