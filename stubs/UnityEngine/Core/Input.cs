// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity 4 API), written for this project's scripts; the host feeds the state.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
			// The tap count is always 1 here, whereas Unity counts consecutive taps.
			this.tapCount = 1;
		}

		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase) : this(fingerId, position, phase)
		{
			this.deltaPosition = deltaPosition;
		}

		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysPrev = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		static Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		static HashSet<string> buttonsPrev = new HashSet<string>();
		static HashSet<string> buttonsDown = new HashSet<string>();
		static HashSet<string> buttonsUp = new HashSet<string>();

		static Dictionary<string, float> axes = new Dictionary<string, float>();

		static bool[] mouse = new bool[7];
		static bool[] mousePrev = new bool[7];
		static bool[] mouseDown = new bool[7];
		static bool[] mouseUp = new bool[7];
		static Vector3 mousePositionValue;

		static Touch[] touchList = new Touch[0];
		static bool touchesSetThisFrame;

		internal static void Reset()
		{
			keys.Clear();
			keysPrev.Clear();
			keysDown.Clear();
			keysUp.Clear();
			buttons.Clear();
			buttonsPrev.Clear();
			buttonsDown.Clear();
			buttonsUp.Clear();
			axes.Clear();
			mouse = new bool[7];
			mousePrev = new bool[7];
			mouseDown = new bool[7];
			mouseUp = new bool[7];
			mousePositionValue = new Vector3(0f, 0f, 0f);
			touchList = new Touch[0];
			touchesSetThisFrame = false;
			multiTouchEnabled = true;
		}

		// ---- host side (contract item 10): the state is held until changed ----

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed)
				keys.Add(key);
			else
				keys.Remove(key);
		}

		public static void SetButton(string buttonName, bool pressed)
		{
			buttons[buttonName] = pressed;
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		public static void SetMouseButton(int button, bool pressed)
		{
			if (button >= 0 && button < mouse.Length)
				mouse[button] = pressed;
		}

		public static void SetMousePosition(Vector3 position)
		{
			mousePositionValue = position;
		}

		// touches as the next frames see them; after a frame Began/Moved become Stationary and Ended/Canceled go away
		public static void SetTouches(params Touch[] touches)
		{
			touchList = touches == null ? new Touch[0] : (Touch[])touches.Clone();
			touchesSetThisFrame = true;
		}

		// ---- frame bookkeeping ----

		internal static void BeginFrame()
		{
			keysDown.Clear();
			keysUp.Clear();
			foreach (KeyCode k in keys)
				if (!keysPrev.Contains(k))
					keysDown.Add(k);
			foreach (KeyCode k in keysPrev)
				if (!keys.Contains(k))
					keysUp.Add(k);
			keysPrev = new HashSet<KeyCode>(keys);

			buttonsDown.Clear();
			buttonsUp.Clear();
			HashSet<string> held = new HashSet<string>();
			foreach (KeyValuePair<string, bool> kv in buttons)
				if (kv.Value)
					held.Add(kv.Key);
			foreach (string b in held)
				if (!buttonsPrev.Contains(b))
					buttonsDown.Add(b);
			foreach (string b in buttonsPrev)
				if (!held.Contains(b))
					buttonsUp.Add(b);
			buttonsPrev = held;

			for (int i = 0; i < mouse.Length; i++)
			{
				mouseDown[i] = mouse[i] && !mousePrev[i];
				mouseUp[i] = !mouse[i] && mousePrev[i];
				mousePrev[i] = mouse[i];
			}
			touchesSetThisFrame = false;
		}

		internal static void EndFrame()
		{
			if (touchesSetThisFrame)
				return;
			List<Touch> next = new List<Touch>();
			foreach (Touch t in touchList)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					continue;
				Touch n = t;
				n.phase = TouchPhase.Stationary;
				n.deltaPosition = new Vector2(0f, 0f);
				next.Add(n);
			}
			touchList = next.ToArray();
		}

		// ---- keys ----

		public static bool GetKeyDown(KeyCode key)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
				return GetMouseButtonDown(key - KeyCode.Mouse0);
			return keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
				return GetMouseButtonUp(key - KeyCode.Mouse0);
			return keysUp.Contains(key);
		}

		public static bool anyKeyDown
		{
			get
			{
				if (keysDown.Count > 0 || buttonsDown.Count > 0)
					return true;
				foreach (bool b in mouseDown)
					if (b)
						return true;
				return false;
			}
		}

		// ---- buttons and axes ----

		public static bool GetButtonDown(string buttonName)
		{
			// An undefined button name reads as false here, and the same holds for GetButtonUp;
			// Unity throws for names missing from its input settings.
			return buttonName != null && buttonsDown.Contains(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return buttonName != null && buttonsUp.Contains(buttonName);
		}

		public static float GetAxis(string axisName)
		{
			float v;
			// An axis that was never set reads as 0, and a set value comes back exactly as given;
			// Unity throws for an undefined axis and smooths keyboard-driven axes by gravity and
			// sensitivity.
			return axisName != null && axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		// ---- mouse ----

		public static bool GetMouseButton(int button)
		{
			return button >= 0 && button < mouse.Length && mouse[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < mouseDown.Length && mouseDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button >= 0 && button < mouseUp.Length && mouseUp[button];
		}

		public static Vector3 mousePosition
		{
			get { return mousePositionValue; }
		}

		// ---- touches ----

		public static int touchCount
		{
			get { return touchList.Length; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])touchList.Clone(); }
		}

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchList.Length)
				throw new ArgumentException("Index out of bounds.");
			return touchList[index];
		}

		public static bool multiTouchEnabled { get; set; } = true;
	}

	/// <summary>
	/// Only a few of Unity's key codes are defined here, with the same numbers Unity gives them.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		E = 101,
		Mouse0 = 323,
		Mouse6 = 329
	}
}
