// Stand-in for Unity's Input and KeyCode: keys and mouse buttons are pressed and released by the start's commands.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Space = 32,
		A = 97,
		D = 100,
		E = 101,
		Q = 113,
		S = 115,
		W = 119,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		CapsLock = 301,
		LeftShift = 304,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pendingUp = new HashSet<KeyCode>();
		static Vector3 m_MousePosition;

		public static Vector3 mousePosition { get { return m_MousePosition; } }

		internal static void SetMouse(float x, float y) { m_MousePosition = new Vector3(x, y, 0f); }
		internal static void Press(KeyCode k) { pendingDown.Add(k); }
		internal static void Release(KeyCode k) { pendingUp.Add(k); }
		internal static void MouseDown(int button) { Press(KeyCode.Mouse0 + button); }
		internal static void MouseUp(int button) { Release(KeyCode.Mouse0 + button); }

		internal static void BeginFrame()
		{
			foreach (var k in pendingDown) if (held.Add(k)) down.Add(k);
			foreach (var k in pendingUp) if (held.Remove(k)) up.Add(k);
			pendingDown.Clear();
			pendingUp.Clear();
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); pendingDown.Clear(); pendingUp.Clear();
			m_MousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key) || up.Contains(key) && down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		/// <summary>
		/// Always returns 0 and ignores axisName; Unity returns the named axis's current value and
		/// throws for a name that is not set up as an axis.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
	}
}
