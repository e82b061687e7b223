// Stand-in for the Unity engine's Input, Touch, KeyCode and Screen: the program feeds keys, touches and the mouse position.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly object sLock = new object();
		static HashSet<KeyCode> sQueued = new HashSet<KeyCode>(), sDown = new HashSet<KeyCode>();
		static Touch[] sTouches = new Touch[0];

		public static Vector3 mousePosition { get; set; }

		// GetKeyDown(key) is true during the next frame only.
		public static void QueueKeyDown(KeyCode key) { lock (sLock) sQueued.Add(key); }
		internal static void BeginFrame() { lock (sLock) { sDown = sQueued; sQueued = new HashSet<KeyCode>(); } }
		public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }

		// The touches stay until the next call.
		public static void SetTouches(params Touch[] touches) { sTouches = touches ?? new Touch[0]; }
		public static int touchCount { get { return sTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
