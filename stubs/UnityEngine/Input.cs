// Stands in for part of Unity's UnityEngine: Input (fed by the host) and KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Delete = 127, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43,
		Comma = 44, Minus = 45, Period = 46, Slash = 47, Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightCommand = 309, RightApple = 309, RightWindows = 312,
		AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
		JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335,
		JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339
	}

	public static class Input
	{
		// what the host has fed in, and the edges since the last frame
		static HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_PressedSince = new HashSet<KeyCode>(), s_ReleasedSince = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Vector3 s_Mouse, s_LastMouse, s_MouseDelta;
		static string s_PendingString = "", s_InputString = "";

		// ---- the host's feed (contract) ----
		public static void SetMousePosition(Vector3 position) { s_Mouse = position; }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && s_Held.Add(key)) s_PressedSince.Add(key);
			if (!down && s_Held.Remove(key)) s_ReleasedSince.Add(key);
		}
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
		public static void SetInputString(string text) { s_PendingString += text ?? ""; }

		internal static void BeginFrame()
		{
			Swap(s_Down, s_PressedSince);
			Swap(s_Up, s_ReleasedSince);
			s_InputString = s_PendingString;
			s_PendingString = "";
			s_MouseDelta = s_Mouse - s_LastMouse;
			s_LastMouse = s_Mouse;
		}
		static void Swap(HashSet<KeyCode> now, HashSet<KeyCode> since) { now.Clear(); now.UnionWith(since); since.Clear(); }

		internal static void Reset()
		{
			s_Held.Clear(); s_PressedSince.Clear(); s_ReleasedSince.Clear(); s_Down.Clear(); s_Up.Clear();
			s_Axes.Clear();
			s_Mouse = s_LastMouse = s_MouseDelta = Vector3.zero;
			s_PendingString = s_InputString = "";
		}

		// ---- Unity's API ----
		public static Vector3 mousePosition { get { return s_Mouse; } }
		public static string inputString { get { return s_InputString; } }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }
		/// <summary>
		/// Always 0 in this stub. Unity counts the touches on the screen in the current frame.
		/// </summary>
		public static int touchCount { get { return 0; } }

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		// buttons: Unity's default bindings of the fire buttons
		static KeyCode[] DefaultKeys(string button)
		{
			switch (button) {
			case "Fire1": return new KeyCode[] { KeyCode.Mouse0, KeyCode.LeftControl };
			case "Fire2": return new KeyCode[] { KeyCode.Mouse1, KeyCode.LeftAlt };
			case "Fire3": return new KeyCode[] { KeyCode.Mouse2, KeyCode.LeftCommand };
			case "Jump": return new KeyCode[] { KeyCode.Space };
			case "Submit": return new KeyCode[] { KeyCode.Return, KeyCode.KeypadEnter };
			case "Cancel": return new KeyCode[] { KeyCode.Escape };
			}
			// A button name not in this switch gets an empty key array, so GetButton,
			// GetButtonDown and GetButtonUp return false. Unity throws an ArgumentException for a
			// button that is not set up in its input settings.
			return new KeyCode[0];
		}
		public static bool GetButton(string buttonName)
		{
			foreach (KeyCode k in DefaultKeys(buttonName)) if (GetKey(k)) return true;
			return false;
		}
		public static bool GetButtonDown(string buttonName)
		{
			foreach (KeyCode k in DefaultKeys(buttonName)) if (GetKeyDown(k)) return true;
			return false;
		}
		public static bool GetButtonUp(string buttonName)
		{
			foreach (KeyCode k in DefaultKeys(buttonName)) if (GetKeyUp(k)) return true;
			return false;
		}

		// axes: what the host set, else Unity's default axes from the keys and the mouse
		public static float GetAxisRaw(string axisName)
		{
			float v;
			if (s_Axes.TryGetValue(axisName, out v)) return v;
			switch (axisName) {
			case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
			case "Mouse X": return s_MouseDelta.x * 0.1f;
			case "Mouse Y": return s_MouseDelta.y * 0.1f;
			}
			// An axis name the host never set, and that is not one of these four, gives 0 here.
			// Unity throws an ArgumentException for an axis that is not set up.
			return 0f;
		}
		/// <summary>
		/// Returns the raw value with no smoothing. Unity's GetAxis eases keyboard axes toward
		/// their target over several frames by the axis's sensitivity and gravity.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		// Unity's key names: "a", "1", "[1]", "space", "left shift", "up", "f1", "mouse 0" ...
		public static KeyCode KeyFromName(string name)
		{
			string n = name.ToLowerInvariant().Trim();
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (NameOf(k) == n) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
		static string NameOf(KeyCode k)
		{
			string s = k.ToString();
			if (s.StartsWith("Alpha") && s.Length == 6) return s.Substring(5);
			if (s.StartsWith("Keypad") && s.Length == 7) return "[" + s.Substring(6) + "]";
			if (s.EndsWith("Arrow")) return s.Substring(0, s.Length - 5).ToLowerInvariant();
			if (s.StartsWith("Mouse")) return "mouse " + s.Substring(5);
			string r = "";
			for (int i = 0; i < s.Length; i++) {
				if (i > 0 && char.IsUpper(s[i]) && !char.IsUpper(s[i - 1])) r += " ";
				r += char.ToLowerInvariant(s[i]);
			}
			return r.Replace("control", "ctrl").Replace("command", "cmd").Replace("keypad enter", "enter");
		}
	}
}
