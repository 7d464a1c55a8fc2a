// Stands in for the game server: creating battles and answering their results with rewards from the master lists.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public static class BattleCommands
	{
		// BattleResultDataType
		private const int PlayerWon = 1;
		private const int Tie = 3;

		private const string CreateSinglePlayer = "battle_data_create_single_player";

		public static void Register(CommandRegistry commands)
		{
			commands.Add(CreateSinglePlayer, CreateSinglePlayerBattle);
			commands.Add("battle_data_update_single_player_result", UpdateSinglePlayerBattleResult);
		}

		/// <summary>
		/// "singlePlayerId" names a singlePlayer row; "playerHeroes" ("3;7;12") the player's heroes.
		/// The reply's "data" is the battle: its id, a seed, and the player's squad with those
		/// heroes, which the client simulates.
		/// </summary>
		private static void CreateSinglePlayerBattle(CommandContext context)
		{
			string singlePlayerId = context.GetString("singlePlayerId");
			if (context.Data.GetRow("singlePlayer", singlePlayerId) == null)
				CommandContext.Refuse("Unknown single player battle " + singlePlayerId);

			Battle battle = CreateBattle(context, CreateSinglePlayer);
			battle.SinglePlayerId = singlePlayerId;

			JsonObject data = BattleJson(context.Account, battle);
			data["singlePlayerId"] = singlePlayerId;
			context.Reply["data"] = Json.Text(data);
		}

		/// <summary>
		/// "battleId" of a battle this player created and has not finished; "battleResult" is the
		/// result the client simulated. The reply's "response" holds the rewards.
		/// </summary>
		private static void UpdateSinglePlayerBattleResult(CommandContext context)
		{
			Battle battle = FinishBattle(context, CreateSinglePlayer);
			JsonObject stage = context.Data.GetRow("singlePlayer", battle.SinglePlayerId);
			int result = Json.GetInt(Json.GetObject(context.Parameters, "battleResult"), "result", 0);

			JsonObject response = new JsonObject();
			JsonArray wonXpByHero = new JsonArray();
			JsonArray prizes = new JsonArray();
			JsonArray playerLevelUps = new JsonArray();
			int wonGold = 0;
			if (result == PlayerWon)
			{
				Rewards rewards = new Rewards(context.Data, context.State.Random);
				foreach (int heroId in battle.HeroIds)
				{
					JsonObject heroXp = new JsonObject();
					heroXp["heroId"] = heroId;
					heroXp["wonXp"] = rewards.HeroXpPerFight(context.Account.GetHero(heroId));
					wonXpByHero.Add(heroXp);
				}
				int wonPlayerXp = Json.GetInt(stage, "EnergyCost", 0);
				response["wonPlayerXp"] = wonPlayerXp;
				playerLevelUps = rewards.AddPlayerXp(context.Account.Player, wonPlayerXp);
				prizes = rewards.DropBag(Json.GetString(stage, "DropBagId", string.Empty));
			}
			else if (result == Tie)
			{
				wonGold = Json.GetInt(context.Data.GetRow("gameConstants", "battleTieGold"), "Value", 0);
			}
			response["wonGold"] = wonGold;
			response["wonXpByHero"] = wonXpByHero;
			response["prizes"] = prizes;
			response["playerLevelUps"] = playerLevelUps;
			context.Reply["response"] = Json.Text(response);
		}

		/// <summary>
		/// Checks that every hero of "playerHeroes" is the player's and records the new battle.
		/// </summary>
		public static Battle CreateBattle(CommandContext context, string createdBy)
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
		/// The BattleData keys every battle kind shares.
		/// </summary>
		private static JsonObject BattleJson(Account account, Battle battle)
		{
			JsonArray heroes = new JsonArray();
			foreach (int heroId in battle.HeroIds)
				heroes.Add(account.GetHero(heroId).DeepClone());

			JsonObject squad = new JsonObject();
			squad["playerId"] = account.PlayerId;
			squad["name"] = account.Name;
			squad["portraitId"] = account.PortraitId;
			squad["heroes"] = heroes;

			JsonObject data = new JsonObject();
			data["battleId"] = battle.BattleId;
			data["seed"] = battle.Seed;
			data["battleTime"] = battle.BattleTime;
			data["playerPartyBuff"] = string.Empty;
			data["playerSquadData"] = squad;
			data["result"] = new JsonObject();
			data["userEvents"] = new JsonArray();
			data["dropByKilledEnemy"] = new JsonArray();
			return data;
		}
	}
}
