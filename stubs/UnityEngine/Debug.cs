// Stand-in for Unity's Debug: the log goes to the console; drawing does nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(Text(message)); }

		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }

		public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		static string Text(object message) { return message != null ? message.ToString() : "Null"; }
	}
}
