// Stands in for the game server: powering up, evolving and awakening heroes and levelling their skills.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// Each command works on the heroes the server keeps for the player, by the rules the client
	/// applies locally (PlayerData, HeroData and the avatar level master lists), so both end with
	/// the same hero. "hero_powerup" and "hero_awake" answer the hero as "data".
	/// </summary>
	public static class HeroCommands
	{
		// SacrificeType.SkillSacrificeOnly
		private const int SkillSacrificeOnly = 2;
		// HeroQuality.COUNT
		private const int QualityCount = 6;

		public static void Register(CommandRegistry commands)
		{
			commands.Add("hero_powerup", PowerupHero);
			commands.Add("hero_awake", AwakeHero);
			commands.Add("hero_skill_power_up", PowerupHeroSkill);
		}

		/// <summary>
		/// "powerup" is the hero, "source" the comma-separated ids of the heroes it consumes. The
		/// player pays each source's SacrificeCost in gold; the sources leave the squad. With
		/// "evolve" a maxed hero with a next quality and exactly quality+1 sources of at least its
		/// quality goes up one quality at level 0; else the hero gains the sources' sacrifice xp.
		/// </summary>
		private static void PowerupHero(CommandContext context)
		{
			JsonObject hero = GetHero(context, context.GetInt("powerup", -1));
			List<JsonObject> sources = new List<JsonObject>();
			foreach (string id in context.GetString("source").Split(','))
			{
				int sourceId;
				if (id.Length == 0)
					continue;
				if (!int.TryParse(id, out sourceId))
					CommandContext.Refuse("Bad source hero id " + id);
				JsonObject source = GetHero(context, sourceId);
				if (source == hero || sources.Contains(source))
					CommandContext.Refuse("Hero " + sourceId + " can't be sacrificed twice or to itself");
				sources.Add(source);
			}

			int cost = 0;
			foreach (JsonObject source in sources)
				cost += Json.GetInt(LevelRow(context.Data, source), "SacrificeCost", 0);
			SquadCommands.Pay(context.Account.Player, cost, 0);

			if (context.GetBool("evolve"))
			{
				if (IsMaxed(context.Data, hero) && HasNextQuality(context.Data, hero) && CanEvolveFrom(hero, sources))
				{
					hero["quality"] = Json.GetInt(hero, "quality", 0) + 1;
					hero["level"] = 0;
					hero["xp"] = 0;
				}
			}
			else
			{
				AddXp(context.Data, hero, PowerupXp(context.Data, hero, sources));
			}
			foreach (JsonObject source in sources)
				context.Account.Heroes.Remove(source);
			context.Reply["data"] = Json.Text(hero);
		}

		/// <summary>
		/// "heroId": a hero whose avatar has an AwakenId becomes that avatar, for the avatar's
		/// ResourcesToAwaken ("id:amount;…") taken from the inventory.
		/// </summary>
		private static void AwakeHero(CommandContext context)
		{
			JsonObject hero = GetHero(context, context.GetInt("heroId", -1));
			JsonObject avatar = Avatar(context.Data, hero);
			string awakenId = Json.GetString(avatar, "AwakenId", string.Empty);
			if (awakenId.Length == 0 || context.Data.GetRow("avatars", awakenId) == null)
				CommandContext.Refuse("Hero " + Json.GetInt(hero, "id", -1) + " can't be awakened");
			foreach (string pair in Json.GetString(avatar, "ResourcesToAwaken", string.Empty).Split(';'))
			{
				int separator = pair.LastIndexOf(':');
				int amount;
				if (separator > 0 && int.TryParse(pair.Substring(separator + 1), out amount) && amount > 0)
					SquadCommands.RemoveInventory(context.Account.Player, "Resources", pair.Substring(0, separator).Trim(), amount);
			}
			hero["avatarId"] = awakenId;
			context.Reply["data"] = Json.Text(hero);
		}

		/// <summary>
		/// "heroId"'s skill "skillId" goes up one level (below the skill's MaxLevel) for the hero's
		/// SacrificeCost in gold and "heroToSacrificeId", a hero of the same class or one that
		/// exists only to be sacrificed for skills.
		/// </summary>
		private static void PowerupHeroSkill(CommandContext context)
		{
			JsonObject hero = GetHero(context, context.GetInt("heroId", -1));
			JsonObject sacrifice = GetHero(context, context.GetInt("heroToSacrificeId", -1));
			string skillId = context.GetString("skillId");
			JsonObject avatar = Avatar(context.Data, hero);
			JsonObject skill = context.Data.GetRow("skills", skillId);
			if (sacrifice == hero)
				CommandContext.Refuse("A hero can't be sacrificed to itself");
			if (skill == null || !HasSkill(avatar, skillId))
				CommandContext.Refuse("Hero " + Json.GetInt(hero, "id", -1) + " has no skill " + skillId);
			int level = SkillLevel(hero, skillId);
			if (level + 1 >= Json.GetInt(skill, "MaxLevel", 1))
				CommandContext.Refuse("Skill " + skillId + " is at its top level");
			JsonObject sacrificeAvatar = Avatar(context.Data, sacrifice);
			if (!IsSameClass(context.Data, avatar, sacrificeAvatar) && Json.GetInt(sacrificeAvatar, "SacrificeType", 0) != SkillSacrificeOnly)
				CommandContext.Refuse("Hero " + Json.GetInt(sacrifice, "id", -1) + " can't power up skill " + skillId);

			SquadCommands.Pay(context.Account.Player, Json.GetInt(LevelRow(context.Data, hero), "SacrificeCost", 0), 0);
			SetSkillLevel(hero, skillId, level + 1);
			context.Account.Heroes.Remove(sacrifice);
		}

		private static JsonObject GetHero(CommandContext context, int heroId)
		{
			JsonObject hero = context.Account.GetHero(heroId);
			if (hero == null)
				CommandContext.Refuse("Player " + context.Account.PlayerId + " has no hero " + heroId);
			return hero;
		}

		private static JsonObject Avatar(MasterData data, JsonObject hero)
		{
			JsonObject avatar = data.GetRow("avatars", Json.GetString(hero, "avatarId", string.Empty));
			if (avatar == null)
				CommandContext.Refuse("Unknown avatar " + Json.GetString(hero, "avatarId", string.Empty));
			return avatar;
		}

		private static bool HasSkill(JsonObject avatar, string skillId)
		{
			foreach (string key in new[] { "Skill1Id", "Skill2Id", "Skill3Id", "Skill4Id" })
			{
				if (Json.GetString(avatar, key, string.Empty) == skillId)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Same BaseAvatarId, also through the avatar an awakened one came from.
		/// </summary>
		private static bool IsSameClass(MasterData data, JsonObject avatar, JsonObject other)
		{
			string avatarBase = Json.GetString(avatar, "BaseAvatarId", string.Empty);
			string otherBase = Json.GetString(other, "BaseAvatarId", string.Empty);
			return avatarBase == otherBase || BaseOf(data, avatar) == otherBase || BaseOf(data, other) == avatarBase;
		}

		private static string BaseOf(MasterData data, JsonObject avatar)
		{
			if (Json.GetBool(avatar, "IsAwaken", false))
			{
				foreach (JsonObject row in data.Rows("avatars"))
				{
					if (Json.GetString(row, "AwakenId", null) == Json.GetString(avatar, "Id", string.Empty))
						return Json.GetString(row, "BaseAvatarId", string.Empty);
				}
			}
			return Json.GetString(avatar, "BaseAvatarId", string.Empty);
		}

		private static int SkillLevel(JsonObject hero, string skillId)
		{
			foreach (JsonNode node in Json.GetArray(hero, "skillLevels") ?? new JsonArray())
			{
				if (Json.GetString((JsonObject)node, "skillId", null) == skillId)
					return Json.GetInt((JsonObject)node, "level", 0);
			}
			return 0;
		}

		private static void SetSkillLevel(JsonObject hero, string skillId, int level)
		{
			JsonArray levels = Json.GetArray(hero, "skillLevels");
			if (levels == null)
			{
				levels = new JsonArray();
				hero["skillLevels"] = levels;
			}
			foreach (JsonNode node in levels)
			{
				if (Json.GetString((JsonObject)node, "skillId", null) == skillId)
				{
					node["level"] = level;
					return;
				}
			}
			JsonObject skillLevel = new JsonObject();
			skillLevel["skillId"] = skillId;
			skillLevel["level"] = level;
			levels.Add(skillLevel);
		}

		// The avatarsLevelsParameters rows of one quality, in list order: the row's place is its level.
		private static List<JsonObject> LevelRows(MasterData data, int quality)
		{
			List<JsonObject> rows = new List<JsonObject>();
			foreach (JsonObject row in data.Rows("avatarsLevelsParameters"))
			{
				if (Json.GetInt(row, "Quality", -1) == quality)
					rows.Add(row);
			}
			return rows;
		}

		private static JsonObject LevelRow(MasterData data, JsonObject hero)
		{
			List<JsonObject> rows = LevelRows(data, Json.GetInt(hero, "quality", 0));
			int level = Json.GetInt(hero, "level", 0);
			return level >= 0 && level < rows.Count ? rows[level] : null;
		}

		private static int MaxLevel(MasterData data, int quality)
		{
			return System.Math.Max(LevelRows(data, quality).Count - 1, 0);
		}

		private static bool IsMaxed(MasterData data, JsonObject hero)
		{
			return Json.GetInt(hero, "level", 0) >= MaxLevel(data, Json.GetInt(hero, "quality", 0));
		}

		/// <summary>
		/// Awakened heroes go up to the last quality, others up to maxNonAwakenQuality.
		/// </summary>
		private static bool HasNextQuality(MasterData data, JsonObject hero)
		{
			int quality = Json.GetInt(hero, "quality", 0);
			if (Json.GetBool(Avatar(data, hero), "IsAwaken", false))
				return quality + 1 < QualityCount;
			return quality + 1 <= SquadCommands.Constant(data, "maxNonAwakenQuality", QualityCount - 2);
		}

		private static bool CanEvolveFrom(JsonObject hero, List<JsonObject> sources)
		{
			int quality = Json.GetInt(hero, "quality", 0);
			int count = 0;
			foreach (JsonObject source in sources)
			{
				if (Json.GetInt(source, "quality", 0) >= quality)
					count++;
			}
			return count == quality + 1;
		}

		/// <summary>
		/// Each source's SacrificeXp, scaled by its avatarsSacrificeExperience percent for the
		/// hero's faction (100 without a row); at least 1, then capped at the hero's top level.
		/// </summary>
		private static int PowerupXp(MasterData data, JsonObject hero, List<JsonObject> sources)
		{
			if (sources.Count == 0)
				return 0;
			string faction = Json.GetString(Avatar(data, hero), "FactionType", string.Empty);
			int xp = 0;
			foreach (JsonObject source in sources)
			{
				int percent = 100;
				foreach (JsonObject row in data.Rows("avatarsSacrificeExperience"))
				{
					if (Json.GetString(row, "AvatarId", null) == Json.GetString(source, "avatarId", string.Empty) && Json.GetString(row, "FactionType", null) == faction)
						percent = Json.GetInt(row, "ExperiencePercent", 100);
				}
				xp += Json.GetInt(LevelRow(data, source), "SacrificeXp", 0) * percent / 100;
			}
			return CapXp(data, hero, System.Math.Max(xp, 1));
		}

		/// <summary>
		/// The part of wonXp the hero can still take: the xp that lifts it to its top level.
		/// </summary>
		private static int CapXp(MasterData data, JsonObject hero, int wonXp)
		{
			int quality = Json.GetInt(hero, "quality", 0);
			int level = Json.GetInt(hero, "level", 0);
			int xp = Json.GetInt(hero, "xp", 0);
			List<JsonObject> rows = LevelRows(data, quality);
			int maxLevel = MaxLevel(data, quality);
			int newLevel = level;
			int remaining = xp + wonXp;
			for (; newLevel <= maxLevel; newLevel++)
			{
				if (newLevel == maxLevel)
				{
					remaining = 0;
					break;
				}
				int next = Json.GetInt(rows[newLevel], "NextLevelXp", 0);
				if (remaining < next)
					break;
				remaining -= next;
			}
			return System.Math.Max(TotalXp(rows, newLevel, remaining) - TotalXp(rows, level, xp), 0);
		}

		private static int TotalXp(List<JsonObject> rows, int level, int xp)
		{
			for (int i = level - 1; i >= 0; i--)
				xp += Json.GetInt(rows[i], "NextLevelXp", 0);
			return xp;
		}

		/// <summary>
		/// Capped xp is added level by level; at the top level the xp stays at that level's
		/// NextLevelXp.
		/// </summary>
		public static void AddXp(MasterData data, JsonObject hero, int wonXp)
		{
			wonXp = CapXp(data, hero, wonXp);
			if (wonXp <= 0)
				return;
			int quality = Json.GetInt(hero, "quality", 0);
			List<JsonObject> rows = LevelRows(data, quality);
			int maxLevel = MaxLevel(data, quality);
			int level = Json.GetInt(hero, "level", 0);
			int xp = Json.GetInt(hero, "xp", 0) + wonXp;
			while (level <= maxLevel)
			{
				int next = Json.GetInt(rows[level], "NextLevelXp", 0);
				if (xp < next)
					break;
				if (level == maxLevel)
				{
					xp = next;
					break;
				}
				xp -= next;
				level++;
			}
			hero["level"] = level;
			hero["xp"] = xp;
		}
	}
}
