// Stand-in for the Unity 4 engine (UnityEngine): Input read from state that host/ and tests set.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Return = 13, Space = 32, Alpha2 = 50, Alpha4 = 52, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		private static HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static HashSet<KeyCode> before = new HashSet<KeyCode>();
		private static Touch[] currentTouches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && before.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		public static bool anyKey { get { return held.Count > 0; } }

		public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				held.Add(key);
			else
				held.Remove(key);
		}

		public static void SetMouseButton(int button, bool down)
		{
			SetKey(KeyCode.Mouse0 + button, down);
		}

		public static void SetMousePosition(Vector3 position)
		{
			mousePosition = position;
		}

		public static void SetTouches(params Touch[] touches)
		{
			currentTouches = touches;
		}

		internal static void EndFrame()
		{
			before = new HashSet<KeyCode>(held);
		}

		internal static void Reset()
		{
			held.Clear();
			before.Clear();
			currentTouches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
