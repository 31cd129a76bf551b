using System;
using System.Collections.Generic;

namespace BraviNor.PlatformUtils
{
	/// <summary>
	/// Local notifications. The device's notification service is a stand-in: what is scheduled is
	/// kept in Scheduled (by id) and every call is printed.
	/// </summary>
	public static class Notifications
	{
		public static readonly Dictionary<int, (long Seconds, string Message)> Scheduled = new Dictionary<int, (long Seconds, string Message)>();

		public static void RegisterForNotifications()
		{
			Console.WriteLine("[notifications] register");
		}

		public static void CancelAllNotifications(List<int> ids)
		{
			foreach (int id in ids)
			{
				Scheduled.Remove(id);
				Console.WriteLine("[notifications] cancel " + id);
			}
		}

		public static void ScheduleNotification(int id, long seconds, string message, string imagePath)
		{
			Scheduled[id] = (seconds, message);
			Console.WriteLine("[notifications] schedule " + id + " in " + seconds + "s: " + message);
		}
	}
}
