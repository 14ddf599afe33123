// Stands in for Unity's UnityEngine.Camera and CameraClearFlags (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	// Nothing is drawn; the camera gives the projections of a real one. As in Unity the camera looks down its
	// transform's +Z, screen and viewport origins are bottom-left, and the z of a projected point is its distance
	// along the camera's forward axis (negative behind the camera). The transform's position and rotation are
	// used, not its scale. fieldOfView is the vertical angle; aspect is the pixel rect's width / height unless set.
	public class Camera : Behaviour
	{
		float _aspect;
		bool _customAspect;
		Rect _rect = new Rect(0f, 0f, 1f, 1f);

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);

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

		public void ResetAspect()
		{
			_customAspect = false;
		}

		// Viewport rectangle (0..1 of the screen).
		public Rect rect
		{
			get { return _rect; }
			set
			{
				float x0 = Clamp01(value.x), y0 = Clamp01(value.y);
				float x1 = Clamp01(value.x + value.width), y1 = Clamp01(value.y + value.height);
				_rect = new Rect(x0, y0, MathF.Max(0f, x1 - x0), MathF.Max(0f, y1 - y0));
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
			set
			{
				float w = Screen.width, h = Screen.height;
				if (w <= 0f || h <= 0f) return;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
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

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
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

		static float Clamp01(float v)
		{
			return v < 0f ? 0f : (v > 1f ? 1f : v);
		}
	}
}
