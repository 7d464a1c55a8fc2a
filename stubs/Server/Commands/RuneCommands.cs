// Stands in for the game server: equipping, unequipping, selling and powering up runes.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// Runes live in the squad ("runes", RuneData keys); a hero wears them by slot
	/// ("equippedRunes": {slot, runeId}). The rules are the client's (HeroData.EquipRune,
	/// CmdUnequipRune, PlayerData.SellRunes); the server alone decides whether a power-up succeeds.
	/// </summary>
	public static class RuneCommands
	{
		// RuneStatType
		private const int Main = 0;
		private const int Secondary = 2;

		public static void Register(CommandRegistry commands)
		{
			commands.Add("equip_rune", EquipRune);
			commands.Add("unequip_rune", UnequipRune);
			commands.Add("sell_rune", SellRunes);
			commands.Add("powerup_rune", PowerupRune);
		}

		/// <summary>
		/// A level 0 rune (RuneData keys, no id yet) of the set with the main stat of a
		/// runeMainStats row (its slot and quality), as RuneData.CreateRune makes it.
		/// </summary>
		public static JsonObject CreateRune(JsonObject mainStat, string runeSet)
		{
			JsonObject rune = new JsonObject();
			rune["Slot"] = Json.GetInt(mainStat, "Slot", 0);
			rune["RuneSet"] = runeSet;
			rune["Level"] = 0;
			rune["Quality"] = Json.GetInt(mainStat, "Quality", 0);
			rune["Rarity"] = 0;
			rune["InitialRarity"] = 0;
			rune["RuneStats"] = new JsonArray(new JsonObject { ["Type"] = Main, ["EntryId"] = Json.GetString(mainStat, "Id", string.Empty), ["BasePercentageValue"] = 100 });
			return rune;
		}

		/// <summary>
		/// "heroId" wears "runeId" in the rune's slot; a rune the hero wore in that slot is
		/// destroyed.
		/// </summary>
		private static void EquipRune(CommandContext context)
		{
			JsonObject hero = GetHero(context);
			JsonObject rune = GetRune(context, context.GetInt("runeId", -1));
			int runeId = Json.GetInt(rune, "Id", -1);
			JsonObject owner = Owner(context.Account, runeId);
			if (owner != null && owner != hero)
				CommandContext.Refuse("Rune " + runeId + " is worn by hero " + Json.GetInt(owner, "id", -1));

			int slot = Json.GetInt(rune, "Slot", 0);
			JsonArray equipped = Equipped(hero);
			for (int i = equipped.Count - 1; i >= 0; i--)
			{
				JsonObject worn = (JsonObject)equipped[i];
				if (Json.GetInt(worn, "slot", -1) != slot)
					continue;
				equipped.RemoveAt(i);
				int wornId = Json.GetInt(worn, "runeId", -1);
				if (wornId != runeId)
					SquadCommands.Runes(context.Account.Squad).Remove(GetRune(context, wornId));
			}
			JsonObject entry = new JsonObject();
			entry["slot"] = slot;
			entry["runeId"] = runeId;
			equipped.Add(entry);
		}

		/// <summary>
		/// "heroId" takes off "runeId" for its unequip price in gold: the UnequipCost of the rune's
		/// runeLevels row, scaled by runeUnequipMultiplierByQuality (percent) for its quality.
		/// </summary>
		private static void UnequipRune(CommandContext context)
		{
			JsonObject hero = GetHero(context);
			JsonObject rune = GetRune(context, context.GetInt("runeId", -1));
			int runeId = Json.GetInt(rune, "Id", -1);
			if (Owner(context.Account, runeId) != hero)
				CommandContext.Refuse("Hero " + Json.GetInt(hero, "id", -1) + " doesn't wear rune " + runeId);

			int quality = Json.GetInt(rune, "Quality", 0);
			int[] multipliers = SquadCommands.Constants(context.Data, "runeUnequipMultiplierByQuality");
			int percent = quality < multipliers.Length ? multipliers[quality] : 100;
			int price = Json.GetInt(LevelRow(context.Data, Json.GetInt(rune, "Level", 0)), "UnequipCost", 0) * percent / 100;
			SquadCommands.Pay(context.Account.Player, price, 0);
			TakeOff(context.Account, runeId);
		}

		/// <summary>
		/// "runesIds" ("4,9,12"): each rune leaves the squad (and its wearer) for its sell price.
		/// </summary>
		private static void SellRunes(CommandContext context)
		{
			List<JsonObject> runes = new List<JsonObject>();
			foreach (string id in context.GetString("runesIds").Split(','))
			{
				int runeId;
				if (id.Length == 0)
					continue;
				if (!int.TryParse(id, out runeId))
					CommandContext.Refuse("Bad rune id " + id);
				JsonObject rune = GetRune(context, runeId);
				if (!runes.Contains(rune))
					runes.Add(rune);
			}
			if (runes.Count == 0)
				CommandContext.Refuse("No runes to sell");
			foreach (JsonObject rune in runes)
			{
				SquadCommands.AddGold(context.Account.Player, SellPrice(context.Data, rune));
				TakeOff(context.Account, Json.GetInt(rune, "Id", -1));
				SquadCommands.Runes(context.Account.Squad).Remove(rune);
			}
		}

		/// <summary>
		/// "runeId" below the top runeLevels row is powered up for its level's PowerupCostGold (or
		/// PowerupCostGems with "useGems") and "luckyStoneId", one lucky stone from the inventory
		/// that adds its AdditionalChance to the level's PowerupChance. On success the rune goes
		/// up a level and the reply's "rune" is the new rune; a failed try answers no rune.
		/// </summary>
		private static void PowerupRune(CommandContext context)
		{
			JsonObject rune = GetRune(context, context.GetInt("runeId", -1));
			int level = Json.GetInt(rune, "Level", 0);
			JsonObject levelRow = LevelRow(context.Data, level);
			if (levelRow == null || LevelRow(context.Data, level + 1) == null)
				CommandContext.Refuse("Rune " + Json.GetInt(rune, "Id", -1) + " is at its top level");

			string stoneId = context.GetString("luckyStoneId");
			JsonObject stone = null;
			if (stoneId.Length > 0)
			{
				stone = context.Data.GetRow("luckyStones", stoneId);
				if (stone == null)
					CommandContext.Refuse("Unknown lucky stone " + stoneId);
			}
			if (context.GetBool("useGems"))
				SquadCommands.Pay(context.Account.Player, 0, Json.GetInt(levelRow, "PowerupCostGems", 0));
			else
				SquadCommands.Pay(context.Account.Player, Json.GetInt(levelRow, "PowerupCostGold", 0), 0);
			if (stone != null)
				SquadCommands.RemoveInventory(context.Account.Player, "LuckyStones", stoneId, 1);

			int chance = Json.GetInt(levelRow, "PowerupChance", 0) + Json.GetInt(stone, "AdditionalChance", 0);
			if (context.State.Random.Next(100) >= chance)
				return;
			LevelUp(context, rune);
			context.Reply["rune"] = Json.Text(rune);
		}

		/// <summary>
		/// One level up. When the runeRarity row of the new level has a higher rarity, the rune
		/// takes it and gains a new secondary stat of its quality; otherwise every secondary stat
		/// not yet upgraded gets its upgrade (as RuneData.WillRuneStatUpgradeOnNextLevel tells).
		/// </summary>
		public static void LevelUp(CommandContext context, JsonObject rune)
		{
			int level = Json.GetInt(rune, "Level", 0) + 1;
			rune["Level"] = level;
			JsonArray stats = Json.GetArray(rune, "RuneStats");
			if (stats == null)
			{
				stats = new JsonArray();
				rune["RuneStats"] = stats;
			}

			int rarity = -1;
			foreach (JsonObject row in context.Data.Rows("runeRarity"))
			{
				if (Json.GetInt(row, "RuneLevel", -1) == level)
					rarity = Json.GetInt(row, "Rarity", 0);
			}
			if (rarity > Json.GetInt(rune, "Rarity", 0))
			{
				rune["Rarity"] = rarity;
				List<string> candidates = new List<string>();
				foreach (JsonObject row in context.Data.Rows("runeSecondaryStats"))
				{
					if (Json.GetInt(row, "Quality", -1) == Json.GetInt(rune, "Quality", 0))
						candidates.Add(Json.GetString(row, "Id", string.Empty));
				}
				if (candidates.Count > 0)
				{
					JsonObject stat = new JsonObject();
					stat["Type"] = Secondary;
					stat["EntryId"] = candidates[context.State.Random.Next(candidates.Count)];
					stat["BasePercentageValue"] = context.State.Random.Next(101);
					stat["IsUpgraded"] = false;
					stat["UpgradePercentageValue"] = 0;
					stats.Add(stat);
				}
			}
			else if (rarity >= 0)
			{
				foreach (JsonNode node in stats)
				{
					JsonObject stat = (JsonObject)node;
					if (Json.GetInt(stat, "Type", -1) == Secondary && !Json.GetBool(stat, "IsUpgraded", false))
					{
						stat["IsUpgraded"] = true;
						stat["UpgradePercentageValue"] = context.State.Random.Next(101);
					}
				}
			}
		}

		/// <summary>
		/// The runeSellPrices row of the rune's InitialRarity, Rarity and Quality; 0 without one.
		/// </summary>
		public static int SellPrice(MasterData data, JsonObject rune)
		{
			foreach (JsonObject row in data.Rows("runeSellPrices"))
			{
				if (Json.GetInt(row, "InitialRarity", -1) == Json.GetInt(rune, "InitialRarity", 0)
					&& Json.GetInt(row, "CurrentRarity", -1) == Json.GetInt(rune, "Rarity", 0)
					&& Json.GetInt(row, "Quality", -1) == Json.GetInt(rune, "Quality", 0))
					return Json.GetInt(row, "SellPrice", 0);
			}
			return 0;
		}

		private static JsonObject LevelRow(MasterData data, int level)
		{
			foreach (JsonObject row in data.Rows("runeLevels"))
			{
				if (Json.GetInt(row, "Level", -1) == level)
					return row;
			}
			return null;
		}

		private static JsonObject GetHero(CommandContext context)
		{
			int heroId = context.GetInt("heroId", -1);
			JsonObject hero = context.Account.GetHero(heroId);
			if (hero == null)
				CommandContext.Refuse("Player " + context.Account.PlayerId + " has no hero " + heroId);
			return hero;
		}

		private static JsonObject GetRune(CommandContext context, int runeId)
		{
			foreach (JsonNode node in SquadCommands.Runes(context.Account.Squad))
			{
				if (Json.GetInt((JsonObject)node, "Id", -1) == runeId)
					return (JsonObject)node;
			}
			CommandContext.Refuse("Player " + context.Account.PlayerId + " has no rune " + runeId);
			return null;
		}

		private static JsonArray Equipped(JsonObject hero)
		{
			JsonArray equipped = Json.GetArray(hero, "equippedRunes");
			if (equipped == null)
			{
				equipped = new JsonArray();
				hero["equippedRunes"] = equipped;
			}
			return equipped;
		}

		private static JsonObject Owner(Account account, int runeId)
		{
			foreach (JsonNode hero in account.Heroes)
			{
				foreach (JsonNode worn in Json.GetArray((JsonObject)hero, "equippedRunes") ?? new JsonArray())
				{
					if (Json.GetInt((JsonObject)worn, "runeId", -1) == runeId)
						return (JsonObject)hero;
				}
			}
			return null;
		}

		private static void TakeOff(Account account, int runeId)
		{
			JsonObject owner = Owner(account, runeId);
			if (owner == null)
				return;
			JsonArray equipped = Equipped(owner);
			for (int i = equipped.Count - 1; i >= 0; i--)
			{
				if (Json.GetInt((JsonObject)equipped[i], "runeId", -1) == runeId)
					equipped.RemoveAt(i);
			}
		}
	}
}
