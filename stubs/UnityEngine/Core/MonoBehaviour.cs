// Stand-in for Unity's UnityEngine.MonoBehaviour (Unity 4 API), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awakeCalled;      // Awake has run
		internal bool enabledCalled;    // OnEnable delivered and no OnDisable since
		internal bool startCalled;      // Start has run
		internal bool pendingBuild;     // created inside Host.Build, Awake deferred

		// Awake when the object is active (once), then OnEnable when enabled
		internal void EngineActivate()
		{
			if (IsDestroyed || pendingBuild || gameObjectInternal == null || !gameObjectInternal.activeInHierarchy)
				return;
			if (!awakeCalled)
			{
				awakeCalled = true;
				Host.CallLife(this, Host.Life(GetType()).Awake, null);
			}
			UpdateEnabledState();
		}

		internal void UpdateEnabledState()
		{
			bool should = !IsDestroyed && awakeCalled && !pendingBuild && enabled
				&& gameObjectInternal != null && gameObjectInternal.activeInHierarchy;
			if (should == enabledCalled)
				return;
			enabledCalled = should;
			LifeMethods life = Host.Life(GetType());
			Host.CallLife(this, should ? life.OnEnable : life.OnDisable, null);
		}

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutineByName(methodName, null, false);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartCoroutineByName(methodName, value, true);
		}

		Coroutine StartCoroutineByName(string methodName, object value, bool hasValue)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName, value, hasValue);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)m.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Host.ReportException(e.InnerException ?? e, this, methodName);
				return null;
			}
			return Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Scheduler.StopByName(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Scheduler.StopAll(this);
		}

		// ---- invoke ----

		public void Invoke(string methodName, float time)
		{
			Scheduler.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scheduler.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Scheduler.CancelInvoke(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Scheduler.IsInvoking(this, methodName);
		}
	}
}
