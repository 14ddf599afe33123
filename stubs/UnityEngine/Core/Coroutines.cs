// Stand-in for Unity's coroutine and Invoke machinery (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, Coroutine; Unity 4 API), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator root;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool finished;
		internal bool running;   // inside MoveNext
		internal WaitKind wait;
		internal int readyFrame;
		internal double resumeTime;
		internal object waitObject;
		internal List<Coroutine> waiters;

		internal Coroutine()
		{
		}
	}

	internal enum WaitKind
	{
		None,
		NextFrame,
		Seconds,
		EndOfFrame,
		FixedUpdate,
		OtherCoroutine,
		Www
	}

	internal sealed class InvokeEntry
	{
		public MonoBehaviour owner;
		public string methodName;
		public double due;
		public float repeatRate;
		public bool cancelled;
	}

	// the scheduler of coroutines and Invoke calls, driven by Host.Step
	internal static class Scheduler
	{
		internal static List<Coroutine> running = new List<Coroutine>();
		internal static List<InvokeEntry> invokes = new List<InvokeEntry>();

		internal static void Reset()
		{
			foreach (Coroutine c in running)
				c.finished = true;
			running.Clear();
			foreach (InvokeEntry e in invokes)
				e.cancelled = true;
			invokes.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started because the routine is null!");
				return null;
			}
			if (owner.IsDestroyed || owner.gameObjectInternal == null || !owner.gameObjectInternal.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.methodName = methodName;
			co.root = routine;
			co.stack.Push(routine);
			running.Add(co);
			Advance(co);
			return co;
		}

		// run the coroutine until its next yield (or its end)
		internal static void Advance(Coroutine co)
		{
			co.wait = WaitKind.None;
			co.waitObject = null;
			while (true)
			{
				if (co.finished)
					return;
				IEnumerator top = co.stack.Peek();
				bool moved;
				co.running = true;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					co.running = false;
					Host.ReportException(e, co.owner, co.methodName ?? "coroutine");
					Finish(co);
					return;
				}
				co.running = false;
				if (co.finished)
					return;   // stopped from inside
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				SetWait(co, y);
				return;
			}
		}

		static void SetWait(Coroutine co, object y)
		{
			co.waitObject = y;
			if (y is WaitForSeconds)
			{
				co.wait = WaitKind.Seconds;
				co.resumeTime = Time.frameTimeValue + ((WaitForSeconds)y).seconds;
				co.readyFrame = Time.frameCountValue + 1;
			}
			else if (y is WaitForEndOfFrame)
				co.wait = WaitKind.EndOfFrame;
			else if (y is WaitForFixedUpdate)
				co.wait = WaitKind.FixedUpdate;
			else if (y is Coroutine)
			{
				Coroutine other = (Coroutine)y;
				if (other.finished || other == co)
				{
					co.wait = WaitKind.NextFrame;
					co.readyFrame = Time.frameCountValue + 1;
				}
				else
				{
					co.wait = WaitKind.OtherCoroutine;
					if (other.waiters == null)
						other.waiters = new List<Coroutine>();
					other.waiters.Add(co);
				}
			}
			else if (y is WWW)
			{
				co.wait = WaitKind.Www;
				co.readyFrame = Time.frameCountValue + 1;
			}
			else
			{
				co.wait = WaitKind.NextFrame;
				co.readyFrame = Time.frameCountValue + 1;
			}
		}

		static void Finish(Coroutine co)
		{
			if (co.finished)
				return;
			co.finished = true;
			co.wait = WaitKind.None;
			running.Remove(co);
			ReleaseWaiters(co);
		}

		static void ReleaseWaiters(Coroutine co)
		{
			if (co.waiters == null)
				return;
			List<Coroutine> waiters = co.waiters;
			co.waiters = null;
			foreach (Coroutine w in waiters)
				if (!w.finished && w.wait == WaitKind.OtherCoroutine && w.waitObject == co)
					Advance(w);
		}

		static void Kill(Coroutine co)
		{
			if (co == null || co.finished)
				return;
			co.finished = true;
			co.wait = WaitKind.None;
			running.Remove(co);
			// coroutines waiting on a stopped coroutine go on (they are stopped too when they share its owner)
			ReleaseWaiters(co);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in running.ToArray())
				if (co.owner == (object)owner)
					co.finished = true;
			foreach (Coroutine co in running.ToArray())
				if (co.owner == (object)owner)
					Kill2(co);
		}

		static void Kill2(Coroutine co)
		{
			running.Remove(co);
			co.wait = WaitKind.None;
			ReleaseWaiters(co);
		}

		internal static void StopByName(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in running.ToArray())
				if (co.owner == (object)owner && co.methodName == methodName)
					Kill(co);
		}

		// ---- per-frame phases ----

		internal static void RunFramePhase()
		{
			int frame = Time.frameCountValue;
			double now = Time.frameTimeValue;
			foreach (Coroutine co in running.ToArray())
			{
				if (co.finished)
					continue;
				switch (co.wait)
				{
					case WaitKind.NextFrame:
						if (frame >= co.readyFrame)
							Advance(co);
						break;
					case WaitKind.Seconds:
						if (frame >= co.readyFrame && now >= co.resumeTime)
							Advance(co);
						break;
					case WaitKind.Www:
						if (frame >= co.readyFrame && ((WWW)co.waitObject).isDone)
							Advance(co);
						break;
				}
			}
		}

		internal static void RunKindPhase(WaitKind kind)
		{
			foreach (Coroutine co in running.ToArray())
				if (!co.finished && co.wait == kind)
					Advance(co);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.methodName = methodName;
			e.due = Time.frameTimeValue + Math.Max(0f, time);
			e.repeatRate = repeatRate;
			invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry e in invokes.ToArray())
				if (e.owner == (object)owner && (methodName == null || e.methodName == methodName))
				{
					e.cancelled = true;
					invokes.Remove(e);
				}
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry e in invokes)
				if (!e.cancelled && e.owner == (object)owner && (methodName == null || e.methodName == methodName))
					return true;
			return false;
		}

		internal static void RunInvokes()
		{
			double now = Time.frameTimeValue;
			List<InvokeEntry> due = new List<InvokeEntry>();
			foreach (InvokeEntry e in invokes)
				if (!e.cancelled && e.due <= now)
					due.Add(e);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (InvokeEntry e in due)
			{
				if (e.cancelled)
					continue;
				if (e.owner.IsDestroyed)
				{
					e.cancelled = true;
					invokes.Remove(e);
					continue;
				}
				if (e.repeatRate > 0f)
					e.due += e.repeatRate;
				else
				{
					e.cancelled = true;
					invokes.Remove(e);
				}
				MethodInfo m = Host.FindMethod(e.owner.GetType(), e.methodName, null, false);
				if (m == null || m.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
					continue;
				}
				Host.CallLife(e.owner, m, null);
			}
		}
	}
}
