// Stands in for the game server: creating battles (campaign stages, dungeon stages, quests) and answering their results with rewards from the master lists.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public static class BattleCommands
	{
		// BattleResultDataType
		private const int PlayerWon = 1;
		private const int Tie = 3;
		private const int PlayerSurrender = 4;

		// BattleUserEventType.Revive, BattleUserEventReviveType.ReviveNormal
		private const int EventRevive = 3;
		private const int ReviveNormal = 0;

		// SinglePlayerDifficulty, CampaignType.Normal, QuestType.Crusade
		private static readonly string[] DifficultyStats = { "sno", "sh", "sni" };
		private const int CampaignNormal = 0;
		private const int QuestCrusade = 1;

		private const string CreateSinglePlayer = "battle_data_create_single_player";
		private const string CreateDungeon = "battle_data_create_dungeon";
		private const string CreateQuest = "battle_data_create_quest";

		public static void Register(CommandRegistry commands)
		{
			commands.Add(CreateSinglePlayer, CreateSinglePlayerBattle);
			commands.Add("battle_data_update_single_player_result", UpdateSinglePlayerBattleResult);
			commands.Add(CreateDungeon, CreateDungeonBattle);
			commands.Add("battle_data_update_dungeon_result", UpdateDungeonBattleResult);
			commands.Add(CreateQuest, CreateQuestBattle);
			commands.Add("quest_data_update_result", UpdateQuestBattleResult);
		}

		/// <summary>
		/// The login's battle keys: "activeDungeonsData", the running rows of the dungeons list,
		/// and "activeQuest", the first running row of the quests list (null when none runs).
		/// </summary>
		public static void AddLoginData(CommandContext context)
		{
			context.Reply["activeDungeonsData"] = Json.Text(new JsonArray(Running(context, "dungeons").ConvertAll(x => (JsonNode)x.DeepClone()).ToArray()));
			List<JsonObject> quests = Running(context, "quests");
			context.Reply["activeQuest"] = Json.Text(quests.Count > 0 ? quests[0].DeepClone() : null);
		}

		/// <summary>
		/// "singlePlayerId" names a singlePlayer row whose previous stage (the row before it of its
		/// campaign and difficulty) the player has won; "playerHeroes" ("3;7;12") at most its
		/// PlayerHeroes of the player's heroes; it costs its EnergyCost. The reply's "data" is the
		/// battle: its id, a seed, and the player's squad with those heroes, which the client
		/// simulates.
		/// </summary>
		private static void CreateSinglePlayerBattle(CommandContext context)
		{
			string singlePlayerId = context.GetString("singlePlayerId");
			JsonObject stage = context.Data.GetRow("singlePlayer", singlePlayerId);
			if (stage == null)
				CommandContext.Refuse("Unknown single player battle " + singlePlayerId);
			JsonObject previous = null;
			foreach (JsonObject row in context.Data.Rows("singlePlayer"))
			{
				if (row == stage)
					break;
				if (Json.GetString(row, "CampaignId", null) == Json.GetString(stage, "CampaignId", null) && Json.GetInt(row, "Difficulty", 0) == Json.GetInt(stage, "Difficulty", 0))
					previous = row;
			}
			if (previous != null && !StageWon(context.Account.Player, Json.GetString(previous, "Id", string.Empty)))
				CommandContext.Refuse("Single player battle " + singlePlayerId + " is locked");
			CheckPartySize(context, Json.GetInt(stage, "PlayerHeroes", 0));

			Battle battle = CreateBattle(context, CreateSinglePlayer, Json.GetInt(stage, "EnergyCost", 0));
			battle.SinglePlayerId = singlePlayerId;

			JsonObject data = BattleJson(context.Account, battle);
			data["singlePlayerId"] = singlePlayerId;
			context.Reply["data"] = Json.Text(data);
		}

		/// <summary>
		/// "battleId" of a battle this player created and has not finished; "battleResult" is the
		/// result the client simulated. A win marks the stage won and gives the stage's DropBagId
		/// and its EnergyCost in player xp. The reply's "response" holds the rewards.
		/// </summary>
		private static void UpdateSinglePlayerBattleResult(CommandContext context)
		{
			Battle battle = FinishBattle(context, CreateSinglePlayer);
			JsonObject stage = context.Data.GetRow("singlePlayer", battle.SinglePlayerId);
			int result = BattleResult(context);
			JsonObject player = context.Account.Player;

			JsonArray prizes = result == PlayerWon ? ShopCommands.GrantDropBag(context, Json.GetString(stage, "DropBagId", string.Empty), true) : new JsonArray();
			JsonObject response = Response(context, battle, result, prizes, Json.GetInt(stage, "EnergyCost", 0));
			if (result == PlayerWon)
			{
				JsonArray battles = ProgressList(player, "singlePlayerProgress");
				if (!StageWon(player, battle.SinglePlayerId))
					battles.Add(new JsonObject { ["SinglePlayerId"] = battle.SinglePlayerId, ["WonCount"] = 1 });
			}
			if (result != PlayerSurrender)
			{
				ShopCommands.AddStat(player, "sp", 1);
				int difficulty = Json.GetInt(stage, "Difficulty", 0);
				JsonObject campaign = context.Data.GetRow("campaigns", Json.GetString(stage, "CampaignId", string.Empty));
				if (Json.GetInt(campaign, "CampaignType", CampaignNormal) == CampaignNormal && difficulty >= 0 && difficulty < DifficultyStats.Length)
					ShopCommands.AddStat(player, DifficultyStats[difficulty], 1);
			}
			if (result == PlayerWon)
				ShopCommands.AddStat(player, "ws", 1);
			context.Reply["response"] = Json.Text(response);
		}

		/// <summary>
		/// "dungeonId" of a running dungeon and "stageNumber" of one of its Stages: the first, or
		/// one after a won stage; a won stage again only when Repeatable; it costs its
		/// EnergyRequirement. "data" is the battle with "dungeonId" and "stageNumber".
		/// </summary>
		private static void CreateDungeonBattle(CommandContext context)
		{
			int dungeonId = context.GetInt("dungeonId", 0);
			int stageNumber = context.GetInt("stageNumber", -1);
			JsonObject stage = DungeonStage(context, dungeonId, stageNumber);
			int won = DungeonStagesWon(context.Account.Player, dungeonId);
			if (stageNumber > won)
				CommandContext.Refuse("Stage " + stageNumber + " of dungeon " + dungeonId + " is locked");
			if (stageNumber < won && !Json.GetBool(stage, "Repeatable", false))
				CommandContext.Refuse("Stage " + stageNumber + " of dungeon " + dungeonId + " is won");
			CheckPartySize(context, Json.GetInt(stage, "PlayerHeroes", 0));

			Battle battle = CreateBattle(context, CreateDungeon, Json.GetInt(stage, "EnergyRequirement", 0));
			battle.DungeonId = dungeonId;
			battle.StageNumber = stageNumber;

			JsonObject data = BattleJson(context.Account, battle);
			data["dungeonId"] = dungeonId;
			data["stageNumber"] = stageNumber;
			context.Reply["data"] = Json.Text(data);
		}

		/// <summary>
		/// A win raises the dungeon's StagesWon past the stage and gives the stage's PrizeSets (every
		/// prize of a Fixed stage, one of each set of a Random one) and its EnergyRequirement in
		/// player xp.
		/// </summary>
		private static void UpdateDungeonBattleResult(CommandContext context)
		{
			Battle battle = FinishBattle(context, CreateDungeon);
			JsonObject stage = DungeonStage(context, battle.DungeonId, battle.StageNumber);
			int result = BattleResult(context);
			JsonObject player = context.Account.Player;

			JsonArray prizes = new JsonArray();
			if (result == PlayerWon)
			{
				bool random = Json.GetInt(stage, "PrizesType", 0) == 1;
				foreach (JsonNode set in Json.GetArray(stage, "PrizeSets") ?? new JsonArray())
				{
					List<JsonNode> setPrizes = new List<JsonNode>(Json.GetArray((JsonObject)set, "Prizes") ?? new JsonArray());
					if (random && setPrizes.Count > 0)
						setPrizes = new List<JsonNode> { setPrizes[context.State.Random.Next(setPrizes.Count)] };
					foreach (JsonNode prize in setPrizes)
						prizes.Add(ShopCommands.Grant(context, Rewards.Prize(context.State.Random, Json.GetObject((JsonObject)prize, "Prize")), true));
				}
			}
			JsonObject response = Response(context, battle, result, prizes, Json.GetInt(stage, "EnergyRequirement", 0));
			if (result == PlayerWon && DungeonStagesWon(player, battle.DungeonId) <= battle.StageNumber)
			{
				JsonArray battles = ProgressList(player, "dungeonProgressData");
				JsonObject progress = Find(battles, "DungeonId", battle.DungeonId.ToString());
				if (progress == null)
					battles.Add(progress = new JsonObject { ["DungeonId"] = battle.DungeonId });
				progress["StagesWon"] = battle.StageNumber + 1;
			}
			if (result != PlayerSurrender)
				ShopCommands.AddStat(player, "dm", 1);
			if (result == PlayerWon)
				ShopCommands.AddStat(player, "wd", 1);
			context.Reply["response"] = Json.Text(response);
		}

		/// <summary>
		/// "questId" of the running quest and "difficulty" (QuestDifficultyType); it costs 1
		/// energy. "data" is the battle with "questId", "difficulty" and "wonPlayCount", the
		/// player's wins of the quest at that difficulty.
		/// </summary>
		private static void CreateQuestBattle(CommandContext context)
		{
			string questId = context.GetString("questId");
			JsonObject quest = Quest(context, questId);
			int difficulty = context.GetInt("difficulty", 0);
			CheckPartySize(context, Json.GetInt(Json.GetObject(quest, "Template"), "PlayerHeroes", 0));

			Battle battle = CreateBattle(context, CreateQuest, 1);
			battle.QuestId = questId;
			battle.QuestDifficulty = difficulty;

			JsonObject data = BattleJson(context.Account, battle);
			data["questId"] = questId;
			data["difficulty"] = difficulty;
			data["wonPlayCount"] = QuestWonCount(context.Account.Player, questId, difficulty);
			context.Reply["data"] = Json.Text(data);
		}

		/// <summary>
		/// A win counts one more win of the quest at its difficulty and gives the template's reward
		/// of that difficulty for the battle won (RewardsEasy … RewardsNightmare, by the wins
		/// before it). A crusade starts over after any other result, or after its last battle.
		/// </summary>
		private static void UpdateQuestBattleResult(CommandContext context)
		{
			Battle battle = FinishBattle(context, CreateQuest);
			JsonObject template = Json.GetObject(Quest(context, battle.QuestId), "Template");
			int result = BattleResult(context);
			JsonObject player = context.Account.Player;
			int wonCount = QuestWonCount(player, battle.QuestId, battle.QuestDifficulty);

			JsonArray prizes = new JsonArray();
			if (result == PlayerWon)
			{
				string[] rewardLists = { "RewardsEasy", "RewardsNormal", "RewardsHard", "RewardsNightmare" };
				JsonArray rewards = battle.QuestDifficulty >= 0 && battle.QuestDifficulty < rewardLists.Length ? Json.GetArray(template, rewardLists[battle.QuestDifficulty]) : null;
				if (rewards != null && wonCount < rewards.Count)
					prizes.Add(ShopCommands.Grant(context, Rewards.Prize(context.State.Random, (JsonObject)rewards[wonCount]), true));
				wonCount++;
			}
			if (Json.GetInt(template, "QuestType", 0) == QuestCrusade && (result != PlayerWon || wonCount >= (Json.GetArray(template, "Battles") ?? new JsonArray()).Count))
				wonCount = 0;
			player["questProgress"] = new JsonObject { ["Id"] = battle.QuestId, ["WonCount"] = wonCount, ["Difficulty"] = battle.QuestDifficulty };

			JsonObject response = Response(context, battle, result, prizes, 0);
			if (result != PlayerSurrender)
				ShopCommands.AddStat(player, "qm", 1);
			if (result == PlayerWon)
				ShopCommands.AddStat(player, "wq", 1);
			context.Reply["response"] = Json.Text(response);
		}

		/// <summary>
		/// Checks that every hero of "playerHeroes" is the player's, takes the single-player energy
		/// the battle costs at its time and records the new battle.
		/// </summary>
		public static Battle CreateBattle(CommandContext context, string createdBy, int energyCost = 0)
		{
			Battle battle = new Battle();
			battle.BattleId = context.State.NewBattleId();
			battle.PlayerId = context.Account.PlayerId;
			battle.CreatedBy = createdBy;
			battle.Seed = context.State.Random.Next();
			battle.BattleTime = context.GetInt("battleTime", context.Now);
			foreach (string id in context.GetString("playerHeroes").Split(';'))
			{
				int heroId;
				if (id.Length == 0)
					continue;
				if (!int.TryParse(id, out heroId) || context.Account.GetHero(heroId) == null)
					CommandContext.Refuse("Player " + battle.PlayerId + " has no hero " + id);
				battle.HeroIds.Add(heroId);
			}
			if (battle.HeroIds.Count == 0)
				CommandContext.Refuse("No heroes for the battle");
			if (energyCost > 0)
				SquadCommands.SpendSinglePlayerEnergy(context.Data, context.Account.Player, energyCost, battle.BattleTime);
			context.State.Battles[battle.BattleId] = battle;
			return battle;
		}

		public static Battle FinishBattle(CommandContext context, string createdBy)
		{
			Battle battle;
			string battleId = context.GetString("battleId");
			if (!context.State.Battles.TryGetValue(battleId, out battle) || battle.PlayerId != context.Account.PlayerId || battle.CreatedBy != createdBy)
				CommandContext.Refuse("Unknown battle " + battleId);
			if (battle.Finished)
				CommandContext.Refuse("Battle " + battleId + " already has a result");
			battle.Finished = true;
			return battle;
		}

		/// <summary>
		/// Refuses more heroes in "playerHeroes" than the battle takes.
		/// </summary>
		private static void CheckPartySize(CommandContext context, int playerHeroes)
		{
			int count = 0;
			foreach (string id in context.GetString("playerHeroes").Split(';'))
			{
				if (id.Length > 0)
					count++;
			}
			if (count > playerHeroes)
				CommandContext.Refuse(count + " heroes for a battle of " + playerHeroes);
		}

		/// <summary>
		/// The "result" (BattleResultDataType) of "battleResult". Each gem revive of
		/// "battleUserEvents" costs the player reviveCostGems.
		/// </summary>
		private static int BattleResult(CommandContext context)
		{
			foreach (JsonNode userEvent in Json.GetArray(context.Parameters, "battleUserEvents") ?? new JsonArray())
			{
				if (Json.GetInt((JsonObject)userEvent, "type", 0) == EventRevive && Json.GetInt((JsonObject)userEvent, "reviveType", 0) == ReviveNormal)
					SquadCommands.Pay(context.Account.Player, 0, SquadCommands.Constant(context.Data, "reviveCostGems", 10));
			}
			return Json.GetInt(Json.GetObject(context.Parameters, "battleResult"), "result", 0);
		}

		/// <summary>
		/// The rewards of a result (UpdateBattleDataResultResponse keys), given to the player the
		/// server keeps: on a win the prizes (already given), each battle hero's XpPerFight and
		/// playerXp player xp with the level-ups and their prizes; on a tie battleTieGold.
		/// </summary>
		private static JsonObject Response(CommandContext context, Battle battle, int result, JsonArray prizes, int playerXp)
		{
			JsonObject player = context.Account.Player;
			JsonArray wonXpByHero = new JsonArray();
			JsonArray playerLevelUps = new JsonArray();
			int wonGold = 0;
			if (result == PlayerWon)
			{
				Rewards rewards = new Rewards(context.Data, context.State.Random);
				foreach (int heroId in battle.HeroIds)
				{
					JsonObject hero = context.Account.GetHero(heroId);
					if (hero == null)
						continue;
					int wonXp = rewards.HeroXpPerFight(hero);
					HeroCommands.AddXp(context.Data, hero, wonXp);
					wonXpByHero.Add(new JsonObject { ["heroId"] = heroId, ["wonXp"] = wonXp });
				}
				playerLevelUps = rewards.AddPlayerXp(player, playerXp, context.Now);
				foreach (JsonNode levelUp in playerLevelUps)
				{
					foreach (JsonNode prize in Json.GetArray((JsonObject)levelUp, "prizes"))
						ShopCommands.Grant(context, (JsonObject)prize);
				}
			}
			else if (result == Tie)
			{
				wonGold = SquadCommands.Constant(context.Data, "battleTieGold", 0);
				SquadCommands.AddGold(player, wonGold);
			}

			JsonObject response = new JsonObject();
			response["wonGold"] = wonGold;
			response["wonPlayerXp"] = result == PlayerWon ? playerXp : 0;
			response["wonXpByHero"] = wonXpByHero;
			response["prizes"] = prizes;
			response["playerLevelUps"] = playerLevelUps;
			return response;
		}

		/// <summary>
		/// The rows of a server list (dungeons, quests) between their StartTime and EndTime.
		/// </summary>
		private static List<JsonObject> Running(CommandContext context, string list)
		{
			List<JsonObject> rows = new List<JsonObject>();
			foreach (JsonObject row in context.Data.Rows(list))
			{
				if (Json.GetInt(row, "StartTime", 0) <= context.Now && context.Now < Json.GetInt(row, "EndTime", 0))
					rows.Add(row);
			}
			return rows;
		}

		private static JsonObject DungeonStage(CommandContext context, int dungeonId, int stageNumber)
		{
			JsonObject dungeon = Find(Running(context, "dungeons"), "Id", dungeonId.ToString());
			JsonArray stages = Json.GetArray(dungeon, "Stages");
			if (stages == null || stageNumber < 0 || stageNumber >= stages.Count)
				CommandContext.Refuse("No stage " + stageNumber + " in a running dungeon " + dungeonId);
			return (JsonObject)stages[stageNumber];
		}

		private static JsonObject Quest(CommandContext context, string questId)
		{
			JsonObject quest = Find(Running(context, "quests"), "Id", questId);
			if (quest == null)
				CommandContext.Refuse("No running quest " + questId);
			return quest;
		}

		private static bool StageWon(JsonObject player, string singlePlayerId)
		{
			return Json.GetInt(Find(ProgressList(player, "singlePlayerProgress"), "SinglePlayerId", singlePlayerId), "WonCount", 0) > 0;
		}

		private static int DungeonStagesWon(JsonObject player, int dungeonId)
		{
			return Json.GetInt(Find(ProgressList(player, "dungeonProgressData"), "DungeonId", dungeonId.ToString()), "StagesWon", 0);
		}

		private static int QuestWonCount(JsonObject player, string questId, int difficulty)
		{
			JsonObject progress = Json.GetObject(player, "questProgress");
			return Json.GetString(progress, "Id", null) == questId && Json.GetInt(progress, "Difficulty", 0) == difficulty ? Json.GetInt(progress, "WonCount", 0) : 0;
		}

		/// <summary>
		/// The "Battles" list of a progress object of the player's data (SinglePlayerProgressData,
		/// DungeonProgressData), made when missing.
		/// </summary>
		private static JsonArray ProgressList(JsonObject player, string key)
		{
			JsonObject progress = Json.GetObject(player, key);
			if (progress == null)
				player[key] = progress = new JsonObject();
			JsonArray battles = Json.GetArray(progress, "Battles");
			if (battles == null)
				progress["Battles"] = battles = new JsonArray();
			return battles;
		}

		private static JsonObject Find(IEnumerable<JsonNode> rows, string key, string value)
		{
			foreach (JsonNode row in rows)
			{
				if (row is JsonObject && Json.GetString((JsonObject)row, key, null) == value)
					return (JsonObject)row;
			}
			return null;
		}

		/// <summary>
		/// The BattleData keys every battle kind shares; the player's squad holds the runes its heroes wear.
		/// </summary>
		internal static JsonObject BattleJson(Account account, Battle battle)
		{
			JsonObject data = new JsonObject();
			data["battleId"] = battle.BattleId;
			data["seed"] = battle.Seed;
			data["battleTime"] = battle.BattleTime;
			data["playerPartyBuff"] = string.Empty;
			data["playerSquadData"] = PvpCommands.Squad(account, battle.HeroIds);
			data["result"] = new JsonObject();
			data["userEvents"] = new JsonArray();
			data["dropByKilledEnemy"] = new JsonArray();
			return data;
		}
	}
}
