using System;
using UnityEngine;

/// <summary>
/// The server's clock: the server time (Unix seconds) given at Init, moved on by the real time
/// passed since; with the start of the server day and that day's day of week, the day of any
/// later time.
/// </summary>
public class ServerTimeData
{
	private int serverTime;
	private float realtimeAtInit;
	private int dayStartTime;
	private ServerDayOfWeek dayOfWeek;

	public void Init(DateTime serverTime, int dayStartTime, ServerDayOfWeek dayOfWeek)
	{
		this.serverTime = DateUtil.ConvertToInt32(serverTime);
		this.realtimeAtInit = Time.realtimeSinceStartup;
		this.dayStartTime = dayStartTime;
		this.dayOfWeek = dayOfWeek;
	}

	public int GetServerTimeNow()
	{
		return serverTime + (int)(Time.realtimeSinceStartup - realtimeAtInit);
	}

	/// <summary>
	/// Start of the server day that holds the given time.
	/// </summary>
	public int GetDayStartTime(int time)
	{
		int days = (int)Math.Floor((time - dayStartTime) / (double)GameServerConstants.SecondsInDay);
		return dayStartTime + days * GameServerConstants.SecondsInDay;
	}

	/// <summary>
	/// Day of week of the given time (Monday..Sunday).
	/// </summary>
	public ServerDayOfWeek GetDayOfWeek(int time)
	{
		int days = (GetDayStartTime(time) - dayStartTime) / GameServerConstants.SecondsInDay;
		int day = ((int)dayOfWeek - 1 + days) % 7;
		if (day < 0)
			day += 7;
		return (ServerDayOfWeek)(day + 1);
	}

	/// <summary>
	/// Seconds from time until the given day starts; 0 on that day or for Any.
	/// </summary>
	public int GetTimeUntilDayOfWeek(int time, ServerDayOfWeek day)
	{
		if (day == ServerDayOfWeek.Any)
			return 0;
		int daysAhead = ((int)day - (int)GetDayOfWeek(time) + 7) % 7;
		if (daysAhead == 0)
			return 0;
		return GetDayStartTime(time) + daysAhead * GameServerConstants.SecondsInDay - time;
	}
}
