// Stand-in for Unity's UnityEngine.GameObject (Unity 4 API), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// every live GameObject, active or not (prefab assets and DontDestroyOnLoad ones included)
		internal static List<GameObject> All = new List<GameObject>();

		internal List<Component> components = new List<Component>();
		internal Transform transformInternal;
		internal bool activeSelfInternal = true;
		internal bool keepOnLoad;      // DontDestroyOnLoad
		internal bool isPrefab;        // an asset made by Host.MakePrefab: not part of the scene
		string tagValue = "Untagged";
		int layerValue;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObjectInternal = this;
			transformInternal = t;
			components.Add(t);
			All.Add(this);
			Host.RegisterComponent(t);
		}

		// a bare game object (no transform, not registered) for Instantiate
		internal GameObject(bool bare)
		{
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return tagValue; }
			// Any string is kept in this stub; Unity throws for a tag that is not defined in the
			// tag manager.
			set { tagValue = value ?? "Untagged"; }
		}

		public int layer
		{
			get { return layerValue; }
			// Any int is kept in this stub; Unity accepts only layers 0 to 31.
			set { layerValue = value; }
		}

		public bool CompareTag(string tag)
		{
			return tagValue == tag;
		}

		// ---- activation ----

		public bool activeSelf
		{
			get { return activeSelfInternal; }
		}

		public bool activeInHierarchy
		{
			get
			{
				GameObject go = this;
				while (true)
				{
					if (!go.activeSelfInternal)
						return false;
					Transform p = go.transformInternal != null ? go.transformInternal.parentInternal : null;
					if (p == null)
						return !go.isPrefab;
					go = p.gameObjectInternal;
				}
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (IsDestroyed || activeSelfInternal == value)
				return;
			bool before = activeInHierarchy;
			activeSelfInternal = value;
			Host.ActiveChanged(this, before);
		}

		public void SetActiveRecursively(bool state)
		{
			if (IsDestroyed)
				return;
			SetSelfRecursive(this, state);
			Host.Repropagate(this);
		}

		static void SetSelfRecursive(GameObject go, bool state)
		{
			go.activeSelfInternal = state;
			if (go.transformInternal == null)
				return;
			foreach (Transform child in go.transformInternal.children.ToArray())
				SetSelfRecursive(child.gameObjectInternal, state);
		}

		// ---- components ----

		public Transform transform
		{
			get { return transformInternal; }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Host.AddComponent(this, componentType);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.IsDestroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			object c = GetComponent(typeof(T));
			return c == null ? default(T) : (T)c;
		}

		public T[] GetComponents<T>()
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
				if (!c.IsDestroyed && c is T)
					list.Add(c);
			return (T[])Host.TypedArray(typeof(T), list, typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			return FindInChildren(this, type);
		}

		static Component FindInChildren(GameObject go, Type type)
		{
			if (!go.activeInHierarchy)
				return null;
			Component c = go.GetComponent(type);
			if (c != null)
				return c;
			foreach (Transform child in go.transformInternal.children.ToArray())
			{
				c = FindInChildren(child.gameObjectInternal, type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			object c = GetComponentInChildren(typeof(T));
			return c == null ? default(T) : (T)c;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(this, typeof(T), includeInactive, list);
			return (T[])Host.TypedArray(typeof(T), list, typeof(T));
		}

		internal static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (!c.IsDestroyed && type.IsInstanceOfType(c))
					list.Add(c);
			foreach (Transform child in go.transformInternal.children.ToArray())
				CollectInChildren(child.gameObjectInternal, type, includeInactive, list);
		}

		// ---- shortcuts ----

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// ---- messages ----

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Host.SendMessageTo(this, methodName, value, true, options, 0);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Host.SendMessageTo(this, methodName, null, false, options, 0);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			Host.SendMessageTo(this, methodName, null, false, options, 1);
		}

		public void BroadcastMessage(string methodName)
		{
			Host.SendMessageTo(this, methodName, null, false, SendMessageOptions.RequireReceiver, 2);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Host.SendMessageTo(this, methodName, parameter, true, options, 2);
		}

		// ---- finding ----

		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.IndexOf('/') >= 0)
			{
				bool rooted = name.StartsWith("/");
				string path = rooted ? name.Substring(1) : name;
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				string rest = slash < 0 ? null : path.Substring(slash + 1);
				foreach (GameObject go in All.ToArray())
				{
					if (go.IsDestroyed || go.name != first)
						continue;
					if (rooted && go.transformInternal.parentInternal != null)
						continue;
					Transform t = rest == null ? go.transformInternal : go.transformInternal.Find(rest);
					if (t != null && t.gameObjectInternal.activeInHierarchy)
						return t.gameObjectInternal;
				}
				return null;
			}
			foreach (GameObject go in All.ToArray())
				if (!go.IsDestroyed && go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		/// <summary>
		/// Any tag is accepted in this stub, and one that no object has gives null; Unity throws
		/// for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in All.ToArray())
				if (!go.IsDestroyed && go.tagValue == tag && go.activeInHierarchy)
					return go;
			return null;
		}
	}
}
