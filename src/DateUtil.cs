using System;
using System.Globalization;

/// <summary>
/// Server times are Unix seconds (UTC); durations in seconds are shown as days, hours, minutes and
/// seconds. A negative duration shows as zero.
/// </summary>
public static class DateUtil
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static DateTime ConvertToDateTime(int unixSeconds)
	{
		return Epoch.AddSeconds(unixSeconds);
	}

	/// <summary>
	/// A time of unspecified kind is taken as UTC.
	/// </summary>
	public static int ConvertToInt32(DateTime time)
	{
		if (time.Kind == DateTimeKind.Local)
			time = time.ToUniversalTime();
		return (int)Math.Floor((time - Epoch).TotalSeconds);
	}

	/// <summary>
	/// "1d 02:03:04", or "02:03:04" under a day.
	/// </summary>
	public static string FormatTimeToDHMS(int seconds)
	{
		seconds = Math.Max(seconds, 0);
		int days = seconds / GameServerConstants.SecondsInDay;
		string hms = Format("{0:00}:{1:00}:{2:00}", (seconds % GameServerConstants.SecondsInDay) / 3600, (seconds % 3600) / 60, seconds % 60);
		if (days > 0)
			return Format("{0}d {1}", days, hms);
		return hms;
	}

	/// <summary>
	/// "26:03:04": hours, minutes, seconds.
	/// </summary>
	public static string FormatTimeToHMS(int seconds)
	{
		seconds = Math.Max(seconds, 0);
		return Format("{0:00}:{1:00}:{2:00}", seconds / 3600, (seconds % 3600) / 60, seconds % 60);
	}

	/// <summary>
	/// "63:04": minutes, seconds.
	/// </summary>
	public static string FormatTimeToMS(int seconds)
	{
		seconds = Math.Max(seconds, 0);
		return Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
	}

	/// <summary>
	/// The two largest units: "1d 2h", "2h 3m", "3m 4s", "4s".
	/// </summary>
	public static string FormatTimeToSmallDHMS(int seconds)
	{
		seconds = Math.Max(seconds, 0);
		int days = seconds / GameServerConstants.SecondsInDay;
		int hours = (seconds % GameServerConstants.SecondsInDay) / 3600;
		int minutes = (seconds % 3600) / 60;
		int secs = seconds % 60;
		if (days > 0)
			return Format("{0}d {1}h", days, hours);
		if (hours > 0)
			return Format("{0}h {1}m", hours, minutes);
		if (minutes > 0)
			return Format("{0}m {1}s", minutes, secs);
		return Format("{0}s", secs);
	}

	/// <summary>
	/// The largest unit only: "1d", "2h", "3m", "4s".
	/// </summary>
	public static string FormatTimeToTinyDHMS(int seconds)
	{
		seconds = Math.Max(seconds, 0);
		if (seconds >= GameServerConstants.SecondsInDay)
			return Format("{0}d", seconds / GameServerConstants.SecondsInDay);
		if (seconds >= 3600)
			return Format("{0}h", seconds / 3600);
		if (seconds >= 60)
			return Format("{0}m", seconds / 60);
		return Format("{0}s", seconds);
	}

	private static string Format(string format, params object[] args)
	{
		return string.Format(CultureInfo.InvariantCulture, format, args);
	}
}
