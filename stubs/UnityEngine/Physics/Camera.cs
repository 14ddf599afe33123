// Stands in for Unity's UnityEngine.Camera (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	// Nothing is drawn; the camera gives the projections of a real one. As in Unity the camera looks down its
	// transform's +Z, screen and viewport origins are bottom-left, and the z of a projected point is its distance
	// along the camera's forward axis (negative behind the camera). The transform's position and rotation are
	// used, not its scale. fieldOfView is the vertical angle; aspect is the pixel rect's width / height unless set.
	public class Camera : Behaviour
	{
		float _aspect;
		bool _customAspect;
		Rect _rect = new Rect(0f, 0f, 1f, 1f);

		public float fieldOfView { get; } = 60f;
		public float nearClipPlane { get; } = 0.3f;
		public float farClipPlane { get; } = 1000f;
		public bool orthographic { get; }
		public float orthographicSize { get; } = 5f;

		// The first enabled camera on an active object tagged "MainCamera" (null when there is none).
		public static Camera main
		{
			get
			{
				Object[] found = Object.FindObjectsOfType(typeof(Camera));
				if (found == null) return null;
				foreach (Object o in found)
				{
					Camera c = o as Camera;
					if (c == null || !c.enabled) continue;
					GameObject go = c.gameObject;
					if (go != null && go.activeInHierarchy && go.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public float aspect
		{
			get
			{
				if (_customAspect) return _aspect;
				float h = pixelHeight;
				return h > 0f ? pixelWidth / h : 1f;
			}
			set
			{
				_aspect = value;
				_customAspect = true;
			}
		}

		// The rectangle in screen pixels.
		public Rect pixelRect
		{
			get
			{
				float w = Screen.width, h = Screen.height;
				return new Rect(_rect.x * w, _rect.y * h, _rect.width * w, _rect.height * h);
			}
		}

		internal float pixelWidth
		{
			get { return _rect.width * Screen.width; }
		}

		internal float pixelHeight
		{
			get { return _rect.height * Screen.height; }
		}

		// ---- projections ----

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = PhysicsMath.Rotate(PhysicsMath.Conjugate(t.rotation), position - t.position);
			float z = local.z;
			float a = aspect;
			if (orthographic)
			{
				float s = orthographicSize;
				return new Vector3(0.5f + 0.5f * local.x / (s * a), 0.5f + 0.5f * local.y / s, z);
			}
			float tanV = TanHalfFov;
			float zz = MathF.Abs(z) < 1e-7f ? (z < 0f ? -1e-7f : 1e-7f) : z;
			return new Vector3(0.5f + 0.5f * local.x / (zz * tanV * a), 0.5f + 0.5f * local.y / (zz * tanV), z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreen(WorldToViewportPoint(position));
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float z = position.z;
			float a = aspect;
			Vector3 local;
			if (orthographic)
			{
				float s = orthographicSize;
				local = new Vector3((position.x - 0.5f) * 2f * s * a, (position.y - 0.5f) * 2f * s, z);
			}
			else
			{
				float tanV = TanHalfFov;
				local = new Vector3((position.x - 0.5f) * 2f * z * tanV * a, (position.y - 0.5f) * 2f * z * tanV, z);
			}
			return t.position + PhysicsMath.Rotate(t.rotation, local);
		}

		internal Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float w = r.width > 0f ? r.width : 1f, h = r.height > 0f ? r.height : 1f;
			return new Vector3((position.x - r.x) / w, (position.y - r.y) / h, position.z);
		}

		// A ray from the near plane through the viewport point (along forward for an orthographic camera).
		public Ray ViewportPointToRay(Vector3 position)
		{
			Transform t = transform;
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic
				? PhysicsMath.Rotate(t.rotation, new Vector3(0f, 0f, 1f))
				: PhysicsMath.Normalized(origin - t.position);
			return new Ray(origin, dir);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		// ---- helpers ----

		internal float TanHalfFov
		{
			get { return MathF.Tan(fieldOfView * 0.5f * (MathF.PI / 180f)); }
		}

		Vector3 ViewportToScreen(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
	}
}
