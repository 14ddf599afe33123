// Stands in for the geometry inside Unity's physics engine (internal helpers), written for this project.
using System;

namespace UnityEngine
{
	// Small vector and quaternion helpers for the physics and camera stand-ins. They use only the fields of
	// Vector3 and Quaternion, so the stand-in does not depend on which convenience members the math part has.
	internal static class PhysicsMath
	{
		internal const float Epsilon = 1e-6f;

		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			// v' = v + 2w(u x v) + 2u x (u x v), with u = (q.x, q.y, q.z)
			float ux = q.x, uy = q.y, uz = q.z, w = q.w;
			float cx = uy * v.z - uz * v.y;
			float cy = uz * v.x - ux * v.z;
			float cz = ux * v.y - uy * v.x;
			float ccx = uy * cz - uz * cy;
			float ccy = uz * cx - ux * cz;
			float ccz = ux * cy - uy * cx;
			return new Vector3(v.x + 2f * (w * cx + ccx), v.y + 2f * (w * cy + ccy), v.z + 2f * (w * cz + ccz));
		}

		internal static Quaternion Conjugate(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		internal static Quaternion Multiply(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		internal static Quaternion Normalize(Quaternion q)
		{
			float m = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (m < Epsilon) return new Quaternion(0f, 0f, 0f, 1f);
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		// Rotation of `radians` around the unit vector `axis`.
		internal static Quaternion AxisAngle(Vector3 axis, float radians)
		{
			float s = MathF.Sin(radians * 0.5f);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(radians * 0.5f));
		}

		// Angle in degrees between two rotations.
		internal static float AngleDegrees(Quaternion a, Quaternion b)
		{
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			float c = MathF.Min(MathF.Abs(dot), 1f);
			return 2f * MathF.Acos(c) * 57.29578f;
		}

		internal static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		internal static float Length(Vector3 v)
		{
			return MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
		}

		internal static Vector3 Normalized(Vector3 v)
		{
			float m = Length(v);
			if (m < Epsilon) return new Vector3(0f, 0f, 0f);
			return new Vector3(v.x / m, v.y / m, v.z / m);
		}

		internal static Vector3 Min(Vector3 a, Vector3 b)
		{
			return new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
		}

		internal static Vector3 Max(Vector3 a, Vector3 b)
		{
			return new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));
		}

		internal static float Get(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : (axis == 1 ? v.y : v.z);
		}

		// Absolute world scale of a transform along its own three axes (like lossyScale, from TransformPoint).
		internal static Vector3 WorldScale(Transform t)
		{
			Vector3 o = t.TransformPoint(new Vector3(0f, 0f, 0f));
			return new Vector3(
				Length(t.TransformPoint(new Vector3(1f, 0f, 0f)) - o),
				Length(t.TransformPoint(new Vector3(0f, 1f, 0f)) - o),
				Length(t.TransformPoint(new Vector3(0f, 0f, 1f)) - o));
		}

		// World axis-aligned box around a local box (center, size) of a transform. The transform is affine, so the
		// box's world corners are c +- ax +- ay +- az with ax, ay, az the images of its half edges.
		internal static void LocalBoxToWorld(Transform t, Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
		{
			float hx = size.x * 0.5f, hy = size.y * 0.5f, hz = size.z * 0.5f;
			Vector3 c = t.TransformPoint(center);
			Vector3 ax = t.TransformPoint(new Vector3(center.x + hx, center.y, center.z)) - c;
			Vector3 ay = t.TransformPoint(new Vector3(center.x, center.y + hy, center.z)) - c;
			Vector3 az = t.TransformPoint(new Vector3(center.x, center.y, center.z + hz)) - c;
			Vector3 e = new Vector3(
				MathF.Abs(ax.x) + MathF.Abs(ay.x) + MathF.Abs(az.x),
				MathF.Abs(ax.y) + MathF.Abs(ay.y) + MathF.Abs(az.y),
				MathF.Abs(ax.z) + MathF.Abs(ay.z) + MathF.Abs(az.z));
			min = new Vector3(c.x - e.x, c.y - e.y, c.z - e.z);
			max = new Vector3(c.x + e.x, c.y + e.y, c.z + e.z);
		}

		// Ray against an axis-aligned box. A ray that starts inside the box or on its surface does not hit it (as in Unity);
		// a ray running parallel to a face in the plane of that face does not hit it either (no grazing hits).
		internal static bool RayBox(Vector3 min, Vector3 max, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = new Vector3(0f, 0f, 0f);
			if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y && origin.z >= min.z && origin.z <= max.z)
				return false;
			float tmin = float.NegativeInfinity;
			float tmax = float.PositiveInfinity;
			int enterAxis = -1;
			float enterSign = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = Get(origin, axis), d = Get(dir, axis), lo = Get(min, axis), hi = Get(max, axis);
				if (MathF.Abs(d) < 1e-12f)
				{
					if (o <= lo || o >= hi) return false;
					continue;
				}
				float t1 = (lo - o) / d;
				float t2 = (hi - o) / d;
				float sign = -1f;	// entering through the min face: the normal points to -axis
				if (t1 > t2)
				{
					float tmp = t1; t1 = t2; t2 = tmp;
					sign = 1f;
				}
				if (t1 > tmin)
				{
					tmin = t1;
					enterAxis = axis;
					enterSign = sign;
				}
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmin < 0f || enterAxis < 0) return false;
			distance = tmin;
			normal = new Vector3(enterAxis == 0 ? enterSign : 0f, enterAxis == 1 ? enterSign : 0f, enterAxis == 2 ? enterSign : 0f);
			return true;
		}

		// Ray against a sphere; a ray that starts inside or on its surface does not hit it (as in Unity).
		internal static bool RaySphere(Vector3 center, float radius, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = new Vector3(0f, 0f, 0f);
			Vector3 m = origin - center;
			float c = Dot(m, m) - radius * radius;
			if (c <= 0f) return false;
			float b = Dot(m, dir);
			if (b > 0f) return false;
			float disc = b * b - c;
			if (disc < 0f) return false;
			float t = -b - MathF.Sqrt(disc);
			if (t < 0f) t = 0f;
			distance = t;
			normal = Normalized(origin + dir * t - center);
			return true;
		}

		internal static Vector3 ClosestPointOnBox(Vector3 min, Vector3 max, Vector3 p)
		{
			return new Vector3(
				MathF.Max(min.x, MathF.Min(max.x, p.x)),
				MathF.Max(min.y, MathF.Min(max.y, p.y)),
				MathF.Max(min.z, MathF.Min(max.z, p.z)));
		}

		internal static bool BoxesOverlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
		{
			return aMin.x <= bMax.x && aMax.x >= bMin.x
				&& aMin.y <= bMax.y && aMax.y >= bMin.y
				&& aMin.z <= bMax.z && aMax.z >= bMin.z;
		}
	}
}
