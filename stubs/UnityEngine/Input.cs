// Plain stand-in of the Unity 4 scripting API: Input, a device that the host sets (pointer, keys, tilt).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public int tapCount { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public sealed class Input
	{
		static Vector3 s_pointer, s_lastPointer;
		static bool s_down, s_wasDown, s_downEdge, s_upEdge;
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_lastKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();
		static Vector3 s_acceleration;
		static Touch[] s_touches = new Touch[0];

		// ---- host side ----
		public static void SetPointer(Vector3 screenPos, bool down) { s_pointer = screenPos; s_down = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) s_keys.Add(key); else s_keys.Remove(key); }
		public static void SetAcceleration(Vector3 a) { s_acceleration = a; }

		// Edges of this frame against the state of the last one; the pointer is also touch 0.
		internal static void BeginFrame()
		{
			s_downEdge = s_down && !s_wasDown;
			s_upEdge = !s_down && s_wasDown;
			if (s_down || s_upEdge)
			{
				Touch t = new Touch();
				t.position = new Vector2(s_pointer.x, s_pointer.y);
				t.deltaPosition = s_downEdge ? Vector2.zero : new Vector2(s_pointer.x - s_lastPointer.x, s_pointer.y - s_lastPointer.y);
				t.deltaTime = Time.Frame;
				t.tapCount = 1;
				t.phase = s_downEdge ? TouchPhase.Began : s_upEdge ? TouchPhase.Ended
					: (s_pointer.x != s_lastPointer.x || s_pointer.y != s_lastPointer.y) ? TouchPhase.Moved : TouchPhase.Stationary;
				s_touches = new Touch[] { t };
			}
			else s_touches = new Touch[0];
			s_wasDown = s_down;
			s_lastPointer = s_pointer;

			s_keysDown = new HashSet<KeyCode>(s_keys); s_keysDown.ExceptWith(s_lastKeys);
			s_keysUp = new HashSet<KeyCode>(s_lastKeys); s_keysUp.ExceptWith(s_keys);
			s_lastKeys = new HashSet<KeyCode>(s_keys);
		}

		internal static void Clear()
		{
			s_pointer = s_lastPointer = Vector3.zero;
			s_down = s_wasDown = s_downEdge = s_upEdge = false;
			s_keys.Clear(); s_lastKeys.Clear(); s_keysDown.Clear(); s_keysUp.Clear();
			s_acceleration = Vector3.zero;
			s_touches = new Touch[0];
		}

		// ---- game side ----
		public static Vector3 mousePosition { get { return s_pointer; } }
		/// <summary>
		/// Only button 0 can ever read as pressed here, since the host sets a single pointer;
		/// buttons 1 and 2 always give false, unlike Unity, which reports them.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_downEdge; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_upEdge; }

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }

		public static Vector3 acceleration { get { return s_acceleration; } }
		/// <summary>
		/// Gives 0 for any axis name here, unlike Unity, which returns the value of the axis set up
		/// in the Input Manager and throws for an unknown name.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }

		public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 ? s_down : s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 ? s_downEdge : s_keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 ? s_upEdge : s_keysUp.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		// Unity's key names: "escape", "space", "return", "left shift", "up", "a", "1", ...
		static KeyCode KeyFromName(string name)
		{
			string n = name.ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return (KeyCode)n[0];
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return (KeyCode)n[0];
			switch (n)
			{
				case "escape": return KeyCode.Escape;
				case "space": return KeyCode.Space;
				case "return": return KeyCode.Return;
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
				case "menu": return KeyCode.Menu;
				case "mouse 0": return KeyCode.Mouse0;
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}
}
