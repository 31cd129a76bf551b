// Stand-in for UnityEngine.Debug: log lines to standard output (errors tagged).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			Log("[error] " + message);
		}

		public static void LogException(Exception exception)
		{
			Log("[exception] " + exception);
		}
	}
}
