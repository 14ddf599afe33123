// Stand-in for Unity's UnityEngine.Object (Unity 4 API), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId = 1;

		int instanceId;
		string objectName = "";

		// true once the object has really been destroyed (it then compares equal to null)
		internal bool IsDestroyed { get; set; }

		public Object()
		{
			instanceId = nextInstanceId++;
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString()
		{
			if (IsDestroyed)
				return "null";
			return name + " (" + GetType().FullName + ")";
		}

		// ---- null semantics ----

		static bool IsNull(Object o)
		{
			return (object)o == null || o.IsDestroyed;
		}

		/// <summary>
		/// Only == and != treat a destroyed object as null here, since Equals is not overridden; in
		/// Unity, Equals compares the same way, so a destroyed object's Equals(null) is true there
		/// but false here.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a);
			bool bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// ---- destruction ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Host.QueueDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyObject(Object obj, float t)
		{
			Destroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target))
				return;
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.keepOnLoad = true;
		}

		// ---- cloning ----

		internal Object CloneRaw()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = nextInstanceId++;
			copy.IsDestroyed = false;
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = original.CloneRaw();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			return Host.InstantiateHierarchy(original, position, rotation);
		}

		// ---- finding ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				foreach (GameObject go in GameObject.All.ToArray())
					if (!go.IsDestroyed && go.activeInHierarchy)
						found.Add(go);
			}
			if (type != typeof(GameObject))
			{
				foreach (Component c in Host.allComponents.ToArray())
				{
					if (c.IsDestroyed || !type.IsInstanceOfType(c))
						continue;
					GameObject go = c.gameObject;
					if (go == null || go.IsDestroyed || !go.activeInHierarchy)
						continue;
					found.Add(c);
				}
			}
			Array result = Array.CreateInstance(type.IsSubclassOf(typeof(Object)) || type == typeof(Object) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[])result;
		}
	}
}
