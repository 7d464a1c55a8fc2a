// Stands in for the game server: starting and claiming missions, and starting the day's daily missions.
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// A mission's state is the player's missionsProgress record, as the client's MissionEntry
	/// reads it: none = not started, a StartingValue = in progress, -1 = claimed. Normal and Daily
	/// missions count from the value their counter had when they started, NormalAbsolute and
	/// Achievement missions from 0; the counters are read from the player the server keeps.
	/// </summary>
	public static class MissionCommands
	{
		// MissionType
		private const int Normal = 0;
		private const int Daily = 20;
		// MissionProgressData.STARTING_VALUE_CLAIMED
		private const int Claimed = -1;
		private const int SecondsInDay = 86400;

		public static void Register(CommandRegistry commands)
		{
			commands.Add("mission_start", StartMission);
			commands.Add("mission_claim", ClaimMission);
			commands.Add("mission_start_daily_missions", StartDailyMissions);
		}

		/// <summary>
		/// "missionId" of a mission not started yet: "startingValue".
		/// </summary>
		private static void StartMission(CommandContext context)
		{
			JsonObject mission = Mission(context);
			string id = Json.GetString(mission, "Id", string.Empty);
			if (Progress(context.Account.Player, id) != null)
				CommandContext.Refuse("Mission " + id + " is started");
			int startingValue = StartingValue(context, mission);
			SetProgress(context.Account.Player, id, startingValue);
			context.Reply["startingValue"] = startingValue;
		}

		/// <summary>
		/// "missionId" of a mission in progress: it is claimed and gives its DropBagId
		/// ("unlockedPrizes").
		/// </summary>
		private static void ClaimMission(CommandContext context)
		{
			JsonObject mission = Mission(context);
			string id = Json.GetString(mission, "Id", string.Empty);
			JsonObject progress = Progress(context.Account.Player, id);
			if (progress == null || Json.GetInt(progress, "StartingValue", 0) == Claimed)
				CommandContext.Refuse("Mission " + id + " is not in progress");
			progress["StartingValue"] = Claimed;
			context.Reply["unlockedPrizes"] = Json.Text(ShopCommands.GrantDropBag(context, Json.GetString(mission, "DropBagId", string.Empty)));
		}

		/// <summary>
		/// Once a server day, every Daily mission of the "missions" list starts again:
		/// "startingValues" [{MissionId, StartingValue}] and "dailyMissionsStartTime", the day's
		/// start.
		/// </summary>
		private static void StartDailyMissions(CommandContext context)
		{
			JsonObject player = context.Account.Player;
			int dayStart = context.Now - context.Now % SecondsInDay;
			if (Json.GetInt(player, "dailyMissionsStartTime", 0) >= dayStart)
				CommandContext.Refuse("The daily missions of the day are started");
			JsonArray startingValues = new JsonArray();
			foreach (JsonObject mission in context.Data.Rows("missions"))
			{
				if (Json.GetInt(mission, "MissionType", 0) != Daily)
					continue;
				string id = Json.GetString(mission, "Id", string.Empty);
				int startingValue = StartingValue(context, mission);
				SetProgress(player, id, startingValue);
				JsonObject value = new JsonObject();
				value["MissionId"] = id;
				value["StartingValue"] = startingValue;
				startingValues.Add(value);
			}
			player["dailyMissionsStartTime"] = dayStart;
			context.Reply["startingValues"] = Json.Text(startingValues);
			context.Reply["dailyMissionsStartTime"] = dayStart;
		}

		private static JsonObject Mission(CommandContext context)
		{
			string id = context.GetString("missionId");
			JsonObject mission = context.Data.GetRow("missions", id);
			if (mission == null)
				CommandContext.Refuse("Unknown mission " + id);
			return mission;
		}

		private static int StartingValue(CommandContext context, JsonObject mission)
		{
			int type = Json.GetInt(mission, "MissionType", 0);
			return type == Normal || type == Daily ? Counter(context, mission) : 0;
		}

		/// <summary>
		/// The value of the player counter the mission's RequirementType (MissionRequirementType)
		/// reads, RequirementId narrowing it to an avatar, a mission or a tutorial.
		/// </summary>
		private static int Counter(CommandContext context, JsonObject mission)
		{
			JsonObject player = context.Account.Player;
			JsonObject stats = Json.GetObject(player, "stats");
			string requirementId = Json.GetString(mission, "RequirementId", string.Empty);
			switch (Json.GetInt(mission, "RequirementType", 0))
			{
			case 200: // HeroesCount
			case 201: // HeroLevel
			{
				int count = 0;
				int level = 0;
				foreach (JsonNode hero in context.Account.Heroes)
				{
					if (requirementId.Length > 0 && Json.GetString((JsonObject)hero, "avatarId", null) != requirementId)
						continue;
					count++;
					level = System.Math.Max(level, Json.GetInt((JsonObject)hero, "level", 0));
				}
				return Json.GetInt(mission, "RequirementType", 0) == 200 ? count : level;
			}
			case 300: return Stat(stats, "sp") + Stat(stats, "mp") + Stat(stats, "qm") + Stat(stats, "dm"); // BattlesCount
			case 301: return Stat(stats, "ws") + Stat(stats, "wm") + Stat(stats, "wq") + Stat(stats, "wd"); // BattlesWon
			case 302: return Stat(stats, "sp") + Stat(stats, "mp") + Stat(stats, "qm") + Stat(stats, "dm") - Stat(stats, "ws") - Stat(stats, "wm") - Stat(stats, "wq") - Stat(stats, "wd"); // BattlesLost
			case 400: return Stat(stats, "sp"); // SinglePlayerBattlesCount
			case 401: return Stat(stats, "ws"); // SinglePlayerBattlesWon
			case 402: return Stat(stats, "sp") - Stat(stats, "ws"); // SinglePlayerBattlesLost
			case 403: return Stat(stats, "sno"); // SinglePlayerBattlesNormalCount
			case 404: return Stat(stats, "sh"); // SinglePlayerBattlesHardCount
			case 405: return Stat(stats, "sni"); // SinglePlayerBattlesNightmareCount
			case 500: return Stat(stats, "mp"); // MultiplayerBattlesCount
			case 501: return Stat(stats, "wm"); // MultiplayerBattlesWon
			case 502: return Stat(stats, "mp") - Stat(stats, "wm"); // MultiplayerBattlesLost
			case 600: return Stat(stats, "qm"); // QuestBattlesCount
			case 601: return Stat(stats, "wq"); // QuestBattlesWon
			case 602: return Stat(stats, "qm") - Stat(stats, "wq"); // QuestBattlesLost
			case 700: return Json.GetInt(player, "honorPoints", 0); // HonorPoints
			case 800: return Stat(stats, "hs"); // HeroesSacrificedCount
			case 900: return Stat(stats, "hh"); // HeroesHiredCount
			case 1000: return Stat(stats, "up"); // PotionsUsedCount
			case 1100: return Json.GetInt(player, "level", 0); // PlayerLevel
			case 1200: return Stat(stats, "hp"); // HeroesPowerUpsCount
			case 1300: // MissionCompleted
			{
				JsonObject progress = Progress(player, requirementId);
				return progress != null && Json.GetInt(progress, "StartingValue", 0) == Claimed ? 1 : 0;
			}
			case 1400: // TutorialFinished
				foreach (JsonNode tutorialId in Json.GetArray(player, "finishedTutorialIds") ?? new JsonArray())
				{
					if (tutorialId != null && tutorialId.GetValue<string>() == requirementId)
						return 1;
				}
				return 0;
			case 1600: return SquadCommands.Runes(context.Account.Squad).Count; // RunesCount
			case 1601: return Stat(stats, "rr"); // RunesReceivedCount
			case 1800: return Stat(stats, "es"); // UsedSinglePlayerEnergy
			case 1801: return Stat(stats, "em"); // UsedMultiplayerEnergy
			default: return 0;
			}
		}

		private static int Stat(JsonObject stats, string key)
		{
			return Json.GetInt(stats, key, 0);
		}

		/// <summary>
		/// The player's MissionProgressData record {MissionId, StartingValue} of the mission, or
		/// null.
		/// </summary>
		private static JsonObject Progress(JsonObject player, string missionId)
		{
			foreach (JsonNode node in Missions(player))
			{
				if (Json.GetString((JsonObject)node, "MissionId", null) == missionId)
					return (JsonObject)node;
			}
			return null;
		}

		private static void SetProgress(JsonObject player, string missionId, int startingValue)
		{
			JsonObject progress = Progress(player, missionId);
			if (progress == null)
			{
				progress = new JsonObject();
				progress["MissionId"] = missionId;
				Missions(player).Add(progress);
			}
			progress["StartingValue"] = startingValue;
		}

		private static JsonArray Missions(JsonObject player)
		{
			JsonObject missionsProgress = Json.GetObject(player, "missionsProgress");
			if (missionsProgress == null)
			{
				missionsProgress = new JsonObject();
				player["missionsProgress"] = missionsProgress;
			}
			JsonArray missions = Json.GetArray(missionsProgress, "Missions");
			if (missions == null)
			{
				missions = new JsonArray();
				missionsProgress["Missions"] = missions;
			}
			return missions;
		}
	}
}
