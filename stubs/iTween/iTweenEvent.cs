// Stand-in for the iTween Visual Editor's iTweenEvent, written from this project's callers; not its code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A named tween set up in the scene: the builder sets tweenName, type and Values (the iTween arguments,
// e.g. ev.Values["position"] = new Vector3(0, 2, 0); ev.Values["time"] = 1f; ev.Values["islocal"] = true),
// and playAutomatically (true by default: Start plays it). Play() launches the iTween of that type on the
// object, named after the event; Stop() stops it.
public class iTweenEvent : MonoBehaviour
{
	public enum TweenType
	{
		MoveAdd,
		MoveBy,
		MoveFrom,
		MoveTo,
		RotateAdd,
		RotateBy,
		RotateFrom,
		RotateTo,
		ScaleAdd,
		ScaleBy,
		ScaleFrom,
		ScaleTo,
	}

	public string tweenName = "";
	public bool playAutomatically = true;
	// Seconds to wait before the tween starts (added to a "delay" value).
	public float delay = 0f;
	public TweenType type = TweenType.MoveTo;

	Dictionary<string, object> values = new Dictionary<string, object>();

	// The iTween arguments (keys as iTween's: position, rotation, scale, amount, x, y, z, time, speed,
	// delay, easetype, looptype, islocal, oncomplete, oncompletetarget, oncompleteparams ...).
	public Dictionary<string, object> Values
	{
		get { return values; }
		set { values = value == null ? new Dictionary<string, object>() : value; }
	}

	// The event called `name` on obj; throws ArgumentException when there is none, as the original does.
	public static iTweenEvent GetEvent(GameObject obj, string name)
	{
		iTweenEvent[] events = obj.GetComponents<iTweenEvent>();
		foreach (iTweenEvent ev in events)
		{
			if (ev.tweenName == name) return ev;
		}
		throw new ArgumentException("No tween with the name '" + name + "' could be found on the GameObject named '" + obj.name + "'");
	}

	// An instantiated copy gets its own Values.
	internal override void EngineCloned()
	{
		values = new Dictionary<string, object>(values);
	}

	void Start()
	{
		if (playAutomatically) Play();
	}

	public void Play()
	{
		if (!string.IsNullOrEmpty(tweenName)) Stop();

		Hashtable args = new Hashtable();
		foreach (KeyValuePair<string, object> pair in values) args[pair.Key] = pair.Value;
		if (!string.IsNullOrEmpty(tweenName)) args["name"] = tweenName;
		if (delay > 0f)
		{
			float extra = 0f;
			if (args.Contains("delay") && args["delay"] is IConvertible) extra = Convert.ToSingle(args["delay"]);
			args["delay"] = delay + extra;
		}

		switch (type)
		{
			case TweenType.MoveAdd: iTween.MoveAdd(gameObject, args); break;
			case TweenType.MoveBy: iTween.MoveBy(gameObject, args); break;
			case TweenType.MoveFrom: iTween.MoveFrom(gameObject, args); break;
			case TweenType.MoveTo: iTween.MoveTo(gameObject, args); break;
			case TweenType.RotateAdd: iTween.RotateAdd(gameObject, args); break;
			case TweenType.RotateBy: iTween.RotateBy(gameObject, args); break;
			case TweenType.RotateFrom: iTween.RotateFrom(gameObject, args); break;
			case TweenType.RotateTo: iTween.RotateTo(gameObject, args); break;
			case TweenType.ScaleAdd: iTween.ScaleAdd(gameObject, args); break;
			case TweenType.ScaleBy: iTween.ScaleBy(gameObject, args); break;
			case TweenType.ScaleFrom: iTween.ScaleFrom(gameObject, args); break;
			case TweenType.ScaleTo: iTween.ScaleTo(gameObject, args); break;
		}
	}

	public void Stop()
	{
		iTween.StopByName(gameObject, tweenName);
	}
}
