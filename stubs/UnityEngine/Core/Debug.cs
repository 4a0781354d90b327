// Stand-in for UnityEngine.Debug (Unity engine core): log messages to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object gate = new object();

		static void Write(string level, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (gate)
			{
				if (level == null)
					Console.Out.WriteLine(text);
				else
					Console.Out.WriteLine(level + ": " + text);
				Console.Out.Flush();
			}
		}

		// The start plays a release player.
		public static bool isDebugBuild
		{
			get { return false; }
		}

		public static void Log(object message)
		{
			Write(null, message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning", message);
		}

		public static void LogError(object message)
		{
			Write("Error", message);
		}

		public static void LogException(Exception exception)
		{
			Write("Exception", exception);
		}
	}
}
