// Stands in for Unity's UnityEngine.CapsuleCollider (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	// A capsule (center, radius, height along `direction`: 0 = X, 1 = Y, 2 = Z, in local space); the stand-in uses
	// the world axis-aligned box around it.
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; } = new Vector3(0f, 0f, 0f);
		public float radius { get; } = 0.5f;
		public float height { get; } = 2f;
		public int direction { get; } = 1;

		internal override void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			float r = MathF.Abs(radius);
			float half = MathF.Max(MathF.Abs(height) * 0.5f, r);
			Vector3 size = new Vector3(
				direction == 0 ? half * 2f : r * 2f,
				direction == 1 ? half * 2f : r * 2f,
				direction == 2 ? half * 2f : r * 2f);
			PhysicsMath.LocalBoxToWorld(transform, center, size, out min, out max);
		}
	}
}
