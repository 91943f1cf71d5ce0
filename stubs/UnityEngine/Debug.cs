// Stands in for UnityEngine.Debug: each log is one line on standard output.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { Print("", message); }

		public static void LogWarning(object message) { Print("Warning: ", message); }

		public static void LogError(object message) { Print("Error: ", message); }

		static void Print(string strPrefix, object message)
		{
			string s = message == null ? "Null" : message.ToString();
			Console.WriteLine(strPrefix + s.Replace("\r", "").Replace("\n", "\\n"));
		}
	}
}
