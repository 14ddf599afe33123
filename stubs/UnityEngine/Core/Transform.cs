// Stand-in for Unity's UnityEngine.Transform (Unity 4 API), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPositionValue = new Vector3(0f, 0f, 0f);
		internal Quaternion localRotationValue = new Quaternion(0f, 0f, 0f, 1f);
		internal Vector3 localScaleValue = new Vector3(1f, 1f, 1f);
		internal Transform parentInternal;
		internal List<Transform> children = new List<Transform>();

		internal Transform()
		{
		}

		// ---- small math helpers (component-wise, conjugate) ----

		static Vector3 Mul(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static float SafeDiv(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(SafeDiv(a.x, b.x), SafeDiv(a.y, b.y), SafeDiv(a.z, b.z));
		}

		static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n <= 0f)
				return new Quaternion(0f, 0f, 0f, 1f);
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		static Quaternion Normalize(Quaternion q)
		{
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (n <= 1e-12f)
				return new Quaternion(0f, 0f, 0f, 1f);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return parentInternal; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if ((object)newParent != null && newParent.IsDestroyed)
				newParent = null;
			if ((object)newParent == (object)parentInternal)
				return;
			for (Transform p = newParent; p != null; p = p.parentInternal)
				if (p == this)
				{
					Debug.LogError("Cannot make a transform a child of itself or of its children.");
					return;
				}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			GameObject go = gameObjectInternal;
			bool before = go != null && go.activeInHierarchy;
			if (parentInternal != null)
				parentInternal.children.Remove(this);
			parentInternal = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			if (worldPositionStays)
			{
				localScaleValue = newParent == null ? scale : Div(scale, newParent.lossyScale);
				rotation = rot;
				position = pos;
			}
			if (go != null)
				Host.ActiveChanged(go, before);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentInternal != null)
					t = t.parentInternal;
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		/// <summary>
		/// An index outside 0 to childCount - 1 throws ArgumentOutOfRangeException in this stub,
		/// whereas Unity throws UnityException with the same message, so a catch written for one
		/// type misses the other.
		/// </summary>
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count)
				throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
			return children[index];
		}

		public Transform Find(string name)
		{
			if (name == null)
				return null;
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in current.children)
					if (!child.IsDestroyed && child.gameObjectInternal.name == part)
					{
						next = child;
						break;
					}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		// ---- local values ----

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return parentInternal == null ? localPositionValue : parentInternal.TransformPoint(localPositionValue); }
			set { localPositionValue = parentInternal == null ? value : parentInternal.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentInternal == null ? localRotationValue : Normalize(parentInternal.rotation * localRotationValue); }
			set { localRotationValue = parentInternal == null ? Normalize(value) : Normalize(Inverse(parentInternal.rotation) * value); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// This stub multiplies the local scales axis by axis up the parent chain and ignores every
		/// parent's rotation, unlike Unity, which takes lossyScale from the world
		/// rotation-and-scale matrix. The two agree when parent scales are uniform or parents are
		/// unrotated, and differ under a rotated parent with non-uniform scale. Example: a parent
		/// scaled (2, 1, 1) and turned 90 degrees about Y gives a child a lossyScale of (2, 1, 1)
		/// here, while Unity reports about (1, 1, 2).
		/// </summary>
		public Vector3 lossyScale
		{
			get { return parentInternal == null ? localScaleValue : Mul(parentInternal.lossyScale, localScaleValue); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
		}

		public Vector3 right
		{
			get { return rotation * new Vector3(1f, 0f, 0f); }
		}

		public Vector3 up
		{
			get { return rotation * new Vector3(0f, 1f, 0f); }
		}

		// ---- space conversions ----

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = localPositionValue + localRotationValue * Mul(localScaleValue, position);
			return parentInternal == null ? p : parentInternal.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = parentInternal == null ? position : parentInternal.InverseTransformPoint(position);
			return Div(Inverse(localRotationValue) * (p - localPositionValue), localScaleValue);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Inverse(rotation) * direction;
		}

		// ---- movement ----

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
				position = position + translation;
			else
				position = position + TransformDirection(translation);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
				localRotation = localRotationValue * q;
			else
				rotation = q * rotation;
		}

		public void LookAt(Transform target)
		{
			if (target != null)
				LookAt(target.position, new Vector3(0f, 1f, 0f));
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			if (target != null)
				LookAt(target.position, worldUp);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, new Vector3(0f, 1f, 0f));
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.x == 0f && dir.y == 0f && dir.z == 0f)
				return;
			rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}
