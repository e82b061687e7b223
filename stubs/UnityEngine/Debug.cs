// Stand-in for the Unity engine's Debug: messages go to standard output, one line each.
namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Engine.Print(Text(message)); }
		/// <summary>
		/// The context object is dropped; Unity uses it only to highlight that object in the
		/// Editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { Engine.Print("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogWarning(object message) { Engine.Print("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }

		// Nothing is drawn.
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
	}
}
