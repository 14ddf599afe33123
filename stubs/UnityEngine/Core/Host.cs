// Stand-in for the Unity player loop (the engine's host side): frames, life cycle, messages, Instantiate, Destroy, scene loading; written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	/// <summary>
	/// Runs a simulated frame loop for scripts. Step moves time forward, delivers Store answers and
	/// calls Start on scripts that are enabled but not yet started. It then runs fixed steps until
	/// fixed time catches up with frame time, followed by Update, coroutines and invokes, engine
	/// updates, LateUpdate and end-of-frame waits. Queued destroys and any requested level load
	/// come last. Script callbacks are looked up by reflection once per type and cached in
	/// LifeMethods. A callback that throws is logged and the frame goes on. Build and Instantiate
	/// hold back Awake and OnEnable until a whole batch of components exists. Destruction runs
	/// OnDisable and OnDestroy across a hierarchy before it is marked destroyed. Instantiate clones
	/// a hierarchy and uses Remapper to point references inside the source at their copies.
	/// </summary>
	internal sealed class LifeMethods
	{
		public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnLevelWasLoaded;
	}

	public static class Host
	{
		// ---- public host API ----

		// every line logged through Debug (LogWarning prefixed "Warning: ", LogError "Error: ")
		public static List<string> Log = new List<string>();

		// when true, log lines are also written to the console
		public static bool Echo;

		// the project's Script Execution Order setting: as a scene loads, its scripts wake (Awake, OnEnable) in rising
		// order, in creation order among equals; scripts not listed have order 0
		public static Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

		// ---- engine state ----

		internal static List<Component> allComponents = new List<Component>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static Stack<List<Component>> buildStack = new Stack<List<Component>>();
		internal static bool inStep;
		static bool loading;
		static int pendingLevel = -1;
		static bool needsCompact;

		sealed class PendingDestroy
		{
			public Object target;
			public double due;
		}

		static List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();

		sealed class Scene
		{
			public string name;
			public Action build;
		}

		static SortedDictionary<int, Scene> scenes = new SortedDictionary<int, Scene>();

		// ---- host entry points ----

		// destroys everything at once (no callbacks), resets Time, Input, Screen, Log, Random, physics, reloads PlayerPrefs
		public static void Reset()
		{
			foreach (GameObject go in All())
			{
				go.IsDestroyed = true;
				foreach (Component c in go.components)
					c.IsDestroyed = true;
			}
			foreach (Component c in allComponents)
				c.IsDestroyed = true;
			GameObject.All.Clear();
			allComponents.Clear();
			behaviours.Clear();
			Scheduler.Reset();
			pendingDestroys.Clear();
			buildStack.Clear();
			pendingLevel = -1;
			inStep = false;
			loading = false;
			needsCompact = false;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			Log.Clear();
			Random.seed = 0;
			Physics.ResetState();
			PlainReset.ResetState();
			Store.ResetState();
			PlayerPrefs.Reload();
		}

		static GameObject[] All()
		{
			return GameObject.All.ToArray();
		}

		// one frame of dt seconds (real time; game time advances by dt * Time.timeScale)
		public static void Step(float dt = 1f / 30f)
		{
			if (inStep)
			{
				Debug.LogError("Host.Step called during a frame");
				return;
			}
			inStep = true;
			try
			{
				Time.BeginFrame(dt);
				Input.BeginFrame();

				Store.DeliverAnswers();
				StartPhase();

				float fixedDt = Time.fixedDeltaTime;
				int guard = 0;
				while (fixedDt > 0f && Time.fixedTimeValue + fixedDt <= Time.frameTimeValue + 1e-6 && guard++ < 100000)
				{
					Time.fixedTimeValue += fixedDt;
					Time.inFixedStep = true;
					try
					{
						FixedStep(fixedDt);
					}
					finally
					{
						Time.inFixedStep = false;
					}
					fixedDt = Time.fixedDeltaTime;
				}

				UpdatePhase();
				Scheduler.RunFramePhase();
				Scheduler.RunInvokes();
				EngineUpdatePhase();
				LateUpdatePhase();
				Scheduler.RunKindPhase(WaitKind.EndOfFrame);
				ProcessDestroys();
				if (pendingLevel >= 0)
				{
					int level = pendingLevel;
					pendingLevel = -1;
					LoadLevelNow(level);
				}
				Input.EndFrame();
			}
			finally
			{
				inStep = false;
				Time.inFixedStep = false;
			}
		}

		// runs frames of dt seconds until `seconds` of real time have passed
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			if (dt <= 0f)
				dt = 1f / 30f;
			int n = (int)Math.Ceiling(seconds / dt - 1e-4);
			for (int i = 0; i < n; i++)
				Step(dt);
		}

		// runs a scene builder: Awake/OnEnable of the components it creates are deferred until it returns, then run in ExecutionOrder
		public static void Build(Action builder)
		{
			List<Component> created = new List<Component>();
			buildStack.Push(created);
			try
			{
				if (builder != null)
					builder();
			}
			finally
			{
				buildStack.Pop();
				foreach (Component c in created)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
						mb.pendingBuild = false;
				}
			}
			foreach (Component c in System.Linq.Enumerable.OrderBy(created, c => ExecutionOrder.GetValueOrDefault(c.GetType())))
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.IsDestroyed)
					mb.EngineActivate();
			}
		}

		public static void RegisterScene(int index, string name, Action build)
		{
			Scene s = new Scene();
			s.name = name;
			s.build = build;
			scenes[index] = s;
		}

		public static void ClearScenes()
		{
			scenes.Clear();
		}

		// turns a root GameObject into a prefab asset: out of the scene (inactive in hierarchy, not found, not updated,
		// kept by LoadLevel); Instantiate makes live copies of it
		public static GameObject MakePrefab(GameObject go)
		{
			if (go == null)
				return go;
			if (go.transformInternal.parentInternal != null)
				go.transformInternal.SetParent(null, true);
			bool before = go.activeInHierarchy;
			go.isPrefab = true;
			ActiveChanged(go, before);
			return go;
		}

		// ---- scenes ----

		internal static int SceneCount
		{
			get
			{
				int max = -1;
				foreach (int k in scenes.Keys)
					max = Math.Max(max, k);
				return max + 1;
			}
		}

		internal static int SceneIndex(string name)
		{
			foreach (KeyValuePair<int, Scene> kv in scenes)
				if (kv.Value.name == name)
					return kv.Key;
			return -1;
		}

		internal static string SceneName(int index)
		{
			Scene s;
			return scenes.TryGetValue(index, out s) ? s.name : "";
		}

		internal static void RequestLoad(int index)
		{
			if (inStep || loading || buildStack.Count > 0)
				pendingLevel = index;
			else
				LoadLevelNow(index);
		}

		static void LoadLevelNow(int index)
		{
			loading = true;
			try
			{
				foreach (GameObject go in All())
				{
					if (go.IsDestroyed || go.isPrefab || go.keepOnLoad)
						continue;
					if (go.transformInternal != null && go.transformInternal.parentInternal != null)
						continue;
					DestroyNow(go, true);
				}
				pendingDestroys.RemoveAll(p => p.target.IsDestroyed);
				List<MonoBehaviour> survivors = new List<MonoBehaviour>(behaviours);
				Application.SetLoaded(index, SceneName(index));
				Time.timeSinceLevelLoadValue = 0.0;
				Scene s;
				if (scenes.TryGetValue(index, out s) && s.build != null)
					Build(s.build);
				object[] args = new object[] { index };
				foreach (MonoBehaviour mb in survivors)
				{
					if (mb.IsDestroyed || !mb.gameObjectInternal.activeInHierarchy)
						continue;
					MethodInfo m = Life(mb.GetType()).OnLevelWasLoaded;
					if (m != null)
						CallLife(mb, m, args);
				}
			}
			finally
			{
				loading = false;
			}
		}

		// ---- frame phases ----

		static void StartPhase()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.IsDestroyed || mb.startCalled || !mb.enabledCalled)
					continue;
				mb.startCalled = true;
				MethodInfo m = Life(mb.GetType()).Start;
				if (m == null)
					continue;
				object r = CallLife(mb, m, null);
				IEnumerator routine = r as IEnumerator;
				if (routine != null && !mb.IsDestroyed)
					Scheduler.Start(mb, routine, "Start");
			}
		}

		static void FixedStep(float fixedDt)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.IsDestroyed || !mb.startCalled || !mb.enabledCalled)
					continue;
				MethodInfo m = Life(mb.GetType()).FixedUpdate;
				if (m != null)
					CallLife(mb, m, null);
			}
			foreach (Component c in allComponents.ToArray())
			{
				if (!IsTickable(c))
					continue;
				try
				{
					c.EngineFixedUpdate();
				}
				catch (Exception e)
				{
					ReportException(e, c, "EngineFixedUpdate");
				}
			}
			try
			{
				Physics.Simulate(fixedDt);
			}
			catch (Exception e)
			{
				ReportException(e, null, "Physics.Simulate");
			}
			Scheduler.RunKindPhase(WaitKind.FixedUpdate);
		}

		static void UpdatePhase()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.IsDestroyed || !mb.startCalled || !mb.enabledCalled)
					continue;
				MethodInfo m = Life(mb.GetType()).Update;
				if (m != null)
					CallLife(mb, m, null);
			}
		}

		static void LateUpdatePhase()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.IsDestroyed || !mb.startCalled || !mb.enabledCalled)
					continue;
				MethodInfo m = Life(mb.GetType()).LateUpdate;
				if (m != null)
					CallLife(mb, m, null);
			}
		}

		static bool IsTickable(Component c)
		{
			if (c.IsDestroyed)
				return false;
			GameObject go = c.gameObjectInternal;
			if (go == null || go.IsDestroyed || !go.activeInHierarchy)
				return false;
			Behaviour b = c as Behaviour;
			if (b != null && !b.enabled)
				return false;
			return true;
		}

		static void EngineUpdatePhase()
		{
			foreach (Component c in allComponents.ToArray())
			{
				if (!IsTickable(c))
					continue;
				try
				{
					c.EngineUpdate();
				}
				catch (Exception e)
				{
					ReportException(e, c, "EngineUpdate");
				}
			}
		}

		// ---- life cycle helpers ----

		static Dictionary<Type, LifeMethods> lifeCache = new Dictionary<Type, LifeMethods>();
		static readonly Type[] NoArgs = new Type[0];
		static readonly Type[] IntArg = new Type[] { typeof(int) };
		const BindingFlags DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static LifeMethods Life(Type type)
		{
			LifeMethods life;
			if (lifeCache.TryGetValue(type, out life))
				return life;
			life = new LifeMethods();
			life.Awake = FindLife(type, "Awake", NoArgs);
			life.OnEnable = FindLife(type, "OnEnable", NoArgs);
			life.Start = FindLife(type, "Start", NoArgs);
			life.Update = FindLife(type, "Update", NoArgs);
			life.LateUpdate = FindLife(type, "LateUpdate", NoArgs);
			life.FixedUpdate = FindLife(type, "FixedUpdate", NoArgs);
			life.OnDisable = FindLife(type, "OnDisable", NoArgs);
			life.OnDestroy = FindLife(type, "OnDestroy", NoArgs);
			life.OnLevelWasLoaded = FindLife(type, "OnLevelWasLoaded", IntArg);
			lifeCache[type] = life;
			return life;
		}

		static MethodInfo FindLife(Type type, string name, Type[] args)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, DeclaredInstance, null, args, null);
				if (m != null && !m.IsAbstract && !m.ContainsGenericParameters)
					return m;
			}
			return null;
		}

		// calls a script method; an exception is logged (as Unity does) and the frame goes on
		internal static object CallLife(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			if (m == null)
				return null;
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException ?? e, mb, m.Name);
			}
			catch (Exception e)
			{
				ReportException(e, mb, m.Name);
			}
			return null;
		}

		internal static void ReportException(Exception e, object who, string method)
		{
			string where = who != null ? who.GetType().Name + "." + method : method;
			Debug.LogError(e.GetType().Name + ": " + e.Message + " (in " + where + ")");
			if (Echo)
				Console.Error.WriteLine(e.ToString());
		}

		static Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// methods named `name` with 0 or 1 parameter, most derived first, any visibility
		internal static MethodInfo[] Candidates(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methodCache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				methodCache[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
				{
					if (m.Name != name || m.IsAbstract || m.ContainsGenericParameters)
						continue;
					if (m.GetParameters().Length > 1)
						continue;
					bool overridden = false;
					foreach (MethodInfo other in list)
						if (other.GetBaseDefinition() == m.GetBaseDefinition() && m.IsVirtual)
							overridden = true;
					if (!overridden)
						list.Add(m);
				}
			}
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		static bool Accepts(Type p, object value)
		{
			if (value == null)
				return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
			return p.IsInstanceOfType(value);
		}

		internal static MethodInfo FindMethod(Type type, string name, object value, bool hasValue)
		{
			MethodInfo[] cands = Candidates(type, name);
			if (hasValue)
				foreach (MethodInfo m in cands)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && Accepts(ps[0].ParameterType, value))
						return m;
				}
			foreach (MethodInfo m in cands)
				if (m.GetParameters().Length == 0)
					return m;
			return null;
		}

		// ---- messages ----

		// mode 0: the object, 1: the object and its ancestors, 2: the object and its (active) descendants
		internal static void SendMessageTo(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options, int mode)
		{
			if (go == null || methodName == null)
				return;
			List<GameObject> targets = new List<GameObject>();
			if (mode == 1)
			{
				for (Transform t = go.transformInternal; t != null; t = t.parentInternal)
					targets.Add(t.gameObjectInternal);
			}
			else if (mode == 2)
				CollectActive(go, targets);
			else
				targets.Add(go);
			int receivers = 0;
			foreach (GameObject g in targets)
			{
				if (g.IsDestroyed)
					continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.IsDestroyed)
						continue;
					MethodInfo[] cands = Candidates(mb.GetType(), methodName);
					if (cands.Length == 0)
						continue;
					receivers++;
					MethodInfo chosen = FindMethod(mb.GetType(), methodName, value, hasValue);
					if (chosen == null)
					{
						ParameterInfo[] ps = cands[0].GetParameters();
						string required = ps.Length == 1 ? ps[0].ParameterType.Name : "nothing";
						string given = hasValue ? (value == null ? "null" : value.GetType().Name) : "no parameters";
						Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name
							+ ". Calling function " + methodName + " with " + (hasValue ? "a parameter of type " + given : given)
							+ " but the function requires " + required + ".");
						continue;
					}
					object[] args = chosen.GetParameters().Length == 1 ? new object[] { value } : null;
					object r = CallLife(mb, chosen, args);
					IEnumerator routine = r as IEnumerator;
					if (routine != null && !mb.IsDestroyed && mb.gameObjectInternal.activeInHierarchy)
						Scheduler.Start(mb, routine, null);
				}
			}
			if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		static void CollectActive(GameObject go, List<GameObject> list)
		{
			if (go.IsDestroyed || !go.activeInHierarchy)
				return;
			list.Add(go);
			foreach (Transform child in go.transformInternal.children.ToArray())
				CollectActive(child.gameObjectInternal, list);
		}

		// ---- components ----

		internal static void RegisterComponent(Component c)
		{
			allComponents.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				behaviours.Add(mb);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go == null || go.IsDestroyed)
			{
				Debug.LogError("AddComponent on a destroyed GameObject");
				return null;
			}
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.Name));
				return null;
			}
			if (type == typeof(Transform))
				return go.transformInternal;
			foreach (object attr in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent req = (RequireComponent)attr;
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && t != type && go.GetComponent(t) == null)
						AddComponent(go, t);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectInternal = go;
			go.components.Add(c);
			RegisterComponent(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (buildStack.Count > 0)
				{
					mb.pendingBuild = true;
					buildStack.Peek().Add(mb);
				}
				else
					mb.EngineActivate();
			}
			return c;
		}

		internal static Array TypedArray(Type type, List<Component> list, Type fallback)
		{
			Type elem = type;
			if (fallback == typeof(Component) && !typeof(Component).IsAssignableFrom(type))
				elem = typeof(Component);
			Array a = Array.CreateInstance(elem, list.Count);
			for (int i = 0; i < list.Count; i++)
				a.SetValue(list[i], i);
			return a;
		}

		// ---- activation ----

		internal static void ActiveChanged(GameObject go, bool before)
		{
			if (go.IsDestroyed)
				return;
			bool after = go.activeInHierarchy;
			if (before == after)
				return;
			if (after)
				PropagateActivate(go);
			else
				PropagateDeactivate(go);
		}

		// brings every script of the hierarchy in line with its active state (SetActiveRecursively)
		internal static void Repropagate(GameObject go)
		{
			if (go.IsDestroyed)
				return;
			if (go.activeInHierarchy)
				PropagateActivate(go);
			else
				PropagateDeactivate(go);
		}

		static void PropagateActivate(GameObject go)
		{
			if (go.IsDestroyed || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.IsDestroyed)
					mb.EngineActivate();
			}
			foreach (Transform child in go.transformInternal.children.ToArray())
				PropagateActivate(child.gameObjectInternal);
		}

		static void PropagateDeactivate(GameObject go)
		{
			if (go.IsDestroyed || go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.IsDestroyed)
					continue;
				mb.UpdateEnabledState();
				Scheduler.StopAll(mb);
			}
			foreach (Transform child in go.transformInternal.children.ToArray())
				PropagateDeactivate(child.gameObjectInternal);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float t)
		{
			PendingDestroy p = new PendingDestroy();
			p.target = obj;
			p.due = t > 0f ? Time.frameTimeValue + t : double.NegativeInfinity;
			pendingDestroys.Add(p);
		}

		static void ProcessDestroys()
		{
			for (int round = 0; round < 100; round++)
			{
				double now = Time.frameTimeValue;
				List<PendingDestroy> due = pendingDestroys.FindAll(p => p.due <= now);
				if (due.Count == 0)
					break;
				pendingDestroys.RemoveAll(p => p.due <= now);
				foreach (PendingDestroy p in due)
					DestroyNow(p.target, true);
			}
		}

		internal static void DestroyNow(Object obj, bool callbacks)
		{
			if ((object)obj == null || obj.IsDestroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
				DestroyGameObject(go, callbacks);
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
				return;
			}
			else if (obj is Component)
				DestroyComponent((Component)obj, callbacks);
			else
				obj.IsDestroyed = true;
			Compact();
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transformInternal.children.ToArray())
				if (!child.gameObjectInternal.IsDestroyed)
					Collect(child.gameObjectInternal, list);
		}

		static void DestroyGameObject(GameObject go, bool callbacks)
		{
			List<GameObject> hierarchy = new List<GameObject>();
			Collect(go, hierarchy);
			// mark first so that scripts see the hierarchy as going away
			if (callbacks)
			{
				foreach (GameObject g in hierarchy)
					foreach (Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && !mb.IsDestroyed && mb.enabledCalled)
						{
							mb.enabledCalled = false;
							CallLife(mb, Life(mb.GetType()).OnDisable, null);
						}
					}
				foreach (GameObject g in hierarchy)
					foreach (Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && !mb.IsDestroyed && mb.awakeCalled)
						{
							mb.awakeCalled = false;
							CallLife(mb, Life(mb.GetType()).OnDestroy, null);
						}
					}
			}
			foreach (GameObject g in hierarchy)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						Scheduler.StopAll(mb);
						Scheduler.CancelInvoke(mb, null);
					}
					c.IsDestroyed = true;
				}
				g.IsDestroyed = true;
				GameObject.All.Remove(g);
			}
			Transform parent = go.transformInternal.parentInternal;
			if (parent != null)
				parent.children.Remove(go.transformInternal);
			needsCompact = true;
		}

		static void DestroyComponent(Component c, bool callbacks)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (callbacks && mb.enabledCalled)
				{
					mb.enabledCalled = false;
					CallLife(mb, Life(mb.GetType()).OnDisable, null);
				}
				if (callbacks && mb.awakeCalled)
				{
					mb.awakeCalled = false;
					CallLife(mb, Life(mb.GetType()).OnDestroy, null);
				}
				Scheduler.StopAll(mb);
				Scheduler.CancelInvoke(mb, null);
			}
			c.IsDestroyed = true;
			if (c.gameObjectInternal != null)
				c.gameObjectInternal.components.Remove(c);
			needsCompact = true;
		}

		static void Compact()
		{
			if (!needsCompact)
				return;
			needsCompact = false;
			allComponents.RemoveAll(c => c.IsDestroyed);
			behaviours.RemoveAll(b => b.IsDestroyed);
		}

		// ---- Instantiate (contract item 7) ----

		internal static Object InstantiateHierarchy(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject;
			if (src == null)
				src = ((Component)original).gameObjectInternal;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> newObjects = new List<GameObject>();
			List<Component> newComponents = new List<Component>();
			GameObject clone = CloneGameObject(src, map, newObjects, newComponents);
			clone.name = src.name + "(Clone)";
			Transform t = clone.transformInternal;
			t.localPositionValue = position;
			t.localRotation = rotation;
			t.localScaleValue = src.transformInternal.localScaleValue;

			foreach (Component c in newComponents)
				if (!(c is Transform))
					Remapper.RemapFields(c, map);
			foreach (Component c in newComponents)
			{
				try
				{
					c.EngineCloned();
				}
				catch (Exception e)
				{
					ReportException(e, c, "EngineCloned");
				}
			}
			foreach (GameObject g in newObjects)
				GameObject.All.Add(g);
			foreach (Component c in newComponents)
				RegisterComponent(c);
			if (buildStack.Count > 0)
			{
				foreach (Component c in newComponents)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						mb.pendingBuild = true;
						buildStack.Peek().Add(mb);
					}
				}
			}
			else
				PropagateActivate(clone);

			if (original is GameObject)
				return clone;
			object result;
			return map.TryGetValue(original, out result) ? (Object)result : clone;
		}

		static GameObject CloneGameObject(GameObject src, Dictionary<object, object> map, List<GameObject> newObjects, List<Component> newComponents)
		{
			GameObject g = new GameObject(true);
			g.name = src.name;
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeSelfInternal = src.activeSelfInternal;
			map[src] = g;
			newObjects.Add(g);

			Transform st = src.transformInternal;
			Transform t = new Transform();
			t.gameObjectInternal = g;
			t.localPositionValue = st.localPositionValue;
			t.localRotationValue = st.localRotationValue;
			t.localScaleValue = st.localScaleValue;
			g.transformInternal = t;
			g.components.Add(t);
			map[st] = t;
			newComponents.Add(t);

			foreach (Component c in src.components)
			{
				if (c is Transform || c.IsDestroyed)
					continue;
				Component copy = (Component)c.CloneRaw();
				copy.gameObjectInternal = g;
				MonoBehaviour mb = copy as MonoBehaviour;
				if (mb != null)
				{
					mb.awakeCalled = false;
					mb.enabledCalled = false;
					mb.startCalled = false;
					mb.pendingBuild = false;
				}
				g.components.Add(copy);
				map[c] = copy;
				newComponents.Add(copy);
			}
			foreach (Transform child in st.children)
			{
				if (child.IsDestroyed)
					continue;
				GameObject cg = CloneGameObject(child.gameObjectInternal, map, newObjects, newComponents);
				cg.transformInternal.parentInternal = t;
				t.children.Add(cg.transformInternal);
			}
			return g;
		}
	}

	// remaps the fields of cloned components onto the clone (arrays and List<T> are copied)
	internal static class Remapper
	{
		static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		const BindingFlags DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static bool IsCoreBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(object);
		}

		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(DeclaredInstance))
				{
					Type ft = f.FieldType;
					if (ft.IsValueType || ft == typeof(string) || f.IsLiteral)
						continue;
					list.Add(f);
				}
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		static bool IsSerializedField(FieldInfo f)
		{
			if ((f.Attributes & FieldAttributes.NotSerialized) != 0)
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static bool IsSerializableClass(Type t)
		{
			if (!t.IsClass || t.IsArray || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t))
				return false;
			if ((t.Attributes & TypeAttributes.Serializable) == 0)
				return false;
			if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System")))
				return false;
			return true;
		}

		internal static void RemapFields(object target, Dictionary<object, object> map)
		{
			// A field pointing into the source hierarchy is remapped to the clone whether or not
			// it is serialized, and arrays and lists are copied for private non-serialized fields
			// too, whereas Unity's Instantiate carries over serialized fields only.
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				object v = f.GetValue(target);
				if (v == null)
					continue;
				Delegate del = v as Delegate;
				if (del != null)
				{
					// a handler bound to the source hierarchy is not carried over (Unity does not serialize delegates)
					foreach (Delegate part in del.GetInvocationList())
						if (part.Target != null && map.ContainsKey(part.Target))
						{
							f.SetValue(target, null);
							break;
						}
					continue;
				}
				object nv = Remap(v, map, IsSerializedField(f));
				if (!ReferenceEquals(nv, v))
					f.SetValue(target, nv);
			}
		}

		static object Remap(object v, Dictionary<object, object> map, bool deep)
		{
			if (v == null)
				return null;
			object done;
			if (v is Object)
				return map.TryGetValue(v, out done) ? done : v;
			Type vt = v.GetType();
			if (vt.IsArray)
			{
				if (map.TryGetValue(v, out done))
					return done;
				Array a = (Array)((Array)v).Clone();
				map[v] = a;
				if (a.Rank == 1 && !vt.GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++)
					{
						object e = a.GetValue(i);
						object ne = Remap(e, map, deep);
						if (!ReferenceEquals(e, ne))
							a.SetValue(ne, i);
					}
				return a;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (map.TryGetValue(v, out done))
					return done;
				IList source = (IList)v;
				IList copy = (IList)Activator.CreateInstance(vt);
				map[v] = copy;
				bool refs = !vt.GetGenericArguments()[0].IsValueType;
				foreach (object item in source)
					copy.Add(refs ? Remap(item, map, deep) : item);
				return copy;
			}
			if (deep && IsSerializableClass(vt))
			{
				if (map.TryGetValue(v, out done))
					return done;
				object copy = memberwiseClone.Invoke(v, null);
				map[v] = copy;
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(DeclaredInstance))
					{
						Type ft = f.FieldType;
						if (ft.IsValueType || ft == typeof(string) || f.IsLiteral)
							continue;
						object fv = f.GetValue(copy);
						if (fv == null)
							continue;
						object nfv = Remap(fv, map, IsSerializedField(f));
						if (!ReferenceEquals(fv, nfv))
							f.SetValue(copy, nfv);
					}
				return copy;
			}
			return v;
		}
	}
}
