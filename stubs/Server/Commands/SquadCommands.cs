// Stands in for the game server: the squad's name and capacity, pending prizes, and the player's gold and gems they cost.
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// The server keeps the player's purse and squad, so each command is checked against them and
	/// changes them as the client does locally.
	/// </summary>
	public static class SquadCommands
	{
		// PrizeType
		private const int PrizeHero = 6;
		private const int PrizeRune = 11;

		public static void Register(CommandRegistry commands)
		{
			commands.Add("squad_change_name", ChangeName);
			commands.Add("capacity_level_up", CapacityLevelUp);
			commands.Add("claim_pending_prize", ClaimPendingPrize);
			commands.Add("sell_pending_prize", SellPendingPrize);
		}

		/// <summary>
		/// "name" (';' becomes a space, as the client's SquadData.Name does), paid with
		/// changeNameGemsCost gems ("useGems") or one changeNameToken resource.
		/// </summary>
		private static void ChangeName(CommandContext context)
		{
			string name = context.GetString("name").Replace(';', ' ');
			if (name.Trim().Length == 0)
				CommandContext.Refuse("Empty squad name");
			JsonObject player = context.Account.Player;
			if (context.GetBool("useGems"))
				Pay(player, 0, Constant(context.Data, "changeNameGemsCost", 0));
			else
				RemoveInventory(player, "Resources", "changeNameToken", 1);
			context.Account.Squad["name"] = name;
		}

		/// <summary>
		/// The next squadCapacityLevel row's Capacity, paid with the current row's LevelUpCostGems
		/// ("useGems") or LevelUpCostGold.
		/// </summary>
		private static void CapacityLevelUp(CommandContext context)
		{
			JsonObject squad = context.Account.Squad;
			int level = Json.GetInt(squad, "capacityLevel", 0);
			JsonObject current = CapacityLevel(context.Data, level);
			JsonObject next = CapacityLevel(context.Data, level + 1);
			if (current == null || next == null)
				CommandContext.Refuse("Squad capacity level " + level + " can't grow");
			if (context.GetBool("useGems"))
				Pay(context.Account.Player, 0, Json.GetInt(current, "LevelUpCostGems", 0));
			else
				Pay(context.Account.Player, Json.GetInt(current, "LevelUpCostGold", 0), 0);
			squad["capacityLevel"] = level + 1;
			squad["barracksCapacity"] = Json.GetInt(next, "Capacity", 0);
		}

		/// <summary>
		/// "pendingId" of a prize held because the squad had no room: its heroes or runes join the
		/// squad once they fit.
		/// </summary>
		private static void ClaimPendingPrize(CommandContext context)
		{
			JsonObject prize = TakePendingPrize(context);
			JsonObject squad = context.Account.Squad;
			JsonArray heroPrizes = Json.GetArray(prize, "HeroPrizes") ?? new JsonArray();
			JsonArray runePrizes = Json.GetArray(prize, "RunePrizes") ?? new JsonArray();
			if (Json.GetInt(prize, "PrizeType", 0) == PrizeHero && context.Account.Heroes.Count + heroPrizes.Count > Json.GetInt(squad, "barracksCapacity", 0))
				CommandContext.Refuse("No room in the squad for pending prize " + Json.GetInt(prize, "PendingId", -1));
			if (Json.GetInt(prize, "PrizeType", 0) == PrizeRune && Runes(squad).Count + runePrizes.Count > Constant(context.Data, "maxRunes", 500))
				CommandContext.Refuse("No room for the runes of pending prize " + Json.GetInt(prize, "PendingId", -1));
			foreach (JsonNode hero in heroPrizes)
				AddHero(context, (JsonObject)hero);
			foreach (JsonNode rune in runePrizes)
				AddRune(squad, (JsonObject)rune.DeepClone());
		}

		/// <summary>
		/// "pendingId": the prize is given up for gold, heroes at heroSellPriceByQuality and runes
		/// at their sell price.
		/// </summary>
		private static void SellPendingPrize(CommandContext context)
		{
			JsonObject prize = TakePendingPrize(context);
			int gold = 0;
			int[] heroPrices = Constants(context.Data, "heroSellPriceByQuality");
			foreach (JsonNode hero in Json.GetArray(prize, "HeroPrizes") ?? new JsonArray())
			{
				int quality = Json.GetInt((JsonObject)hero, "Quality", 0);
				gold += quality < heroPrices.Length ? heroPrices[quality] : 0;
			}
			foreach (JsonNode rune in Json.GetArray(prize, "RunePrizes") ?? new JsonArray())
				gold += RuneCommands.SellPrice(context.Data, (JsonObject)rune);
			AddGold(context.Account.Player, gold);
		}

		/// <summary>
		/// Holds a hero or rune prize (PrizeData keys) that does not fit in the squad: it gets
		/// Pending and a PendingId, and waits for claim_pending_prize or sell_pending_prize.
		/// Answers false (and holds nothing) when the prize fits.
		/// </summary>
		public static bool HoldIfNoRoom(CommandContext context, JsonObject prize)
		{
			JsonObject squad = context.Account.Squad;
			int type = Json.GetInt(prize, "PrizeType", 0);
			int count;
			bool fits;
			if (type == PrizeHero)
			{
				count = (Json.GetArray(prize, "HeroPrizes") ?? new JsonArray()).Count;
				fits = count == 0 || context.Account.Heroes.Count + count <= Json.GetInt(squad, "barracksCapacity", 0);
			}
			else if (type == PrizeRune)
			{
				count = (Json.GetArray(prize, "RunePrizes") ?? new JsonArray()).Count;
				fits = Runes(squad).Count + count <= Constant(context.Data, "maxRunes", 500);
			}
			else
			{
				return false;
			}
			if (fits)
				return false;

			JsonArray pending = PendingPrizes(context.Account.Player);
			int pendingId = 1;
			foreach (JsonNode held in pending)
				pendingId = System.Math.Max(pendingId, Json.GetInt((JsonObject)held, "PendingId", 0) + 1);
			prize["Pending"] = true;
			prize["PendingId"] = pendingId;
			pending.Add(prize.DeepClone());
			return true;
		}

		private static JsonObject TakePendingPrize(CommandContext context)
		{
			int pendingId = context.GetInt("pendingId", -1);
			JsonArray pending = PendingPrizes(context.Account.Player);
			for (int i = 0; i < pending.Count; i++)
			{
				JsonObject prize = (JsonObject)pending[i];
				if (Json.GetInt(prize, "PendingId", 0) == pendingId)
				{
					pending.RemoveAt(i);
					return prize;
				}
			}
			CommandContext.Refuse("No pending prize " + pendingId);
			return null;
		}

		/// <summary>
		/// The prizes held for the player; kept with the player's data under a key the client
		/// does not read.
		/// </summary>
		private static JsonArray PendingPrizes(JsonObject player)
		{
			JsonArray pending = Json.GetArray(player, "pendingPrizes");
			if (pending == null)
			{
				pending = new JsonArray();
				player["pendingPrizes"] = pending;
			}
			return pending;
		}

		/// <summary>
		/// A hero from a prize (HeroPrizeData keys), with the id and name id the client gives it
		/// (SquadData.addHeroFromHeroPrize): the next id after the highest, and the name of its
		/// NameType picked from the id and the squad's player id.
		/// </summary>
		public static JsonObject AddHero(CommandContext context, JsonObject heroPrize)
		{
			JsonArray heroes = context.Account.Heroes;
			int id = 1;
			foreach (JsonNode other in heroes)
				id = System.Math.Max(id, Json.GetInt((JsonObject)other, "id", 0) + 1);

			JsonObject hero = new JsonObject();
			hero["id"] = id;
			hero["avatarId"] = Json.GetString(heroPrize, "AvatarId", string.Empty);
			hero["level"] = Json.GetInt(heroPrize, "Level", 0);
			hero["xp"] = 0;
			hero["quality"] = Json.GetInt(heroPrize, "Quality", 0);
			hero["shiny"] = Json.GetBool(heroPrize, "Shiny", false);
			hero["personality"] = Json.GetInt(heroPrize, "Personality", 0);
			hero["nameId"] = NameId(context, id, Json.GetString(heroPrize, "AvatarId", string.Empty));
			heroes.Add(hero);
			Collect(context.Account.Player, Json.GetString(hero, "avatarId", string.Empty));
			return hero;
		}

		/// <summary>
		/// Adds an avatar to the player's collection (collectionData.AvatarIds) once.
		/// </summary>
		public static void Collect(JsonObject player, string avatarId)
		{
			JsonObject collection = Json.GetObject(player, "collectionData");
			if (collection == null)
			{
				collection = new JsonObject();
				player["collectionData"] = collection;
			}
			JsonArray avatarIds = Json.GetArray(collection, "AvatarIds");
			if (avatarIds == null)
			{
				avatarIds = new JsonArray();
				collection["AvatarIds"] = avatarIds;
			}
			foreach (JsonNode id in avatarIds)
			{
				if (id != null && id.GetValue<string>() == avatarId)
					return;
			}
			avatarIds.Add(avatarId);
		}

		private static int NameId(CommandContext context, int heroId, string avatarId)
		{
			int nameType = Json.GetInt(context.Data.GetRow("avatars", avatarId), "NameType", 0);
			System.Collections.Generic.List<int> names = new System.Collections.Generic.List<int>();
			foreach (JsonObject row in context.Data.Rows("heroNames"))
			{
				int nameId;
				if (Json.GetInt(row, "NameType", -1) == nameType && int.TryParse(Json.GetString(row, "Id", string.Empty), out nameId))
					names.Add(nameId);
			}
			if (names.Count == 0)
				return 0;
			string playerId = Json.GetString(context.Account.Squad, "playerId", string.Empty);
			int seed = playerId.Length > 0 ? System.Math.Min((int)playerId[0], 255) : 0;
			return names[(heroId + seed) % names.Count];
		}

		/// <summary>
		/// A rune (RuneData keys) with the next id after the highest, as SquadData.AddRune does.
		/// </summary>
		public static void AddRune(JsonObject squad, JsonObject rune)
		{
			JsonArray runes = Runes(squad);
			int id = 1;
			foreach (JsonNode other in runes)
				id = System.Math.Max(id, Json.GetInt((JsonObject)other, "Id", 0) + 1);
			rune["Id"] = id;
			runes.Add(rune);
		}

		public static JsonArray Runes(JsonObject squad)
		{
			JsonArray runes = Json.GetArray(squad, "runes");
			if (runes == null)
			{
				runes = new JsonArray();
				squad["runes"] = runes;
			}
			return runes;
		}

		public static JsonObject CapacityLevel(MasterData data, int level)
		{
			foreach (JsonObject row in data.Rows("squadCapacityLevel"))
			{
				if (Json.GetInt(row, "CapacityLevel", -1) == level)
					return row;
			}
			return null;
		}

		/// <summary>
		/// Takes gold and gems from the player; refused when the player has too little of either.
		/// </summary>
		public static void Pay(JsonObject player, int gold, int gems)
		{
			int haveGold = Json.GetInt(player, "gold", 0);
			int haveGems = Json.GetInt(player, "gems", 0);
			if (gold > 0 && haveGold < gold)
				CommandContext.Refuse("Not enough gold: " + haveGold + " of " + gold);
			if (gems > 0 && haveGems < gems)
				CommandContext.Refuse("Not enough gems: " + haveGems + " of " + gems);
			if (gold > 0)
				player["gold"] = haveGold - gold;
			if (gems > 0)
				player["gems"] = haveGems - gems;
		}

		public static void AddGold(JsonObject player, int gold)
		{
			player["gold"] = Json.GetInt(player, "gold", 0) + gold;
		}

		/// <summary>
		/// The single-player energy at a time, as PlayerData.GetSinglePlayerEnergy counts it: the
		/// stored energy and one more each singlePlayerEnergyRecoveryTime seconds since its time, up
		/// to the level's MaxEnergy (all of it after a year); a store at or above it stays.
		/// </summary>
		public static int SinglePlayerEnergy(MasterData data, JsonObject player, int time)
		{
			int energy = Json.GetInt(player, "energySinglePlayer", 0);
			int max = MaxEnergy(data, player);
			if (energy >= max)
				return energy;
			int elapsed = time - Json.GetInt(player, "energySinglePlayerTime", 0);
			return elapsed > 31536000 ? max : System.Math.Min(energy + elapsed / Constant(data, "singlePlayerEnergyRecoveryTime", 60), max);
		}

		/// <summary>
		/// Takes a battle's energy as ConsumeSinglePlayerEnergy does: settled first (the time moves by
		/// the whole slots recovered, or to now when full); refused when the player has less.
		/// </summary>
		public static void SpendSinglePlayerEnergy(MasterData data, JsonObject player, int amount, int time)
		{
			int energy = SinglePlayerEnergy(data, player, time);
			if (energy < amount)
				CommandContext.Refuse("Not enough energy: " + energy + " of " + amount);
			int recovered = energy - Json.GetInt(player, "energySinglePlayer", 0);
			player["energySinglePlayerTime"] = energy >= MaxEnergy(data, player) ? time : Json.GetInt(player, "energySinglePlayerTime", 0) + recovered * Constant(data, "singlePlayerEnergyRecoveryTime", 60);
			player["energySinglePlayer"] = energy - amount;
			ShopCommands.AddStat(player, "es", amount);
		}

		/// <summary>
		/// Fills the single-player energy to the level's MaxEnergy from a time, as
		/// FillSinglePlayerEnergy does (the refill prize, a level-up).
		/// </summary>
		public static void FillSinglePlayerEnergy(MasterData data, JsonObject player, int time)
		{
			player["energySinglePlayer"] = System.Math.Max(Json.GetInt(player, "energySinglePlayer", 0), MaxEnergy(data, player));
			player["energySinglePlayerTime"] = time;
		}

		private static int MaxEnergy(MasterData data, JsonObject player)
		{
			return Json.GetInt(Rewards.PlayerLevel(data, Json.GetInt(player, "level", 0)), "MaxEnergy", 0);
		}

		/// <summary>
		/// Adds to (or takes from) one item of an inventory list ({Id, Amount} rows); an item that
		/// runs out leaves the list.
		/// </summary>
		public static void AddInventory(JsonObject player, string list, string itemId, int amount)
		{
			JsonObject inventory = Json.GetObject(player, "inventory");
			if (inventory == null)
			{
				inventory = new JsonObject();
				player["inventory"] = inventory;
			}
			JsonArray items = Json.GetArray(inventory, list);
			if (items == null)
			{
				items = new JsonArray();
				inventory[list] = items;
			}
			JsonObject item = null;
			foreach (JsonNode node in items)
			{
				if (Json.GetString((JsonObject)node, "Id", null) == itemId)
					item = (JsonObject)node;
			}
			if (item == null)
			{
				if (amount <= 0)
					return;
				item = new JsonObject { ["Id"] = itemId, ["Amount"] = 0 };
				items.Add(item);
			}
			item["Amount"] = Json.GetInt(item, "Amount", 0) + amount;
			if (Json.GetInt(item, "Amount", 0) <= 0)
				items.Remove(item);
		}

		/// <summary>
		/// Takes an amount of one item of the player's inventory list ("Resources", "LuckyStones"
		/// …, rows {Id, Amount}); refused when there is too little of it.
		/// </summary>
		public static void RemoveInventory(JsonObject player, string list, string id, int amount)
		{
			JsonArray items = Json.GetArray(Json.GetObject(player, "inventory"), list);
			if (items != null)
			{
				foreach (JsonNode node in items)
				{
					JsonObject item = (JsonObject)node;
					if (Json.GetString(item, "Id", null) == id && Json.GetInt(item, "Amount", 0) >= amount)
					{
						item["Amount"] = Json.GetInt(item, "Amount", 0) - amount;
						return;
					}
				}
			}
			CommandContext.Refuse("Not enough " + id + ": " + amount + " needed");
		}

		/// <summary>
		/// A gameConstants value as a number.
		/// </summary>
		public static int Constant(MasterData data, string id, int def)
		{
			return Json.GetInt(data.GetRow("gameConstants", id), "Value", def);
		}

		/// <summary>
		/// A gameConstants value that lists numbers separated by ';'.
		/// </summary>
		public static int[] Constants(MasterData data, string id)
		{
			string[] parts = Json.GetString(data.GetRow("gameConstants", id), "Value", string.Empty).Split(';', System.StringSplitOptions.RemoveEmptyEntries);
			int[] values = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				int.TryParse(parts[i], out values[i]);
			return values;
		}
	}
}
