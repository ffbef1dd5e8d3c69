// Stand-in for the Unity engine: key input and the frame clock.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Menu = 319, Mouse0 = 323, Mouse1 = 324, JoystickButton0 = 330, JoystickButton1 = 331
	}

	public static class Input {
		// down and clicks last one frame; held lasts while Host.Hold runs.
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode> (), held = new HashSet<KeyCode> ();
		internal static readonly HashSet<int> clicks = new HashSet<int> ();
		public static bool GetKeyDown (KeyCode key) => down.Contains (key);
		public static bool GetKey (KeyCode key) => down.Contains (key) || held.Contains (key);
		public static bool GetMouseButtonDown (int button) => clicks.Contains (button);
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = Host.FrameTime;
	}
}
