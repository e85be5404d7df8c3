// Stands in for the Unity 4 engine (UnityEngine): Input, Touch, TouchPhase, KeyCode (state set by Host).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only these four keys exist here; Unity's KeyCode has many more.
	/// </summary>
	public enum KeyCode { Space = 32, Escape = 27, RightArrow = 275, LeftArrow = 276 }
	/// <summary>
	/// Unity's Stationary phase (2) is not defined in this stub.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		internal Vector2 pos, delta;
		internal TouchPhase ph;
		public Vector2 position { get { return pos; } }
		public Vector2 deltaPosition { get { return delta; } }
		public TouchPhase phase { get { return ph; } }
	}

	public static class Input
	{
		internal static Vector3 mouse;
		internal static readonly bool[] held = new bool[3], prev = new bool[3], down = new bool[3], up = new bool[3];
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>(),
			keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Touch[] touchList = new Touch[0];
		internal static int tapStage;

		internal static void Reset()
		{
			mouse = Vector3.zero;
			for (int i = 0; i < 3; i++) held[i] = prev[i] = down[i] = up[i] = false;
			keys.Clear(); prevKeys.Clear(); keysDown.Clear(); keysUp.Clear();
			buttons.Clear(); axes.Clear();
			touchList = new Touch[0];
			tapStage = 0;
		}

		// A tap: button 0 and a Began touch for one frame, then release and an Ended touch, then nothing.
		internal static void BeginFrame()
		{
			if (tapStage == 1) tapStage = 2;
			else if (tapStage == 2)
			{
				held[0] = false;
				Touch t = touchList.Length > 0 ? touchList[0] : new Touch();
				t.ph = TouchPhase.Ended;
				t.delta = new Vector2(0, 0);
				touchList = new Touch[] { t };
				tapStage = 3;
			}
			else if (tapStage == 3) { touchList = new Touch[0]; tapStage = 0; }
			for (int i = 0; i < 3; i++) { down[i] = held[i] && !prev[i]; up[i] = !held[i] && prev[i]; prev[i] = held[i]; }
			keysDown.Clear(); keysUp.Clear();
			foreach (KeyCode k in keys) if (!prevKeys.Contains(k)) keysDown.Add(k);
			foreach (KeyCode k in prevKeys) if (!keys.Contains(k)) keysUp.Add(k);
			prevKeys.Clear(); prevKeys.UnionWith(keys);
		}

		/// <summary>
		/// An axis or button that was never set gives 0 or false here, whereas Unity throws an
		/// ArgumentException for one not set up in its Input Manager.
		/// </summary>
		public static float GetAxisRaw(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static bool GetButton(string buttonName) { bool v; return buttons.TryGetValue(buttonName, out v) && v; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
	}
}
