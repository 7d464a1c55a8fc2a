// Stands in for the game server: prizes and experience worked out from the master lists.
using System;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public class Rewards
	{
		private readonly MasterData data;
		private readonly Random random;

		public Rewards(MasterData data, Random random)
		{
			this.data = data;
			this.random = random;
		}

		/// <summary>
		/// The prizes of every "drops" row of the bag.
		/// </summary>
		public JsonArray DropBag(string bagId)
		{
			JsonArray prizes = new JsonArray();
			if (string.IsNullOrEmpty(bagId))
				return prizes;
			foreach (JsonObject row in data.Rows("drops"))
			{
				if (Json.GetString(row, "BagId", null) == bagId)
					prizes.Add(Prize(random, row));
			}
			return prizes;
		}

		/// <summary>
		/// The prize (PrizeData: PrizeType, PrizeId, Amount) of a row with PrizeType, PrizeId and
		/// PrizeAmount, or a random amount in PrizeMinAmount..PrizeMaxAmount when that range is set.
		/// </summary>
		public static JsonObject Prize(Random random, JsonObject row)
		{
			int amount = Json.GetInt(row, "PrizeAmount", 0);
			int max = Json.GetInt(row, "PrizeMaxAmount", 0);
			if (max > 0)
				amount = random.Next(Json.GetInt(row, "PrizeMinAmount", 0), max + 1);
			JsonObject prize = new JsonObject();
			prize["PrizeType"] = Json.GetInt(row, "PrizeType", 0);
			prize["PrizeId"] = Json.GetString(row, "PrizeId", string.Empty);
			prize["Amount"] = amount;
			return prize;
		}

		/// <summary>
		/// XpPerFight of the avatarsLevelsParameters row of the hero's quality and level.
		/// </summary>
		public int HeroXpPerFight(JsonObject hero)
		{
			int quality = Json.GetInt(hero, "quality", 0);
			int level = Json.GetInt(hero, "level", 0);
			foreach (JsonObject row in data.Rows("avatarsLevelsParameters"))
			{
				if (Json.GetInt(row, "Quality", -1) == quality && Json.GetInt(row, "Level", -1) == level)
					return Json.GetInt(row, "XpPerFight", 0);
			}
			return 0;
		}

		/// <summary>
		/// Adds xp to the player as the client does (levels from 0; a playerLevels row's NextLevelXp
		/// leads to the next level; no xp is kept at the top level) and answers the level-ups, each
		/// with the prizes of the reached level's DropBagId; a level-up fills the single-player
		/// energy from the time.
		/// </summary>
		public JsonArray AddPlayerXp(JsonObject player, int xpToAdd, int time)
		{
			JsonArray levelUps = new JsonArray();
			int level = Json.GetInt(player, "level", 0);
			int xp = Json.GetInt(player, "xp", 0);
			if (PlayerLevel(data, level + 1) == null)
				return levelUps;

			xp += xpToAdd;
			while (PlayerLevel(data, level + 1) != null && xp >= Json.GetInt(PlayerLevel(data, level), "NextLevelXp", 0))
			{
				xp -= Json.GetInt(PlayerLevel(data, level), "NextLevelXp", 0);
				level++;
				JsonObject levelUp = new JsonObject();
				levelUp["level"] = level;
				levelUp["prizes"] = DropBag(Json.GetString(PlayerLevel(data, level), "DropBagId", string.Empty));
				levelUps.Add(levelUp);
			}
			if (PlayerLevel(data, level + 1) == null)
				xp = 0;
			player["level"] = level;
			player["xp"] = xp;
			if (levelUps.Count > 0)
				SquadCommands.FillSinglePlayerEnergy(data, player, time);
			return levelUps;
		}

		/// <summary>
		/// The playerLevels row of a level; null past the last one.
		/// </summary>
		public static JsonObject PlayerLevel(MasterData data, int level)
		{
			foreach (JsonObject row in data.Rows("playerLevels"))
			{
				if (Json.GetInt(row, "Level", -1) == level)
					return row;
			}
			return null;
		}
	}
}
