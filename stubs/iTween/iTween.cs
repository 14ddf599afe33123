// Stand-in for iTween (the tweening library), written from this project's callers; not iTween's code.
using System;
using System.Collections;
using UnityEngine;

// Each tween is an iTween component added to the target: it waits `delay`, reads the start values, moves,
// rotates or scales the transform over `time` seconds in Update (eased per `easetype`), sends `oncomplete`
// to `oncompletetarget` (default: the target) with `oncompleteparams`, and removes itself (or loops).
// Hashtable keys: position, rotation, scale (Vector3 or Transform), amount (Vector3), x, y, z, islocal,
// space, time, speed (units or degrees per second; replaces time), delay, easetype (EaseType or its name),
// looptype (LoopType or its name), name, ignoretimescale, looktarget (Vector3 or Transform), orienttopath,
// onstart/onupdate/oncomplete (+ target, + params).
// A new tween of the same kind (move, rotate, scale) on an object stops the one running there.
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	// "move", "rotate" or "scale".
	public string type;
	// "to", "by", "add" or "from".
	public string method;
	public string _name;
	public EaseType easeType = EaseType.easeOutExpo;
	public LoopType loopType = LoopType.none;
	public float time = 1f;
	public float delay = 0f;
	public bool isRunning;
	public bool isPaused;

	Hashtable args;
	bool disposed;
	bool useRealTime;
	float lastRealTime;
	float runningTime;
	bool reverse;
	bool islocal;
	Space space;
	Vector3 fromValue;
	Vector3 toValue;
	// by/add: total amount, and how much of it is already applied.
	Vector3 amount;
	Vector3 applied;
	Vector3 lastPosition;

	// ---------- static API ----------

	// Builds a Hashtable from key, value, key, value ...
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		// An odd argument count throws here, where iTween's own Hash logs an error and returns
		// null.
		if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs an even number of arguments (key, value pairs).");
		for (int i = 0; i < args.Length - 1; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", "from"); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateFrom(GameObject target, Hashtable args) { Launch(target, args, "rotate", "from"); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, "scale", "from"); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, "scale", "by"); }
	public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, "scale", "add"); }

	// Stops the tweens launched with this "name" on target.
	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (tween._name == name) tween.Dispose();
		}
	}

	static void Launch(GameObject target, Hashtable source, string type, string method)
	{
		if (target == null) return;
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry entry in source)
		{
			object value = entry.Value;
			if (value is int) value = (float)(int)value;
			else if (value is double) value = (float)(double)value;
			clean[entry.Key.ToString().ToLowerInvariant()] = value;
		}

		// One tween of a kind at a time per object: the newest wins.
		foreach (iTween running in target.GetComponents<iTween>())
		{
			// Every iTween of the same type is stopped here, whether it is running or still
			// waiting out its delay, and whatever its method. iTween's own check looks only at
			// running tweens of the same type and method.
			if (running.type == type) running.Dispose();
		}

		iTween tween = target.AddComponent<iTween>();
		tween.Init(clean, type, method);
	}

	// ---------- one tween ----------

	void Init(Hashtable arguments, string tweenType, string tweenMethod)
	{
		args = arguments;
		type = tweenType;
		method = tweenMethod;
		_name = args.Contains("name") ? (args["name"] as string) : null;
		time = GetFloat("time", 1f);
		delay = GetFloat("delay", 0f);
		easeType = GetEnum("easetype", EaseType.easeOutExpo);
		loopType = GetEnum("looptype", LoopType.none);
		useRealTime = GetBool("ignoretimescale", false);
		islocal = GetBool("islocal", false);
		// Without a space key, add tweens move and rotate in world space here and by tweens in
		// self space. iTween defaults every by and add tween to Space.Self.
		space = args.Contains("space") && args["space"] is Space ? (Space)args["space"] : (method == "by" ? Space.Self : Space.World);
		lastRealTime = Time.realtimeSinceStartup;
		isRunning = false;
	}

	void Update()
	{
		if (disposed || args == null || isPaused) return;
		float dt;
		if (useRealTime)
		{
			float now = Time.realtimeSinceStartup;
			dt = Mathf.Max(0f, now - lastRealTime);
			lastRealTime = now;
		}
		else dt = Time.deltaTime;

		if (!isRunning)
		{
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f) return;
			}
			TweenStart();
			if (disposed) return;
			Apply(reverse ? 1f : 0f);
			return;
		}

		runningTime += dt;
		if (runningTime >= time)
		{
			Apply(reverse ? 0f : 1f);
			TweenComplete();
		}
		else
		{
			float p = runningTime / time;
			Apply(reverse ? 1f - p : p);
			CallBack("onupdate");
		}
	}

	void TweenStart()
	{
		isRunning = true;
		runningTime = 0f;
		Transform t = transform;
		Vector3 distance = Vector3.zero;

		if (method == "by" || method == "add")
		{
			amount = GetVector("amount", Vector3.zero);
			if (type == "rotate" && method == "by") amount *= 360f;
			applied = Vector3.zero;
			if (type == "scale")
			{
				fromValue = t.localScale;
				if (method == "by")
				{
					Vector3 factor = GetVector("amount", Vector3.one);
					toValue = new Vector3(fromValue.x * factor.x, fromValue.y * factor.y, fromValue.z * factor.z);
				}
				else toValue = fromValue + amount;
				distance = toValue - fromValue;
			}
			else distance = amount;
		}
		else
		{
			Vector3 current = Current();
			Vector3 given = Target(current);
			if (type == "rotate")
			{
				// Shortest way round on each axis.
				given = new Vector3(current.x + DeltaAngle(current.x, given.x),
					current.y + DeltaAngle(current.y, given.y),
					current.z + DeltaAngle(current.z, given.z));
			}
			if (method == "from")
			{
				fromValue = given;
				toValue = current;
			}
			else
			{
				fromValue = current;
				toValue = given;
			}
			distance = toValue - fromValue;
		}

		if (args.Contains("speed"))
		{
			float speed = GetFloat("speed", 0f);
			time = speed > 0f ? distance.magnitude / speed : 0f;
		}
		lastPosition = t.position;
		CallBack("onstart");
	}

	// The value being tweened, as it is now.
	Vector3 Current()
	{
		Transform t = transform;
		if (type == "move") return islocal ? t.localPosition : t.position;
		if (type == "rotate") return islocal ? t.localEulerAngles : t.eulerAngles;
		return t.localScale;
	}

	// The to/from value of the arguments: the main key, then x, y, z.
	Vector3 Target(Vector3 current)
	{
		string key = type == "move" ? "position" : (type == "rotate" ? "rotation" : "scale");
		Vector3 v = current;
		if (args.Contains(key))
		{
			object value = args[key];
			Transform other = value as Transform;
			if (other != null)
			{
				if (type == "move") v = islocal ? other.localPosition : other.position;
				else if (type == "rotate") v = islocal ? other.localEulerAngles : other.eulerAngles;
				else v = other.localScale;
			}
			else if (value is Vector3) v = (Vector3)value;
		}
		if (args.Contains("x")) v.x = GetFloat("x", v.x);
		if (args.Contains("y")) v.y = GetFloat("y", v.y);
		if (args.Contains("z")) v.z = GetFloat("z", v.z);
		return v;
	}

	void Apply(float percentage)
	{
		float e = Ease(easeType, percentage);
		Transform t = transform;

		if ((method == "by" || method == "add") && type != "scale")
		{
			Vector3 total = amount * e;
			Vector3 step = total - applied;
			applied = total;
			if (type == "move") t.Translate(step, space);
			else t.Rotate(step, space);
		}
		else
		{
			Vector3 v = fromValue + (toValue - fromValue) * e;
			if (type == "move")
			{
				if (islocal) t.localPosition = v;
				else t.position = v;
			}
			else if (type == "rotate")
			{
				if (islocal) t.localEulerAngles = v;
				else t.eulerAngles = v;
			}
			else t.localScale = v;
		}

		if (args.Contains("looktarget"))
		{
			object look = args["looktarget"];
			if (look is Transform && (Transform)look != null) t.LookAt((Transform)look);
			else if (look is Vector3) t.LookAt((Vector3)look);
		}
		else if (type == "move" && GetBool("orienttopath", false))
		{
			Vector3 moved = t.position - lastPosition;
			if (moved.sqrMagnitude > 0.0000001f) t.rotation = Quaternion.LookRotation(moved);
		}
		lastPosition = t.position;
	}

	void TweenComplete()
	{
		switch (loopType)
		{
			case LoopType.none:
				isRunning = false;
				Dispose();
				CallBack("oncomplete");
				break;
			case LoopType.loop:
				runningTime = 0f;
				if ((method == "by" || method == "add") && type != "scale") applied = Vector3.zero;
				else Apply(0f);
				CallBack("oncomplete");
				break;
			case LoopType.pingPong:
				runningTime = 0f;
				reverse = !reverse;
				CallBack("oncomplete");
				break;
		}
	}

	void CallBack(string key)
	{
		if (!args.Contains(key)) return;
		string function = args[key] as string;
		if (string.IsNullOrEmpty(function)) return;
		GameObject receiver = args[key + "target"] as GameObject;
		if (receiver == null) receiver = gameObject;
		if (receiver == null) return;
		object parameter = args.Contains(key + "params") ? args[key + "params"] : null;
		receiver.SendMessage(function, parameter, SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		if (disposed) return;
		disposed = true;
		isRunning = false;
		Destroy(this);
	}

	// ---------- argument helpers ----------

	float GetFloat(string key, float fallback)
	{
		if (!args.Contains(key)) return fallback;
		object value = args[key];
		if (value is float) return (float)value;
		if (value is IConvertible) return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
		return fallback;
	}

	bool GetBool(string key, bool fallback)
	{
		if (!args.Contains(key)) return fallback;
		object value = args[key];
		if (value is bool) return (bool)value;
		if (value is string) return string.Equals((string)value, "true", StringComparison.OrdinalIgnoreCase);
		return fallback;
	}

	Vector3 GetVector(string key, Vector3 fallback)
	{
		Vector3 v = fallback;
		if (args.Contains(key) && args[key] is Vector3) v = (Vector3)args[key];
		if (args.Contains("x")) v.x = GetFloat("x", v.x);
		if (args.Contains("y")) v.y = GetFloat("y", v.y);
		if (args.Contains("z")) v.z = GetFloat("z", v.z);
		return v;
	}

	T GetEnum<T>(string key, T fallback) where T : struct
	{
		if (!args.Contains(key)) return fallback;
		object value = args[key];
		if (value is T) return (T)value;
		T parsed;
		if (value is string && Enum.TryParse<T>((string)value, true, out parsed)) return parsed;
		return fallback;
	}

	static float DeltaAngle(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		else if (d < -180f) d += 360f;
		return d;
	}

	// ---------- easing: 0 -> 0, 1 -> 1 ----------

	static float Ease(EaseType ease, float t)
	{
		t = Mathf.Clamp01(t);
		switch (ease)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return In(t, 2);
			case EaseType.easeOutQuad: return Out(t, 2);
			case EaseType.easeInOutQuad: return InOut(t, 2);
			case EaseType.easeInCubic: return In(t, 3);
			case EaseType.easeOutCubic: return Out(t, 3);
			case EaseType.easeInOutCubic: return InOut(t, 3);
			case EaseType.easeInQuart: return In(t, 4);
			case EaseType.easeOutQuart: return Out(t, 4);
			case EaseType.easeInOutQuart: return InOut(t, 4);
			case EaseType.easeInQuint: return In(t, 5);
			case EaseType.easeOutQuint: return Out(t, 5);
			case EaseType.easeInOutQuint: return InOut(t, 5);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (1f - t) * (1f - t));
			case EaseType.easeInOutCirc:
				return t < 0.5f ? 0.5f * (1f - Mathf.Sqrt(1f - 4f * t * t)) : 0.5f * (1f + Mathf.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)));
			case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
			case EaseType.easeOutBounce: return BounceOut(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? 0.5f * (1f - BounceOut(1f - 2f * t)) : 0.5f + 0.5f * BounceOut(2f * t - 1f);
			case EaseType.easeInBack: return t * t * (2.70158f * t - 1.70158f);
			case EaseType.easeOutBack: { float u = t - 1f; return 1f + u * u * (2.70158f * u + 1.70158f); }
			case EaseType.easeInOutBack:
				return t < 0.5f ? 0.5f * Ease(EaseType.easeInBack, 2f * t) : 0.5f + 0.5f * Ease(EaseType.easeOutBack, 2f * t - 1f);
			case EaseType.easeInElastic: return 1f - Ease(EaseType.easeOutElastic, 1f - t);
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
			case EaseType.easeInOutElastic:
				return t < 0.5f ? 0.5f * Ease(EaseType.easeInElastic, 2f * t) : 0.5f + 0.5f * Ease(EaseType.easeOutElastic, 2f * t - 1f);
			case EaseType.spring:
				// Overshoots and settles.
				return 1f - Mathf.Cos(t * Mathf.PI * 2.5f) * Mathf.Pow(1f - t, 2.2f);
			case EaseType.punch:
				// A punch goes out and comes back.
				return t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI) * (1f - t);
		}
		return t;
	}

	static float In(float t, int power) { return Mathf.Pow(t, power); }
	static float Out(float t, int power) { return 1f - Mathf.Pow(1f - t, power); }
	static float InOut(float t, int power)
	{
		return t < 0.5f ? 0.5f * Mathf.Pow(2f * t, power) : 1f - 0.5f * Mathf.Pow(2f - 2f * t, power);
	}

	static float BounceOut(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
