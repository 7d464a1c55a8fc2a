// Stands in for the game server: the PvP week, which runs Monday to Monday (UTC).
using System;
using System.Globalization;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public static class PvpCommands
	{
		public static void Register(CommandRegistry commands)
		{
			commands.Add("pvp_update_read", ReadPvpUpdate);
		}

		/// <summary>
		/// "data": the current week (Id, StartTime, EndTime).
		/// </summary>
		private static void ReadPvpUpdate(CommandContext context)
		{
			context.Reply["data"] = Json.Text(CurrentWeek(context.Now));
		}

		public static JsonObject CurrentWeek(int now)
		{
			DateTime day = DateTimeOffset.FromUnixTimeSeconds(now).UtcDateTime.Date;
			DateTime start = day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
			JsonObject week = new JsonObject();
			week["Id"] = start.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			week["StartTime"] = (int)new DateTimeOffset(start, TimeSpan.Zero).ToUnixTimeSeconds();
			week["EndTime"] = (int)new DateTimeOffset(start.AddDays(7), TimeSpan.Zero).ToUnixTimeSeconds();
			return week;
		}
	}
}
