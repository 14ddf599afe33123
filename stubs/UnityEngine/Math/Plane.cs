// Stand-in for Unity's UnityEngine.Plane (Unity 4 API), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
	// The plane of points p with Dot(normal, p) + distance == 0.
	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = Vector3.Normalize(inNormal);
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		public Vector3 normal
		{
			get { return m_Normal; }
		}

		public float distance
		{
			get { return m_Distance; }
		}

		public override string ToString()
		{
			return string.Format("(normal:({0}, {1}, {2}), distance:{3})", Mathf.Format(m_Normal.x, "F1"), Mathf.Format(m_Normal.y, "F1"), Mathf.Format(m_Normal.z, "F1"), Mathf.Format(m_Distance, "F1"));
		}
	}
}
