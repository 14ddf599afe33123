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
			this.tapCount = 1;
		}

		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase) : this(fingerId, position, phase)
		{
			this.deltaPosition = deltaPosition;
		}

		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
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

		static Vector3 accelerationValue;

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
			accelerationValue = new Vector3(0f, 0f, 0f);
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

		public static void SetAcceleration(Vector3 value)
		{
			accelerationValue = value;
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

		public static bool GetKey(KeyCode key)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
				return GetMouseButton(key - KeyCode.Mouse0);
			return keys.Contains(key);
		}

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

		public static bool GetKey(string name)
		{
			return GetKey(KeyFromName(name));
		}

		public static bool GetKeyDown(string name)
		{
			return GetKeyDown(KeyFromName(name));
		}

		public static bool GetKeyUp(string name)
		{
			return GetKeyUp(KeyFromName(name));
		}

		static KeyCode KeyFromName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return KeyCode.None;
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1)
			{
				char c = n[0];
				if (c >= 'a' && c <= 'z')
					return (KeyCode)((int)KeyCode.A + (c - 'a'));
				if (c >= '0' && c <= '9')
					return (KeyCode)((int)KeyCode.Alpha0 + (c - '0'));
				return (KeyCode)(int)c;
			}
			switch (n)
			{
				case "space": return KeyCode.Space;
				case "escape": return KeyCode.Escape;
				case "return": return KeyCode.Return;
				case "enter": return KeyCode.KeypadEnter;
				case "tab": return KeyCode.Tab;
				case "backspace": return KeyCode.Backspace;
				case "delete": return KeyCode.Delete;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "left alt": return KeyCode.LeftAlt;
				case "right alt": return KeyCode.RightAlt;
				case "mouse 0": return KeyCode.Mouse0;
				case "mouse 1": return KeyCode.Mouse1;
				case "mouse 2": return KeyCode.Mouse2;
			}
			if (n.Length >= 2 && n[0] == 'f')
			{
				int f;
				if (int.TryParse(n.Substring(1), out f) && f >= 1 && f <= 15)
					return (KeyCode)((int)KeyCode.F1 + f - 1);
			}
			KeyCode parsed;
			if (Enum.TryParse<KeyCode>(name.Replace(" ", ""), true, out parsed))
				return parsed;
			return KeyCode.None;
		}

		public static bool anyKey
		{
			get
			{
				if (keys.Count > 0)
					return true;
				foreach (bool b in mouse)
					if (b)
						return true;
				foreach (KeyValuePair<string, bool> kv in buttons)
					if (kv.Value)
						return true;
				return false;
			}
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

		public static bool GetButton(string buttonName)
		{
			bool b;
			return buttonName != null && buttons.TryGetValue(buttonName, out b) && b;
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttonName != null && buttonsDown.Contains(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return buttonName != null && buttonsUp.Contains(buttonName);
		}

		public static float GetAxis(string axisName)
		{
			float v;
			return axisName != null && axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static float GetAxisRaw(string axisName)
		{
			return GetAxis(axisName);
		}

		public static void ResetInputAxes()
		{
			axes.Clear();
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

		public static Vector3 acceleration
		{
			get { return accelerationValue; }
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Exclaim = 33,
		DoubleQuote = 34,
		Hash = 35,
		Dollar = 36,
		Ampersand = 38,
		Quote = 39,
		LeftParen = 40,
		RightParen = 41,
		Asterisk = 42,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Caret = 94,
		Underscore = 95,
		BackQuote = 96,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		F13 = 294,
		F14 = 295,
		F15 = 296,
		Numlock = 300,
		CapsLock = 301,
		ScrollLock = 302,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		RightApple = 309,
		RightCommand = 309,
		LeftApple = 310,
		LeftCommand = 310,
		LeftWindows = 311,
		RightWindows = 312,
		AltGr = 313,
		Help = 315,
		Print = 316,
		SysReq = 317,
		Break = 318,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333
	}
}
