// Stands in for Unity's UnityEngine.CharacterController and CollisionFlags (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Above = 2,
		Below = 4
	}

	// An upright capsule (center, radius, height; its world box does not turn with the transform).
	// Move moves the transform without colliding sideways or upwards; a motion that does not go up stops on
	// the top of the first solid collider (enabled, not a trigger, not in the controller's own hierarchy, not
	// ignored through Physics.IgnoreCollision) found by a ray straight down from the controller's center, which
	// sets CollisionFlags.Below. A surface between the bottom and the center lifts the controller
	// onto it (like a step).
	public class CharacterController : Collider
	{
		Vector3 _velocity;
		CollisionFlags _collisionFlags;

		public Vector3 center { get; } = new Vector3(0f, 0f, 0f);
		public float radius { get; } = 0.5f;
		public float height { get; set; } = 2f;
		public float slopeLimit { get; set; } = 45f;

		public Vector3 velocity
		{
			get { return _velocity; }
		}

		public CollisionFlags Move(Vector3 motion)
		{
			Transform t = transform;
			Vector3 oldPos = t.position;
			Vector3 min, max;
			GetWorldBox(out min, out max);
			float centerY = (min.y + max.y) * 0.5f;
			float bottomOffset = oldPos.y - min.y;	// from the bottom of the capsule up to the transform position
			Vector3 newPos = oldPos + motion;
			CollisionFlags flags = CollisionFlags.None;

			if (motion.y <= 0f)
			{
				Vector3 probe = new Vector3((min.x + max.x) * 0.5f + motion.x, centerY, (min.z + max.z) * 0.5f + motion.z);
				float targetBottom = min.y + motion.y;
				float reach = centerY - targetBottom;
				float groundY;
				if (reach >= 0f && Physics.GroundBelow(this, probe, reach + 1e-4f, out groundY))
				{
					newPos.y = groundY + bottomOffset;
					flags |= CollisionFlags.Below;
				}
			}

			t.position = newPos;
			_collisionFlags = flags;
			float dt = Time.deltaTime;
			_velocity = dt > 0f ? (newPos - oldPos) / dt : new Vector3(0f, 0f, 0f);
			return flags;
		}

		internal override void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			Transform t = transform;
			Vector3 c = t.TransformPoint(center);
			Vector3 s = PhysicsMath.WorldScale(t);
			float r = MathF.Abs(radius) * MathF.Max(s.x, s.z);
			float half = MathF.Max(MathF.Abs(height) * 0.5f * s.y, r);
			Vector3 e = new Vector3(r, half, r);
			min = c - e;
			max = c + e;
		}
	}
}
