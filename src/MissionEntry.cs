using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A mission: reach RequirementAmount of a player counter (RequirementType, RequirementId
/// narrowing it to one mission, tutorial, campaign battle or avatar) and claim the drop bag.
/// Its state is the player's MissionsProgress record: none = not started, a starting value =
/// in progress, STARTING_VALUE_CLAIMED = claimed. Normal and Daily missions count from the
/// counter's value when they started; NormalAbsolute and Achievement count the whole counter.
/// A mission can start once the player has UnlockLevel and UnlockMissionId (when given) is
/// claimed.
/// </summary>
public class MissionEntry : MasterListEntry
{
	public MissionType MissionType { get; protected set; }
	public MissionRequirementType RequirementType { get; protected set; }
	public string RequirementId { get; protected set; }
	public int RequirementAmount { get; protected set; }
	public int UnlockLevel { get; protected set; }
	public string UnlockMissionId { get; protected set; }
	public string DropBagId { get; protected set; }
	public string AchievementId { get; protected set; }

	public GUI3DLocalizationTextProxy NameLocalizable
	{
		get { return new GUI3DLocalizationTextProxy("Missions", this.Id + "_NAME", this.Id); }
	}

	public GUI3DLocalizationTextProxy DescriptionLocalizable
	{
		get { return new GUI3DLocalizationTextProxy("Missions", this.Id + "_DESCRIPTION", string.Empty); }
	}

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);
		this.MissionType = (MissionType)MiniJSONUtils.GetInt32(ht, "MissionType", 0);
		this.RequirementType = (MissionRequirementType)MiniJSONUtils.GetInt32(ht, "RequirementType", 0);
		this.RequirementId = MiniJSONUtils.GetString(ht, "RequirementId", string.Empty);
		this.RequirementAmount = MiniJSONUtils.GetInt32(ht, "RequirementAmount", 0);
		this.UnlockLevel = MiniJSONUtils.GetInt32(ht, "UnlockLevel", 0);
		this.UnlockMissionId = MiniJSONUtils.GetString(ht, "UnlockMissionId", string.Empty);
		this.DropBagId = MiniJSONUtils.GetString(ht, "DropBagId", string.Empty);
		this.AchievementId = MiniJSONUtils.GetString(ht, "AchievementId", string.Empty);
	}

	private static MissionsProgressData Progress
	{
		get { return GameData.Instance.PlayerData.MissionsProgress; }
	}

	private bool CountsFromStart
	{
		get { return this.MissionType == MissionType.Normal || this.MissionType == MissionType.Daily; }
	}

	public bool IsClaimed
	{
		get { return Progress.IsClaimed(this.Id); }
	}

	public bool InProgress
	{
		get { return Progress.HasMissionId(this.Id) && !IsClaimed; }
	}

	public bool CanBeStarted
	{
		get
		{
			if (Progress.HasMissionId(this.Id))
				return false;
			if (GameData.Instance.PlayerData.Level < this.UnlockLevel)
				return false;
			return string.IsNullOrEmpty(this.UnlockMissionId) || Progress.IsClaimed(this.UnlockMissionId);
		}
	}

	public bool CanBeClaimed
	{
		get { return InProgress && RequirementProgress >= this.RequirementAmount; }
	}

	public int StartingValue
	{
		get { return Progress.GetStartingValue(this.Id); }
	}

	/// <summary>
	/// Progress of a mission in progress, from 0 up to RequirementAmount.
	/// </summary>
	public int RequirementProgress
	{
		get
		{
			if (!InProgress)
				return 0;
			int progress = GetCurrentValue();
			if (CountsFromStart)
				progress -= StartingValue;
			return Math.Max(0, Math.Min(progress, this.RequirementAmount));
		}
	}

	/// <summary>
	/// Records the mission as started, from the counter's current value (or 0 for a mission that
	/// counts the whole counter).
	/// </summary>
	public void Start()
	{
		Progress.SetStartingValue(this.Id, CountsFromStart ? GetCurrentValue() : 0);
	}

	/// <summary>
	/// Current value of the player counter that the requirement reads.
	/// </summary>
	private int GetCurrentValue()
	{
		PlayerData player = GameData.Instance.PlayerData;
		StatsData stats = player.Stats;
		switch (this.RequirementType)
		{
		case MissionRequirementType.HeroesCount:
			return GetHeroes(player).Count;
		case MissionRequirementType.HeroLevel:
		{
			int level = 0;
			foreach (HeroData hero in GetHeroes(player))
				level = Math.Max(level, hero.Level);
			return level;
		}
		case MissionRequirementType.HeroPowerRating:
		{
			long powerRating = 0;
			foreach (HeroData hero in GetHeroes(player))
				powerRating = Math.Max(powerRating, hero.GetPowerRating(player.SquadData));
			return (int)Math.Min(powerRating, int.MaxValue);
		}
		case MissionRequirementType.BattlesCount: return stats.MatchesPlayed;
		case MissionRequirementType.BattlesWon: return stats.MatchesWon;
		case MissionRequirementType.BattlesLost: return stats.MatchesLost;
		case MissionRequirementType.SinglePlayerBattlesCount: return stats.SinglePlayerMatchesPlayed;
		case MissionRequirementType.SinglePlayerBattlesWon: return stats.SinglePlayerMatchesWon;
		case MissionRequirementType.SinglePlayerBattlesLost: return stats.SinglePlayerMatchesLost;
		case MissionRequirementType.SinglePlayerBattlesNormalCount: return stats.SinglePlayerMatchesPlayedInNormal;
		case MissionRequirementType.SinglePlayerBattlesHardCount: return stats.SinglePlayerMatchesPlayedInHard;
		case MissionRequirementType.SinglePlayerBattlesNightmareCount: return stats.SinglePlayerMatchesPlayedInNightmare;
		case MissionRequirementType.MultiplayerBattlesCount: return stats.MultiplayerMatchesPlayed;
		case MissionRequirementType.MultiplayerBattlesWon: return stats.MultiplayerMatchesWon;
		case MissionRequirementType.MultiplayerBattlesLost: return stats.MultiplayerMatchesLost;
		case MissionRequirementType.QuestBattlesCount: return stats.QuestMatchesPlayed;
		case MissionRequirementType.QuestBattlesWon: return stats.QuestMatchesWon;
		case MissionRequirementType.QuestBattlesLost: return stats.QuestMatchesLost;
		case MissionRequirementType.HonorPoints: return player.HonorPoints;
		case MissionRequirementType.HeroesSacrificedCount: return stats.HeroesSacrificedCount;
		case MissionRequirementType.HeroesHiredCount: return stats.HeroesSummonedCount;
		case MissionRequirementType.PotionsUsedCount: return stats.UsedPotions;
		case MissionRequirementType.PlayerLevel: return player.Level;
		case MissionRequirementType.HeroesPowerUpsCount: return stats.HeroesPowerupsCount;
		case MissionRequirementType.MissionCompleted: return Progress.IsClaimed(this.RequirementId) ? 1 : 0;
		case MissionRequirementType.TutorialFinished: return player.IsTutorialFinished(this.RequirementId) ? 1 : 0;
		case MissionRequirementType.SinglePlayerBattleWon: return player.SinglePlayerProgress.GetWon(this.RequirementId) ? 1 : 0;
		case MissionRequirementType.RunesCount: return player.SquadData.Runes.Count;
		case MissionRequirementType.RunesReceivedCount: return stats.RunesReceived;
		case MissionRequirementType.AllDailyMissionsCompleted:
		{
			List<MissionEntry> dailyMissions = MasterList<MissionMasterList, MissionEntry>.Instance.GetDailyMissions();
			return dailyMissions.Count > 0 && dailyMissions.TrueForAll(x => x == this || x.IsClaimed) ? 1 : 0;
		}
		case MissionRequirementType.UsedSinglePlayerEnergy: return stats.SinglePlayerEnergyUsed;
		case MissionRequirementType.UsedMultiplayerEnergy: return stats.MultiplayerEnergyUsed;
		default: return 0;
		}
	}

	/// <summary>
	/// The player's heroes, only those of the avatar RequirementId when it is given.
	/// </summary>
	private List<HeroData> GetHeroes(PlayerData player)
	{
		if (string.IsNullOrEmpty(this.RequirementId))
			return player.SquadData.Heroes;
		return player.SquadData.Heroes.FindAll(x => x.AvatarId == this.RequirementId);
	}
}
