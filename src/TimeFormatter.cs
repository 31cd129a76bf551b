/// <summary>
/// Formats whole seconds for the timers and durations on screen; negative values show as zero.
/// </summary>
public static class TimeFormatter
{
	/// <summary>
	/// A countdown: "29:59" under an hour, "71:59:59" (whole hours) from an hour up.
	/// </summary>
	public static string GetFormattedTime(int seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		if (seconds < 3600)
		{
			return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
		}
		return GetLongFormatedTime(seconds);
	}

	/// <summary>
	/// A duration in the largest units, zero parts left out: "3h", "12h", "3d", "1h 20m".
	/// </summary>
	public static string GetShortFormattedTime(int seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		int days = seconds / 86400;
		int hours = seconds / 3600 % 24;
		int minutes = seconds / 60 % 60;
		string result = "";
		if (days > 0)
		{
			result += days + "d";
		}
		if (hours > 0)
		{
			result += (result.Length > 0 ? " " : "") + hours + "h";
		}
		if (minutes > 0 || result.Length == 0)
		{
			result += (result.Length > 0 ? " " : "") + minutes + "m";
		}
		return result;
	}

	/// <summary>
	/// A countdown with hours always shown: "23:59:59".
	/// </summary>
	public static string GetLongFormatedTime(int seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}
}
