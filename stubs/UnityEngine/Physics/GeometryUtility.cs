// Stands in for Unity's UnityEngine.GeometryUtility (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	public static class GeometryUtility
	{
		// The six planes of the camera's view frustum, in Unity's order: left, right, bottom, top, near, far.
		// Normals point into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Quaternion rot = t.rotation;
			Vector3 pos = t.position;
			Vector3 forward = PhysicsMath.Rotate(rot, new Vector3(0f, 0f, 1f));
			float a = camera.aspect;
			Vector3[] localNormals = new Vector3[4];
			Vector3[] localPoints = new Vector3[4];
			if (camera.orthographic)
			{
				float h = camera.orthographicSize, w = h * a;
				localNormals[0] = new Vector3(1f, 0f, 0f); localPoints[0] = new Vector3(-w, 0f, 0f);
				localNormals[1] = new Vector3(-1f, 0f, 0f); localPoints[1] = new Vector3(w, 0f, 0f);
				localNormals[2] = new Vector3(0f, 1f, 0f); localPoints[2] = new Vector3(0f, -h, 0f);
				localNormals[3] = new Vector3(0f, -1f, 0f); localPoints[3] = new Vector3(0f, h, 0f);
			}
			else
			{
				float tv = camera.TanHalfFov, th = tv * a;
				// x = -th * z is the left side: inside when x + th * z > 0, and so on.
				localNormals[0] = PhysicsMath.Normalized(new Vector3(1f, 0f, th));
				localNormals[1] = PhysicsMath.Normalized(new Vector3(-1f, 0f, th));
				localNormals[2] = PhysicsMath.Normalized(new Vector3(0f, 1f, tv));
				localNormals[3] = PhysicsMath.Normalized(new Vector3(0f, -1f, tv));
				for (int i = 0; i < 4; i++) localPoints[i] = new Vector3(0f, 0f, 0f);
			}
			Plane[] planes = new Plane[6];
			for (int i = 0; i < 4; i++)
				planes[i] = new Plane(PhysicsMath.Rotate(rot, localNormals[i]), pos + PhysicsMath.Rotate(rot, localPoints[i]));
			planes[4] = new Plane(forward, pos + forward * camera.nearClipPlane);
			planes[5] = new Plane(forward * -1f, pos + forward * camera.farClipPlane);
			return planes;
		}

		// True when the box is inside or crosses every plane (false only when it is wholly behind one of them).
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center;
			Vector3 e = bounds.extents;
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal;
				float reach = MathF.Abs(n.x) * e.x + MathF.Abs(n.y) * e.y + MathF.Abs(n.z) * e.z;
				if (PhysicsMath.Dot(n, c) + p.distance + reach < 0f) return false;
			}
			return true;
		}
	}
}
