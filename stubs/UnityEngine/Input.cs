// Stand-in for the Unity engine, not Unity's code: keyboard and mouse as the host presses and moves
// them (Host.Press, Host.Release, Host.MoveMouse), the input settings' axes, cursor and screen.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None, Tab, Escape, Space,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Mouse0, Mouse1, Mouse2,
	}

	public static class Input {
		internal static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		internal static Vector3 s_mouse = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f);

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool anyKeyDown { get { return s_down.Count > 0; } }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return s_mouse; } }

		// -1, 0 or 1 from the axis's negative and positive keys.
		public static float GetAxis(string axisName) {
			KeyCode[] keys = ProjectSettings.Axes[axisName];
			return (GetKey(keys[1]) ? 1.0f : 0.0f) - (GetKey(keys[0]) ? 1.0f : 0.0f);
		}
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor {
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public static class Screen {
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}
}
