// Stand-in for Unity's UnityEngine.Debug: each log call writes one line to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(Text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("WARNING: " + Text(message));
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine("ERROR: " + Text(message));
		}

		private static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
