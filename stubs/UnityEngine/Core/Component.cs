// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour (Unity 4 API), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectInternal;

		public GameObject gameObject
		{
			get { return gameObjectInternal; }
		}

		public Transform transform
		{
			get { return gameObjectInternal != null ? gameObjectInternal.transformInternal : null; }
		}

		public override string name
		{
			get { return gameObjectInternal != null ? gameObjectInternal.name : base.name; }
			set
			{
				if (gameObjectInternal != null)
					gameObjectInternal.name = value;
				else
					base.name = value;
			}
		}

		/// <summary>
		/// Read-only in this stub; Unity's Component.tag can also be set.
		/// </summary>
		public string tag
		{
			get { return gameObjectInternal.tag; }
		}

		public bool CompareTag(string tag)
		{
			return gameObjectInternal.CompareTag(tag);
		}

		// ---- engine hooks for built-in components (contract items 2 and 7) ----

		internal virtual void EngineUpdate() { }

		internal virtual void EngineFixedUpdate() { }

		internal virtual void EngineCloned() { }

		// ---- shortcuts ----

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// ---- component access ----

		public T GetComponent<T>()
		{
			return gameObjectInternal.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObjectInternal.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObjectInternal.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObjectInternal.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObjectInternal.GetComponentsInChildren<T>(includeInactive);
		}

		// ---- messages ----

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			gameObjectInternal.SendMessage(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			gameObjectInternal.SendMessageUpwards(methodName, options);
		}

		public void BroadcastMessage(string methodName)
		{
			gameObjectInternal.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			gameObjectInternal.BroadcastMessage(methodName, parameter, options);
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
					mb.UpdateEnabledState();
			}
		}
	}
}
