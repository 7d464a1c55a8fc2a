// Stands in for the game server: starting the day's daily missions.
using System;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public static class MissionCommands
	{
		// MissionType
		private const int Daily = 20;

		public static void Register(CommandRegistry commands)
		{
			commands.Add("mission_start_daily_missions", StartDailyMissions);
		}

		/// <summary>
		/// The daily missions of the "missions" list start again from 0 at the start of the
		/// server day: "startingValues" [{MissionId, StartingValue}] and "dailyMissionsStartTime".
		/// </summary>
		private static void StartDailyMissions(CommandContext context)
		{
			JsonArray startingValues = new JsonArray();
			foreach (JsonObject mission in context.Data.Rows("missions"))
			{
				if (Json.GetInt(mission, "MissionType", 0) != Daily)
					continue;
				JsonObject value = new JsonObject();
				value["MissionId"] = Json.GetString(mission, "Id", string.Empty);
				value["StartingValue"] = 0;
				startingValues.Add(value);
			}
			DateTime now = DateTimeOffset.FromUnixTimeSeconds(context.Now).UtcDateTime;
			int dayStart = (int)new DateTimeOffset(now.Date, TimeSpan.Zero).ToUnixTimeSeconds();
			context.Account.Player["dailyMissionsStartTime"] = dayStart;
			context.Reply["startingValues"] = Json.Text(startingValues);
			context.Reply["dailyMissionsStartTime"] = dayStart;
		}
	}
}
