/*
 * Keeps dates in PlayerPrefs as their tick count in decimal text and reads them back; a missing
 * key or text that won't parse reads as DateTime.MinValue.
 */
using System;
using UnityEngine;

namespace Bravinor
{
	/// <summary>
	/// Dates kept in PlayerPrefs, as their ticks in a string.
	/// </summary>
	public static class PlayerPrefsUtils
	{
		public static DateTime GetDateTime(string key)
		{
			long ticks;
			if (!PlayerPrefs.HasKey(key) || !long.TryParse(PlayerPrefs.GetString(key), out ticks))
			{
				return DateTime.MinValue;
			}
			return new DateTime(ticks);
		}

		public static void SetDateTime(string key, DateTime value)
		{
			// Only the ticks are kept, so a date read back has DateTimeKind.Unspecified, whatever
			// kind was written.
			PlayerPrefs.SetString(key, value.Ticks.ToString());
		}

		public static bool HasDateTime(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static void DeleteDateTime(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}
	}
}
