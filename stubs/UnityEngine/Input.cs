// Stand-in for Unity's Input, KeyCode, Touch and TouchPhase: reports the state that the host or a
// test sets (mouse position and buttons, key presses, touches).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	// Settable, so that a test can make the touches it needs.
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static bool[] s_held = new bool[3];
		static bool[] s_down = new bool[3];
		static bool[] s_up = new bool[3];
		static HashSet<KeyCode> s_keysPressed = new HashSet<KeyCode>();

		// Stand-in controls: the mouse position and the current touches.
		public static Vector3 mousePosition { get; set; }
		public static List<Touch> touches = new List<Touch>();

		// Stand-in control: a change shows in GetMouseButtonDown/Up during the next frame.
		public static void SetMouseButton(int button, bool down)
		{
			if (s_held[button] == down) return;
			s_held[button] = down;
			if (down) s_down[button] = true;
			else s_up[button] = true;
		}

		// Stand-in control: the key shows in GetKeyDown and GetKeyUp during the next frame.
		public static void PressKey(KeyCode key) { s_keysPressed.Add(key); }

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_held[button]; }

		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_down[button]; }

		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_up[button]; }

		public static bool GetKeyDown(KeyCode key) { return s_keysPressed.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return s_keysPressed.Contains(key); }

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		// At the end of each frame: the one-frame flags are over.
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) s_down[i] = s_up[i] = false;
			s_keysPressed.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			for (int i = 0; i < 3; i++) s_held[i] = false;
			mousePosition = Vector3.zero;
			touches.Clear();
		}
	}
}
