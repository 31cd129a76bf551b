// Stands in for Unity Analytics (UnityEngine.Analytics.Analytics). Nothing is sent; calls are printed
// as "[analytics] ..." lines.
using System;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void SetUserId(string userId)
		{
			Console.WriteLine("[analytics] unity user " + userId);
		}
	}
}
