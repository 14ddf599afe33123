// Stands in for Unity's UnityEngine.SphereCollider (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	// A sphere (center in local space, radius scaled by the largest world scale axis), tested exactly.
	public class SphereCollider : Collider
	{
		public Vector3 center { get; } = new Vector3(0f, 0f, 0f);
		public float radius { get; } = 0.5f;

		internal Vector3 WorldCenter
		{
			get { return transform.TransformPoint(center); }
		}

		internal float WorldRadius
		{
			get
			{
				Vector3 s = PhysicsMath.WorldScale(transform);
				return MathF.Abs(radius) * MathF.Max(s.x, MathF.Max(s.y, s.z));
			}
		}

		internal override void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c = WorldCenter;
			float r = WorldRadius;
			Vector3 e = new Vector3(r, r, r);
			min = c - e;
			max = c + e;
		}

		internal override bool RayShape(Vector3 origin, Vector3 dir, float inflate, out float distance, out Vector3 normal)
		{
			return PhysicsMath.RaySphere(WorldCenter, WorldRadius + inflate, origin, dir, out distance, out normal);
		}

		internal override bool OverlapsSphere(Vector3 c, float r)
		{
			return PhysicsMath.Length(c - WorldCenter) <= r + WorldRadius;
		}
	}
}
