// Stands in for the game server: the PvP arena (matchmaking, battles against defense squads, honor, leaderboard, the weekly season).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public static class PvpCommands
	{
		// BattleResultDataType
		private const int PlayerWon = 1;
		private const int EnemyWon = 2;
		private const int PlayerSurrender = 4;

		// PrizeType
		private const int PrizePvpCurrency = 10;

		// PlayerNotificationType
		private const int PvpWeeklyReward = 10;

		// Honor stays within 0..5000, as the client clamps it.
		private const int MaxHonorPoints = 5000;

		// A win over an opponent of the same honor gives 20 honor; every 25 honor the loser has above
		// the winner gives one more, every 25 below one less, from 1 to 40.
		private const int HonorForEvenWin = 20;
		private const int HonorStep = 25;
		private const int MaxHonorForWin = 40;

		// The defenses screen has five slots.
		private const int DefenseSlots = 5;
		private const int OpponentsOffered = 3;
		private const int LeaderboardSize = 100;
		private const int WeekSeconds = 7 * 24 * 3600;

		private const string CreateMultiplayer = "battle_data_create";

		public static void Register(CommandRegistry commands)
		{
			commands.Add("pvp_update_read", ReadPvpUpdate);
			commands.Add("matchmaking_find_opponent", FindOpponent);
			commands.Add(CreateMultiplayer, CreateMultiplayerBattle);
			commands.Add("battle_data_update_result", UpdateMultiplayerBattleResult);
			commands.Add("get_defense_squad", ReadDefenseSquad);
			commands.Add("set_defense_squad", UpdateDefenseSquad);
			commands.Add("pvp_leaderboard_query", QueryLeaderboard);
			commands.Add("pvp_leaderboard_query_my_position", QueryMyLeaderboardPosition);
			commands.Add("battle_data_read_log", ReadBattleLog);
		}

		/// <summary>
		/// "data": the running week (Id, StartTime, EndTime).
		/// </summary>
		private static void ReadPvpUpdate(CommandContext context)
		{
			context.Reply["data"] = Json.Text(CurrentWeek(context));
		}

		/// <summary>
		/// The running week. The first is the calendar week (Monday to Monday, UTC) of the first
		/// request; a week whose end has passed is closed (EndWeek) and the next one runs.
		/// </summary>
		public static JsonObject CurrentWeek(CommandContext context)
		{
			PvpState pvp = context.State.Pvp;
			if (pvp.Week == null)
			{
				DateTime day = DateTimeOffset.FromUnixTimeSeconds(context.Now).UtcDateTime.Date;
				pvp.Week = Week((int)new DateTimeOffset(day.AddDays(-(((int)day.DayOfWeek + 6) % 7)), TimeSpan.Zero).ToUnixTimeSeconds());
			}
			while (context.Now >= Json.GetInt(pvp.Week, "EndTime", 0))
				EndWeek(context.State, context.Data, Json.GetInt(pvp.Week, "EndTime", 0));
			return pvp.Week;
		}

		/// <summary>
		/// Closes the running week at endTime: each player on the leaderboard gets a PvpWeeklyReward
		/// notification with the pvpWeekylPrizes row of their position, everyone's honor starts again
		/// from 0, and the next week runs from endTime for seven days.
		/// </summary>
		public static void EndWeek(ServerState state, MasterData data, int endTime)
		{
			lock (state.Sync)
			{
				List<Account> leaderboard = Leaderboard(state);
				for (int position = 0; position < leaderboard.Count; position++)
				{
					JsonObject prize = WeeklyPrize(data, position);
					if (prize == null)
						continue;
					string bagId = Json.GetString(prize, "DropBagId", string.Empty);
					JsonArray prizes = new JsonArray();
					foreach (JsonObject row in data.Rows("drops"))
					{
						if (Json.GetString(row, "BagId", null) == bagId)
							prizes.Add(row.DeepClone());
					}
					JsonObject notification = NotificationCommands.Add(state, leaderboard[position].PlayerId, PvpWeeklyReward, endTime);
					notification["prizes"] = prizes;
					notification["bagId"] = bagId;
				}
				foreach (Account account in state.Accounts.Values)
					account.Player["honorPoints"] = 0;
				state.Pvp.OfferedOpponentIds.Clear();
				state.Pvp.Week = Week(endTime);
			}
		}

		/// <summary>
		/// "forceNew" false: the opponents offered before, or new ones when none are kept or the
		/// offer kept is empty; true: new ones, for pvpFindOpponentCost gold. Opponents are the other
		/// players nearest in honor.
		/// "data": [{playerId, squad (the defense), honorPoints, level, leaderboardPosition (-1
		/// unranked), honorPointsDeltaOnDefeat}].
		/// </summary>
		private static void FindOpponent(CommandContext context)
		{
			CurrentWeek(context);
			Account account = context.Account;
			PvpState pvp = context.State.Pvp;
			bool forceNew = context.GetBool("forceNew");
			List<string> offered;
			pvp.OfferedOpponentIds.TryGetValue(account.PlayerId, out offered);
			if (forceNew || offered == null || offered.Count == 0)
			{
				if (forceNew)
					SquadCommands.Pay(account.Player, SquadCommands.Constant(context.Data, "pvpFindOpponentCost", 100), 0);
				offered = DrawOpponents(context, forceNew ? offered : null);
				pvp.OfferedOpponentIds[account.PlayerId] = offered;
			}

			List<Account> leaderboard = Leaderboard(context.State);
			JsonArray opponents = new JsonArray();
			foreach (string opponentId in offered)
			{
				Account opponent = context.State.FindAccount(opponentId);
				JsonObject result = new JsonObject();
				result["playerId"] = opponentId;
				result["squad"] = Squad(opponent, DefenseHeroIds(pvp, opponent));
				result["honorPoints"] = HonorPoints(opponent);
				result["level"] = Level(opponent);
				result["leaderboardPosition"] = leaderboard.IndexOf(opponent);
				result["honorPointsDeltaOnDefeat"] = HonorForWin(HonorPoints(account), HonorPoints(opponent));
				opponents.Add(result);
			}
			context.Reply["data"] = Json.Text(opponents);
		}

		/// <summary>
		/// The other players with a defense, nearest in honor first (ties in random order); those
		/// offered last time come after the rest.
		/// </summary>
		private static List<string> DrawOpponents(CommandContext context, List<string> previous)
		{
			int honor = HonorPoints(context.Account);
			List<Account> candidates = new List<Account>();
			foreach (Account other in context.State.Accounts.Values)
			{
				if (other != context.Account && DefenseHeroIds(context.State.Pvp, other).Count > 0)
					candidates.Add(other);
			}
			return candidates
				.OrderBy(x => context.State.Random.Next())
				.OrderBy(x => previous != null && previous.Contains(x.PlayerId))
				.ThenBy(x => Math.Abs(HonorPoints(x) - honor))
				.Take(OpponentsOffered)
				.Select(x => x.PlayerId)
				.ToList();
		}

		/// <summary>
		/// "opponentId" (another player) and "playerHeroes"; "data": the battle against the
		/// opponent's defense squad, with both sides' honor and level at its start.
		/// </summary>
		private static void CreateMultiplayerBattle(CommandContext context)
		{
			CurrentWeek(context);
			Account opponent = context.State.FindAccount(context.GetString("opponentId"));
			if (opponent == null || opponent == context.Account)
				CommandContext.Refuse("Unknown opponent " + context.GetString("opponentId"));
			Battle battle = BattleCommands.CreateBattle(context, CreateMultiplayer);

			JsonObject data = BattleCommands.BattleJson(context.Account, battle);
			data["playerHonorPoints"] = HonorPoints(context.Account);
			data["playerLevel"] = Level(context.Account);
			data["enemyHonorPoints"] = HonorPoints(opponent);
			data["enemyLevel"] = Level(opponent);
			data["enemyPartyBuff"] = string.Empty;
			data["enemySquadData"] = Squad(opponent, DefenseHeroIds(context.State.Pvp, opponent));
			data["playerDeltaHonorPoints"] = 0;
			data["enemyDeltaHonorPoints"] = 0;
			context.State.Pvp.Battles.Add(data);
			context.State.Pvp.OfferedOpponentIds.Remove(context.Account.PlayerId);
			context.Reply["data"] = Json.Text(data);
		}

		/// <summary>
		/// "battleId" and "battleResult". A win takes honor from the defender and gives the
		/// opponent level's GoldOnDefeat (plus multiplayerHonorPointsDifferenceToGold percent of
		/// the honor the opponent had above the player) and PvpCurrencyOnDefeat; a loss or a
		/// surrender gives the defender honor from the attacker. "response": the rewards.
		/// </summary>
		private static void UpdateMultiplayerBattleResult(CommandContext context)
		{
			Battle battle = BattleCommands.FinishBattle(context, CreateMultiplayer);
			JsonObject data = context.State.Pvp.Battles.Find(x => Json.GetString(x, "battleId", null) == battle.BattleId);
			JsonObject battleResult = Json.GetObject(context.Parameters, "battleResult") ?? new JsonObject();
			int result = Json.GetInt(battleResult, "result", 0);
			Account opponent = context.State.FindAccount(Json.GetString(Json.GetObject(data, "enemySquadData"), "playerId", null));
			int playerHonor = Json.GetInt(data, "playerHonorPoints", 0);
			int enemyHonor = Json.GetInt(data, "enemyHonorPoints", 0);
			JsonObject enemyLevel = Rewards.PlayerLevel(context.Data, Json.GetInt(data, "enemyLevel", 0));

			int honorDelta = 0;
			int wonGold = 0;
			JsonArray prizes = new JsonArray();
			if (result == PlayerWon)
			{
				honorDelta = HonorForWin(playerHonor, enemyHonor);
				int bonusGold = (enemyHonor - playerHonor) * SquadCommands.Constant(context.Data, "multiplayerHonorPointsDifferenceToGold", 100) / 100;
				wonGold = Json.GetInt(enemyLevel, "GoldOnDefeat", 0) + Math.Max(bonusGold, 0);
				int pvpCurrency = Json.GetInt(enemyLevel, "PvpCurrencyOnDefeat", 0);
				if (pvpCurrency > 0)
				{
					JsonObject prize = new JsonObject();
					prize["PrizeType"] = PrizePvpCurrency;
					prize["PrizeId"] = string.Empty;
					prize["Amount"] = pvpCurrency;
					prizes.Add(prize);
					context.Account.Player["pvpCurrency"] = Json.GetInt(context.Account.Player, "pvpCurrency", 0) + pvpCurrency;
				}
				SquadCommands.AddGold(context.Account.Player, wonGold);
			}
			else if (result == EnemyWon || result == PlayerSurrender)
			{
				honorDelta = -HonorForWin(enemyHonor, playerHonor);
			}
			int playerDelta = AddHonorPoints(context.Account, honorDelta);
			int enemyDelta = opponent != null ? AddHonorPoints(opponent, -honorDelta) : 0;

			data["result"] = battleResult.DeepClone();
			data["userEvents"] = (Json.GetArray(context.Parameters, "battleUserEvents") ?? new JsonArray()).DeepClone();
			data["playerDeltaHonorPoints"] = playerDelta;
			data["enemyDeltaHonorPoints"] = enemyDelta;

			JsonObject response = new JsonObject();
			response["wonGold"] = wonGold;
			response["honorPointsDelta"] = playerDelta;
			response["wonXpByHero"] = new JsonArray();
			response["prizes"] = prizes;
			response["playerLevelUps"] = new JsonArray();
			context.Reply["response"] = Json.Text(response);
		}

		/// <summary>
		/// "data": {playerId, playerLevel, squadData} with the player's defense squad.
		/// </summary>
		private static void ReadDefenseSquad(CommandContext context)
		{
			JsonObject data = new JsonObject();
			data["playerId"] = context.Account.PlayerId;
			data["playerLevel"] = Level(context.Account);
			data["squadData"] = Squad(context.Account, DefenseHeroIds(context.State.Pvp, context.Account));
			context.Reply["data"] = Json.Text(data);
		}

		/// <summary>
		/// "heroIds" ("3,7,12"): one to five different heroes of the player.
		/// </summary>
		private static void UpdateDefenseSquad(CommandContext context)
		{
			List<int> heroIds = new List<int>();
			foreach (string id in context.GetString("heroIds").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				int heroId;
				if (!int.TryParse(id, out heroId) || context.Account.GetHero(heroId) == null)
					CommandContext.Refuse("Player " + context.Account.PlayerId + " has no hero " + id);
				if (heroIds.Contains(heroId))
					CommandContext.Refuse("Hero " + heroId + " is twice in the defense");
				heroIds.Add(heroId);
			}
			if (heroIds.Count == 0 || heroIds.Count > DefenseSlots)
				CommandContext.Refuse("A defense has 1 to " + DefenseSlots + " heroes, not " + heroIds.Count);
			context.State.Pvp.DefenseHeroIds[context.Account.PlayerId] = heroIds;
		}

		/// <summary>
		/// "data": {ExpirationTime (the week's end), Entries [{Position, Score, PlayerId,
		/// PlayerName}]}: the players with honor, most first.
		/// </summary>
		private static void QueryLeaderboard(CommandContext context)
		{
			JsonObject week = CurrentWeek(context);
			List<Account> leaderboard = Leaderboard(context.State);
			JsonArray entries = new JsonArray();
			for (int i = 0; i < leaderboard.Count; i++)
			{
				JsonObject entry = new JsonObject();
				entry["Position"] = i;
				entry["Score"] = HonorPoints(leaderboard[i]);
				entry["PlayerId"] = leaderboard[i].PlayerId;
				entry["PlayerName"] = leaderboard[i].Name;
				entries.Add(entry);
			}
			JsonObject data = new JsonObject();
			data["ExpirationTime"] = Json.GetInt(week, "EndTime", 0);
			data["Entries"] = entries;
			context.Reply["data"] = Json.Text(data);
		}

		/// <summary>
		/// "position": the player's place on the leaderboard from 0, -1 when not on it.
		/// </summary>
		private static void QueryMyLeaderboardPosition(CommandContext context)
		{
			CurrentWeek(context);
			context.Reply["position"] = Leaderboard(context.State).IndexOf(context.Account);
		}

		/// <summary>
		/// "data": {battles (the finished battles the player attacked or defended in, newest first),
		/// newBattleIds (those the player defended), revengeOpponentIds (who beat the player's
		/// defense)}.
		/// </summary>
		private static void ReadBattleLog(CommandContext context)
		{
			string playerId = context.Account.PlayerId;
			JsonArray battles = new JsonArray();
			JsonArray newBattleIds = new JsonArray();
			List<string> revengeOpponentIds = new List<string>();
			for (int i = context.State.Pvp.Battles.Count - 1; i >= 0; i--)
			{
				JsonObject battle = context.State.Pvp.Battles[i];
				int result = Json.GetInt(Json.GetObject(battle, "result"), "result", 0);
				string attackerId = Json.GetString(Json.GetObject(battle, "playerSquadData"), "playerId", null);
				bool defended = Json.GetString(Json.GetObject(battle, "enemySquadData"), "playerId", null) == playerId;
				if (result == 0 || (attackerId != playerId && !defended))
					continue;
				battles.Add(battle.DeepClone());
				if (defended)
				{
					newBattleIds.Add(Json.GetString(battle, "battleId", string.Empty));
					if (result == PlayerWon && !revengeOpponentIds.Contains(attackerId))
						revengeOpponentIds.Add(attackerId);
				}
			}
			JsonObject data = new JsonObject();
			data["battles"] = battles;
			data["newBattleIds"] = newBattleIds;
			data["revengeOpponentIds"] = new JsonArray(revengeOpponentIds.Select(x => (JsonNode)x).ToArray());
			context.Reply["data"] = Json.Text(data);
		}

		/// <summary>
		/// Honor the winner takes from the loser.
		/// </summary>
		private static int HonorForWin(int winnerHonor, int loserHonor)
		{
			return Math.Min(Math.Max(HonorForEvenWin + (loserHonor - winnerHonor) / HonorStep, 1), MaxHonorForWin);
		}

		/// <summary>
		/// Answers the change made: honor stays within 0..MaxHonorPoints.
		/// </summary>
		private static int AddHonorPoints(Account account, int delta)
		{
			int honor = HonorPoints(account);
			account.Player["honorPoints"] = Math.Min(Math.Max(honor + delta, 0), MaxHonorPoints);
			return HonorPoints(account) - honor;
		}

		private static int HonorPoints(Account account)
		{
			return Json.GetInt(account.Player, "honorPoints", 0);
		}

		private static int Level(Account account)
		{
			return Json.GetInt(account.Player, "level", 0);
		}

		/// <summary>
		/// The players with honor, most first (equal honor in the order the server knows them), at
		/// most LeaderboardSize.
		/// </summary>
		private static List<Account> Leaderboard(ServerState state)
		{
			return state.Accounts.Values
				.Where(x => HonorPoints(x) > 0)
				.OrderByDescending(x => HonorPoints(x))
				.Take(LeaderboardSize)
				.ToList();
		}

		/// <summary>
		/// The heroes the player set to defend that the player still has; a player who set none
		/// defends with the first five heroes of the squad.
		/// </summary>
		private static List<int> DefenseHeroIds(PvpState pvp, Account account)
		{
			List<int> heroIds;
			if (pvp.DefenseHeroIds.TryGetValue(account.PlayerId, out heroIds))
				return heroIds.FindAll(x => account.GetHero(x) != null);
			heroIds = new List<int>();
			foreach (JsonNode hero in account.Heroes)
			{
				if (heroIds.Count < DefenseSlots)
					heroIds.Add(Json.GetInt((JsonObject)hero, "id", 0));
			}
			return heroIds;
		}

		/// <summary>
		/// The player's squad with only these heroes and the runes they wear.
		/// </summary>
		internal static JsonObject Squad(Account account, List<int> heroIds)
		{
			JsonArray heroes = new JsonArray();
			JsonArray runes = new JsonArray();
			JsonArray squadRunes = SquadCommands.Runes(account.Squad);
			foreach (int heroId in heroIds)
			{
				JsonObject hero = account.GetHero(heroId);
				heroes.Add(hero.DeepClone());
				foreach (JsonNode equipped in Json.GetArray(hero, "equippedRunes") ?? new JsonArray())
				{
					int runeId = Json.GetInt((JsonObject)equipped, "runeId", 0);
					foreach (JsonNode rune in squadRunes)
					{
						if (Json.GetInt((JsonObject)rune, "Id", 0) == runeId)
							runes.Add(rune.DeepClone());
					}
				}
			}

			JsonObject squad = new JsonObject();
			squad["playerId"] = account.PlayerId;
			squad["name"] = account.Name;
			squad["portraitId"] = account.PortraitId;
			squad["heroes"] = heroes;
			squad["runes"] = runes;
			return squad;
		}

		/// <summary>
		/// The pvpWeekylPrizes row whose MinPosition..MaxPosition holds the position.
		/// </summary>
		private static JsonObject WeeklyPrize(MasterData data, int position)
		{
			foreach (JsonObject row in data.Rows("pvpWeekylPrizes"))
			{
				if (position >= Json.GetInt(row, "MinPosition", 0) && position <= Json.GetInt(row, "MaxPosition", 0))
					return row;
			}
			return null;
		}

		private static JsonObject Week(int startTime)
		{
			JsonObject week = new JsonObject();
			week["Id"] = DateTimeOffset.FromUnixTimeSeconds(startTime).UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
			week["StartTime"] = startTime;
			week["EndTime"] = startTime + WeekSeconds;
			return week;
		}
	}
}
