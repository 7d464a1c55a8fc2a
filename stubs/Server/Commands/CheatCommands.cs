// Stands in for the game server: the developer cheats, applied to the server's copy of the player as the client's CmdCheat.HandleCheat applies them to its own.
using System;
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// Only a developer (a player the settings' DeveloperPlayerIds name) may cheat. "id" names the
	/// cheat, "param1" to "param3" its values; a cheat changes what the server keeps of the player
	/// (purse, level, inventory, energy, heroes, runes, progress). The client's cheats on what the
	/// server keeps nothing of (boosts, training, mines, guild help ...) are only acknowledged; the
	/// others are refused.
	/// </summary>
	public static class CheatCommands
	{
		private const int MaxHonorPoints = 5000;

		private static readonly string[] StatKeys = { "sp", "ws", "sno", "sh", "sni", "mp", "wm", "qm", "wq", "dm", "wd", "gm", "gb", "gs", "up", "hs", "hh", "hp", "cg", "rr", "es", "em" };

		private static readonly string[] NotKept =
		{
			"boostAdd", "boostRemove", "boostActivate", "boostDeactivateAll", "boostEditExpirationTime",
			"trainingHeroForwardTime", "trainingHeroRemove", "setMinesFull", "setTransmutationPoints",
			"setActiveQuestWonCount", "forceNextPvpMatchmakingPlayerId", "clearMultiPlayerPrizeProgress",
			"clearFriendsHelp", "resetGuildHelp", "resetFirstTimeOffers", "heroSetSkillLevel", "runeEditMainStat"
		};

		public static void Register(CommandRegistry commands)
		{
			commands.Add("cheat", Cheat);
		}

		public static bool IsDeveloper(Server server, Account account)
		{
			return server.Settings.DeveloperPlayerIds.Contains(account.PlayerId);
		}

		private static void Cheat(CommandContext context)
		{
			Account account = context.Account;
			if (!IsDeveloper(context.Server, account))
				CommandContext.Refuse("Player " + account.PlayerId + " is no developer");

			string id = context.GetString("id");
			string param1 = context.GetString("param1");
			string param2 = context.GetString("param2");
			JsonObject player = account.Player;
			switch (id)
			{
			case "addGold":
				Add(player, "gold", Number(param1));
				break;
			case "removeGold":
				Remove(player, "gold", Number(param1));
				break;
			case "addGems":
				Add(player, "gems", Number(param1));
				break;
			case "removeGems":
				Remove(player, "gems", Number(param1));
				break;
			case "addPvpCurrency":
				Add(player, "pvpCurrency", Number(param1));
				break;
			case "removePvpCurrency":
				Remove(player, "pvpCurrency", Number(param1));
				break;
			case "addHonorPoints":
				player["honorPoints"] = Math.Min(Math.Max(Json.GetInt(player, "honorPoints", 0) + Number(param1), 0), MaxHonorPoints);
				break;
			case "removeHonorPoints":
				player["honorPoints"] = Math.Min(Math.Max(Json.GetInt(player, "honorPoints", 0) - Number(param1), 0), MaxHonorPoints);
				break;
			case "addPlayerXp":
				new Rewards(context.Data, context.State.Random).AddPlayerXp(player, Number(param1), context.GetInt("serverTime", context.Now));
				break;
			case "playerSetLevel":
				SetLevel(context, player, Number(param1));
				break;
			case "playerSetXp":
				SetXp(context, player, Number(param1));
				break;
			case "addScrolls":
				SquadCommands.AddInventory(player, "Scrolls", param1, Number(param2));
				break;
			case "removeScrolls":
				SquadCommands.AddInventory(player, "Scrolls", param1, -Number(param2));
				break;
			case "addLuckyStones":
				SquadCommands.AddInventory(player, "LuckyStones", param1, Number(param2));
				break;
			case "removeLuckyStones":
				SquadCommands.AddInventory(player, "LuckyStones", param1, -Number(param2));
				break;
			case "addResources":
				SquadCommands.AddInventory(player, "Resources", param1, Number(param2));
				break;
			case "removeResources":
				SquadCommands.AddInventory(player, "Resources", param1, -Number(param2));
				break;
			case "setSinglePlayerEnergy":
				SetEnergy(context, player, "energySinglePlayer", Number(param1));
				break;
			case "setMultiplayerEnergy":
				SetEnergy(context, player, "energyMultiplayer", Number(param1));
				break;
			case "setGuildEnergy":
				SetEnergy(context, player, "energyGuild", Number(param1));
				break;
			case "setFirstGemScrollUsed":
				player["firstTimeGemScrollUsed"] = bool.Parse(param1);
				break;
			case "setLastJoinGuildTime":
				player["lastJoinGuildTime"] = Number(param1);
				break;
			case "heroAdd":
				AddHero(context, param1, Number(param2));
				break;
			case "heroRemove":
				account.Heroes.Remove(Hero(account, param1));
				break;
			case "heroSetLevel":
				Hero(account, param1)["level"] = Number(param2);
				break;
			case "heroSetQuality":
				Hero(account, param1)["quality"] = Number(param2);
				break;
			case "heroSetXp":
				Hero(account, param1)["xp"] = Number(param2);
				break;
			case "heroSetAvatarId":
				Hero(account, param1)["avatarId"] = param2;
				break;
			case "awakeHero":
				AwakeHero(context, account, param1);
				break;
			case "setSquadCapacityLevel":
				SetCapacityLevel(context, account, Number(param1));
				break;
			case "runeAdd":
				AnswerRune(context, AddRune(context, account, param1, param2));
				break;
			case "runeAddLevel":
			{
				JsonObject rune = Rune(account, param1);
				RuneCommands.LevelUp(context, rune);
				AnswerRune(context, rune);
				break;
			}
			case "runeRemove":
				RemoveRune(account, Number(param1));
				break;
			case "runeEditSet":
				Rune(account, param1)["RuneSet"] = param2;
				break;
			case "setTutorialFinished":
				FinishTutorial(player, param1);
				break;
			case "setTutorialNotFinished":
				RemoveFinishedTutorial(player, param1);
				break;
			case "setSinglePlayerWonCount":
				SetWonCount(player, param1, Number(param2));
				break;
			case "setStats":
				SetStat(player, param2, Math.Max(Number(param1), 0));
				break;
			case "dailyRewardChangeTime":
			{
				JsonObject reward = Json.GetObject(player, "dailyRewardData") ?? new JsonObject();
				reward["lastRewardTime"] = Json.GetInt(reward, "lastRewardTime", 0) + Number(param1);
				player["dailyRewardData"] = reward;
				break;
			}
			case "resetVaultProgress":
				player.Remove("vaultProgress");
				break;
			case "clearEventLimits":
				player.Remove("eventProgressData");
				break;
			case "clearDungeonProgress":
				player.Remove("dungeonProgressData");
				break;
			case "resetAdNetwork":
				player.Remove("adNetworkData");
				break;
			case "resetPlayer":
				ResetPlayer(context, account);
				break;
			default:
				if (Array.IndexOf(NotKept, id) < 0)
					CommandContext.Refuse("Unknown cheat " + id);
				break;
			}
		}

		private static int Number(string text)
		{
			int number;
			if (!int.TryParse(text, out number))
				CommandContext.Refuse("Not a number: " + text);
			return number;
		}

		private static void Add(JsonObject player, string key, int amount)
		{
			player[key] = Json.GetInt(player, key, 0) + amount;
		}

		/// <summary>
		/// Takes away down to 0 at most; a negative amount takes nothing.
		/// </summary>
		private static void Remove(JsonObject player, string key, int amount)
		{
			if (amount >= 0)
				player[key] = Math.Max(Json.GetInt(player, key, 0) - amount, 0);
		}

		/// <summary>
		/// A level of the playerLevels list; the xp stays below the level's NextLevelXp (0 at the
		/// top level).
		/// </summary>
		private static void SetLevel(CommandContext context, JsonObject player, int level)
		{
			if (level < 0 || Rewards.PlayerLevel(context.Data, level) == null)
				return;
			player["level"] = level;
			if (Rewards.PlayerLevel(context.Data, level + 1) == null)
				player["xp"] = 0;
			else
				player["xp"] = Math.Min(Json.GetInt(player, "xp", 0), Json.GetInt(Rewards.PlayerLevel(context.Data, level), "NextLevelXp", 0) - 1);
		}

		private static void SetXp(CommandContext context, JsonObject player, int xp)
		{
			int level = Json.GetInt(player, "level", 0);
			if (xp >= 0 && Rewards.PlayerLevel(context.Data, level + 1) != null)
				player["xp"] = Math.Min(xp, Json.GetInt(Rewards.PlayerLevel(context.Data, level), "NextLevelXp", 0) - 1);
		}

		/// <summary>
		/// The energy now, up to the energyHardCap game constant, counted from the cheat's time.
		/// </summary>
		private static void SetEnergy(CommandContext context, JsonObject player, string key, int energy)
		{
			player[key] = Math.Min(energy, SquadCommands.Constant(context.Data, "energyHardCap", 999));
			player[key + "Time"] = context.GetInt("serverTime", context.Now);
		}

		private static JsonObject Hero(Account account, string heroId)
		{
			JsonObject hero = account.GetHero(Number(heroId));
			if (hero == null)
				CommandContext.Refuse("Player " + account.PlayerId + " has no hero " + heroId);
			return hero;
		}

		/// <summary>
		/// A hero of the avatar at the level, with the next id, as the client's SquadData.AddHero
		/// gives it.
		/// </summary>
		private static void AddHero(CommandContext context, string avatarId, int level)
		{
			if (context.Data.GetRow("avatars", avatarId) == null)
				CommandContext.Refuse("Unknown avatar " + avatarId);
			JsonObject squad = context.Account.Squad;
			if (context.Account.Heroes.Count >= Json.GetInt(squad, "barracksCapacity", 0))
				CommandContext.Refuse("The squad of player " + context.Account.PlayerId + " is full");
			JsonObject prize = new JsonObject { ["AvatarId"] = avatarId, ["Level"] = level, ["Quality"] = 0 };
			SquadCommands.AddHero(context, prize);
		}

		private static void AwakeHero(CommandContext context, Account account, string heroId)
		{
			JsonObject hero = Hero(account, heroId);
			string awakenId = Json.GetString(context.Data.GetRow("avatars", Json.GetString(hero, "avatarId", string.Empty)), "AwakenId", string.Empty);
			if (awakenId.Length > 0)
				hero["avatarId"] = awakenId;
		}

		private static void SetCapacityLevel(CommandContext context, Account account, int level)
		{
			JsonObject row = SquadCommands.CapacityLevel(context.Data, level);
			if (row == null)
				CommandContext.Refuse("Unknown squad capacity level " + level);
			account.Squad["capacityLevel"] = level;
			account.Squad["barracksCapacity"] = Json.GetInt(row, "Capacity", 0);
		}

		private static JsonObject Rune(Account account, string runeId)
		{
			foreach (JsonNode node in SquadCommands.Runes(account.Squad))
			{
				if (Json.GetInt((JsonObject)node, "Id", -1) == Number(runeId))
					return (JsonObject)node;
			}
			CommandContext.Refuse("Player " + account.PlayerId + " has no rune " + runeId);
			return null;
		}

		/// <summary>
		/// A level 0 rune of the set with the main stat of a runeMainStats row.
		/// </summary>
		private static JsonObject AddRune(CommandContext context, Account account, string mainStatId, string runeSet)
		{
			JsonObject mainStat = context.Data.GetRow("runeMainStats", mainStatId);
			if (mainStat == null)
				CommandContext.Refuse("Unknown rune main stat " + mainStatId);
			JsonObject rune = RuneCommands.CreateRune(mainStat, runeSet);
			SquadCommands.AddRune(account.Squad, rune);
			ShopCommands.AddStat(account.Player, "rr", 1);
			return rune;
		}

		/// <summary>
		/// The client loads the rune ("data") into its rune of that id ("data2").
		/// </summary>
		private static void AnswerRune(CommandContext context, JsonObject rune)
		{
			context.Reply["data"] = Json.Text(rune);
			context.Reply["data2"] = Json.GetInt(rune, "Id", -1);
		}

		/// <summary>
		/// The rune leaves the squad and the hero that wears it.
		/// </summary>
		private static void RemoveRune(Account account, int runeId)
		{
			JsonArray runes = SquadCommands.Runes(account.Squad);
			for (int i = runes.Count - 1; i >= 0; i--)
			{
				if (Json.GetInt((JsonObject)runes[i], "Id", -1) == runeId)
					runes.RemoveAt(i);
			}
			foreach (JsonNode hero in account.Heroes)
			{
				JsonArray equipped = Json.GetArray((JsonObject)hero, "equippedRunes");
				for (int i = equipped == null ? -1 : equipped.Count - 1; i >= 0; i--)
				{
					if (Json.GetInt((JsonObject)equipped[i], "runeId", -1) == runeId)
						equipped.RemoveAt(i);
				}
			}
		}

		private static JsonArray FinishedTutorials(JsonObject player)
		{
			JsonArray finished = Json.GetArray(player, "finishedTutorialIds");
			if (finished == null)
			{
				finished = new JsonArray();
				player["finishedTutorialIds"] = finished;
			}
			return finished;
		}

		/// <summary>
		/// The tutorial counts as finished, and is no longer the active one.
		/// </summary>
		private static void FinishTutorial(JsonObject player, string tutorialId)
		{
			RemoveFinishedTutorial(player, tutorialId);
			FinishedTutorials(player).Add(tutorialId);
			if (Json.GetString(player, "activeTutorialId", string.Empty) == tutorialId)
				player["activeTutorialId"] = string.Empty;
		}

		private static void RemoveFinishedTutorial(JsonObject player, string tutorialId)
		{
			JsonArray finished = FinishedTutorials(player);
			for (int i = finished.Count - 1; i >= 0; i--)
			{
				if (finished[i] != null && finished[i].GetValue<string>() == tutorialId)
					finished.RemoveAt(i);
			}
		}

		/// <summary>
		/// A positive count marks the stage won once (singlePlayerProgress.Battles row); otherwise
		/// its row goes.
		/// </summary>
		private static void SetWonCount(JsonObject player, string singlePlayerId, int wonCount)
		{
			JsonObject progress = Json.GetObject(player, "singlePlayerProgress") ?? new JsonObject();
			JsonArray battles = Json.GetArray(progress, "Battles") ?? new JsonArray();
			for (int i = battles.Count - 1; i >= 0; i--)
			{
				if (Json.GetString((JsonObject)battles[i], "SinglePlayerId", null) == singlePlayerId)
					battles.RemoveAt(i);
			}
			if (wonCount > 0)
				battles.Add(new JsonObject { ["SinglePlayerId"] = singlePlayerId, ["WonCount"] = 1 });
			progress["Battles"] = battles;
			player["singlePlayerProgress"] = progress;
		}

		private static void SetStat(JsonObject player, string key, int value)
		{
			if (Array.IndexOf(StatKeys, key) < 0)
				return;
			JsonObject stats = Json.GetObject(player, "stats") ?? new JsonObject();
			stats[key] = value;
			player["stats"] = stats;
		}

		/// <summary>
		/// The player starts again from the start file, keeping its id and squad name.
		/// </summary>
		private static void ResetPlayer(CommandContext context, Account account)
		{
			string name = account.Name;
			account.Player = context.Data.NewPlayer();
			account.Player["playerId"] = account.PlayerId;
			account.Squad["playerId"] = account.PlayerId;
			account.Squad["name"] = name;
		}
	}
}
