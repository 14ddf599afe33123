// Stands in for Unity's UnityEngine.Rigidbody, ForceMode and RigidbodyConstraints (Unity 4 API), written for this project's scripts.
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

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	// A body moved by Physics.Simulate: gravity, linear drag, velocity and angular velocity (no collision response,
	// no friction, no joints). Continuous forces (Force, Acceleration) are gathered and applied at the next physics
	// step; instant ones (Impulse, VelocityChange) change the velocity at once. Kinematic bodies ignore forces.
	// Torques use the mass as the moment of inertia.
	public class Rigidbody : Component
	{
		Vector3 _velocity;
		Vector3 _angularVelocity;
		float _mass = 1f;
		bool _sleeping;
		bool _freezeRotation;
		RigidbodyConstraints _constraints;

		// Pending velocity changes from continuous forces, per second (applied as * dt at the next step).
		internal Vector3 pendingAcceleration;
		internal Vector3 pendingAngularAcceleration;

		public Vector3 velocity
		{
			get { return _velocity; }
			set { _velocity = value; _sleeping = false; }
		}

		public Vector3 angularVelocity
		{
			get { return _angularVelocity; }
			set { _angularVelocity = value; _sleeping = false; }
		}

		public float mass
		{
			get { return _mass; }
			set { _mass = value > 1e-7f ? value : 1e-7f; }
		}

		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;

		public bool freezeRotation
		{
			get { return _freezeRotation; }
			set
			{
				_freezeRotation = value;
				if (value) _constraints |= RigidbodyConstraints.FreezeRotation;
				else _constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}

		public RigidbodyConstraints constraints
		{
			get { return _constraints; }
			set
			{
				_constraints = value;
				_freezeRotation = (value & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
			}
		}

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

		public void AddRelativeForce(Vector3 force)
		{
			AddRelativeForce(force, ForceMode.Force);
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode)
		{
			AddForce(PhysicsMath.Rotate(transform.rotation, force), mode);
		}

		public void AddTorque(Vector3 torque)
		{
			AddTorque(torque, ForceMode.Force);
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic) return;
			_sleeping = false;
			switch (mode)
			{
				case ForceMode.Force: pendingAngularAcceleration += torque / _mass; break;
				case ForceMode.Acceleration: pendingAngularAcceleration += torque; break;
				case ForceMode.Impulse: _angularVelocity += torque / _mass; break;
				case ForceMode.VelocityChange: _angularVelocity += torque; break;
			}
		}

		// A force at a world point: the force itself, plus the torque (point - center) x force.
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForceAtPosition(force, position, ForceMode.Force);
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			if (isKinematic) return;
			AddForce(force, mode);
			AddTorque(PhysicsMath.Cross(position - transform.position, force), mode);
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

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		public void Sleep()
		{
			_sleeping = true;
			_velocity = new Vector3(0f, 0f, 0f);
			_angularVelocity = new Vector3(0f, 0f, 0f);
			pendingAcceleration = new Vector3(0f, 0f, 0f);
			pendingAngularAcceleration = new Vector3(0f, 0f, 0f);
		}

		public void WakeUp()
		{
			_sleeping = false;
		}

		public bool IsSleeping()
		{
			return _sleeping;
		}

		// ---- engine side (Physics.Simulate) ----

		internal bool Simulated
		{
			get { return !isKinematic && !_sleeping; }
		}

		// New velocities for a step of dt: gathered forces, gravity, drag, then the constraints.
		internal void IntegrateVelocity(float dt, Vector3 gravity)
		{
			_velocity += pendingAcceleration * dt;
			_angularVelocity += pendingAngularAcceleration * dt;
			pendingAcceleration = new Vector3(0f, 0f, 0f);
			pendingAngularAcceleration = new Vector3(0f, 0f, 0f);
			if (useGravity) _velocity += gravity * dt;
			_velocity *= MathF.Max(0f, 1f - drag * dt);
			_angularVelocity *= MathF.Max(0f, 1f - angularDrag * dt);
			RigidbodyConstraints c = _constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) _velocity.x = 0f;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) _velocity.y = 0f;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) _velocity.z = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) _angularVelocity.x = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) _angularVelocity.y = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) _angularVelocity.z = 0f;
		}

		internal Vector3 AngularVelocityRaw
		{
			get { return _angularVelocity; }
		}
	}
}
