// Stand-in for Unity's UnityEngine.Quaternion (Unity 4 API), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
	// Unity's conventions: left-handed axes (+X right, +Y up, +Z forward), angles in degrees,
	// Euler(x, y, z) rotates about Z first, then X, then Y (q = Y * X * Z).
	public struct Quaternion
	{
		public const float kEpsilon = 1E-06f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public Vector3 eulerAngles
		{
			get { return ToEuler(this); }
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			Vector3 result;
			result.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			result.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
			result.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
			return result;
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			const double d2r = Math.PI / 180.0 * 0.5;
			double cx = Math.Cos(x * d2r), sx = Math.Sin(x * d2r);
			double cy = Math.Cos(y * d2r), sy = Math.Sin(y * d2r);
			double cz = Math.Cos(z * d2r), sz = Math.Sin(z * d2r);
			// qY * qX * qZ
			double qx = cy * sx * cz + sy * cx * sz;
			double qy = sy * cx * cz - cy * sx * sz;
			double qz = cy * cx * sz - sy * sx * cz;
			double qw = cy * cx * cz + sy * sx * sz;
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		static Vector3 ToEuler(Quaternion q)
		{
			double x = q.x, y = q.y, z = q.z, w = q.w;
			double n = x * x + y * y + z * z + w * w;
			if (n < 1E-12)
				return Vector3.zero;
			double s = 2.0 / n;
			double m00 = 1.0 - s * (y * y + z * z);
			double m02 = s * (x * z + w * y);
			double m10 = s * (x * y + w * z);
			double m11 = 1.0 - s * (x * x + z * z);
			double m12 = s * (y * z - w * x);
			double m20 = s * (x * z - w * y);
			double m22 = 1.0 - s * (x * x + y * y);
			double ex, ey, ez;
			double cosX = Math.Sqrt(m10 * m10 + m11 * m11);
			ex = Math.Atan2(-m12, cosX);
			if (cosX < 1E-06)
			{
				// Gimbal lock (pitch of +-90 degrees): the roll is folded into the yaw.
				ey = Math.Atan2(-m20, m00);
				ez = 0.0;
			}
			else
			{
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			const double r2d = 180.0 / Math.PI;
			return new Vector3(WrapAngle(ex * r2d), WrapAngle(ey * r2d), WrapAngle(ez * r2d));
		}

		static float WrapAngle(double degrees)
		{
			double a = degrees % 360.0 + 0.0;
			if (a < 0.0)
				a += 360.0;
			float f = (float)a;
			if (f >= 360f)
				f = 0f;
			return f;
		}

		// The rotation whose +Z axis points along forward and whose +Y axis is as close to upwards as possible.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 zAxis = forward.normalized;
			// A zero forward gives identity silently here, while Unity also logs that the look
			// rotation viewing vector is zero.
			if (zAxis.sqrMagnitude < 0.5f)
				return identity;
			Vector3 xAxis = Vector3.Cross(upwards, zAxis);
			float xMag = xAxis.magnitude;
			if (xMag < Vector3.kEpsilon)
				return FromToRotation(Vector3.forward, zAxis);
			xAxis = xAxis / xMag;
			Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
			return FromBasis(xAxis, yAxis, zAxis);
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		// Quaternion of the rotation matrix whose columns are the orthonormal axes x, y, z.
		internal static Quaternion FromBasis(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
		{
			double m00 = xAxis.x, m10 = xAxis.y, m20 = xAxis.z;
			double m01 = yAxis.x, m11 = yAxis.y, m21 = yAxis.z;
			double m02 = zAxis.x, m12 = zAxis.y, m22 = zAxis.z;
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
		}

		// The shortest-arc rotation that turns the direction fromDirection into toDirection.
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized;
			Vector3 b = toDirection.normalized;
			if (a.sqrMagnitude < 0.5f || b.sqrMagnitude < 0.5f)
				return identity;
			float dot = Vector3.Dot(a, b);
			if (dot >= 1f - kEpsilon)
				return identity;
			if (dot <= -1f + kEpsilon)
			{
				Vector3 axis = Vector3.AnyPerpendicular(a);
				return new Quaternion(axis.x, axis.y, axis.z, 0f);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalized(new Quaternion(c.x, c.y, c.z, 1f + dot));
		}

		public static Quaternion Slerp(Quaternion from, Quaternion to, float t)
		{
			return SlerpUnclamped(from, to, Mathf.Clamp01(t));
		}

		static Quaternion SlerpUnclamped(Quaternion from, Quaternion to, float t)
		{
			double dot = (double)from.x * to.x + (double)from.y * to.y + (double)from.z * to.z + (double)from.w * to.w;
			double sign = 1.0;
			if (dot < 0.0)
			{
				dot = -dot;
				sign = -1.0;
			}
			double k0, k1;
			if (dot > 0.9995)
			{
				k0 = 1.0 - t;
				k1 = t;
			}
			else
			{
				double theta = Math.Acos(dot);
				double sinTheta = Math.Sin(theta);
				k0 = Math.Sin((1.0 - t) * theta) / sinTheta;
				k1 = Math.Sin(t * theta) / sinTheta;
			}
			k1 *= sign;
			Quaternion q = new Quaternion(
				(float)(from.x * k0 + to.x * k1),
				(float)(from.y * k0 + to.y * k1),
				(float)(from.z * k0 + to.z * k1),
				(float)(from.w * k0 + to.w * k1));
			return Normalized(q);
		}

		public static Quaternion Lerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			float s = Dot(from, to) < 0f ? -1f : 1f;
			Quaternion q = new Quaternion(
				from.x + (to.x * s - from.x) * t,
				from.y + (to.y * s - from.y) * t,
				from.z + (to.z * s - from.z) * t,
				from.w + (to.w * s - from.w) * t);
			return Normalized(q);
		}

		static Quaternion Normalized(Quaternion q)
		{
			double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
			if (n < 1E-12)
				return identity;
			return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
		}

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
				return false;
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return ToString("F1");
		}

		public string ToString(string format)
		{
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3})",
				Mathf.Format(x, format), Mathf.Format(y, format), Mathf.Format(z, format), Mathf.Format(w, format));
		}
	}
}
