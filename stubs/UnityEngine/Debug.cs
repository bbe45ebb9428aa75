// Plain stand-in of the Unity 4 scripting API: Debug, one line on standard output per message.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }

		// One line on standard output; the whole stack goes to standard error.
		public static void LogException(Exception exception)
		{
			string at = "";
			if (exception.StackTrace != null)
			{
				string first = exception.StackTrace.Split('\n')[0].Trim();
				at = " (" + first + ")";
			}
			Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + at);
			Console.Error.WriteLine(exception.ToString());
		}
	}
}
