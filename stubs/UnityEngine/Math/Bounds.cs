// Stand-in for Unity's UnityEngine.Bounds (Unity 4 API), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
	// An axis-aligned bounding box.
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		/// <summary>
		/// center and extents have no setters here, unlike Unity, where both can be assigned.
		/// </summary>
		public Vector3 center
		{
			get { return m_Center; }
		}

		public Vector3 extents
		{
			get { return m_Extents; }
		}

		public override bool Equals(object other)
		{
			if (!(other is Bounds))
				return false;
			Bounds b = (Bounds)other;
			return center.Equals(b.center) && extents.Equals(b.extents);
		}

		public override int GetHashCode()
		{
			return center.GetHashCode() ^ (extents.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_Center, m_Extents);
		}
	}
}
