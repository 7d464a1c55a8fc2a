using System.Collections;
using System.Collections.Generic;

using Extensions;
using UnityEngine;

/// <summary>
/// Level index i in skillStats is skill level i + 1; lookups take a zero-based level.
/// </summary>
public class SkillEntry : MasterListEntry
{
	// The StatsLevel variable will store the partials of the skills of each level.
	// In order to know the 'total' of the skill of a given level, you will need to call GetAccumulatedStats.
	// This is needed as all levels have the same icon, but have different, increasing stats.
	private TurnBattleSimulation.Stats[] skillStats = null;
	/// <summary>
	/// Every stat id appearing at any level, in first-seen order, without duplicates.
	/// </summary>
	private List<string> statsIds = new List<string>();

	public string Icon 
	{
		get;
		protected set;
	}

	public string NameLocalizable
	{
		get { return GUI3DLocalization.Instance.GetText("Skills", Id + "_NAME", Id); }
	}

	public string DescriptionLocalizable
	{
		get { return GUI3DLocalization.Instance.GetText("Skills", Id + "_DESCRIPTION", Id); }
	}

	public SkillCategory SkillCategory {
		get;
		protected set;
	}

	public SkillType SkillType {
		get;
		protected set;
	}

	public string[] ScriptIds {
		get;
		protected set;
	}

	public TurnBattleSimulation.EntitySkillTargetTeam TargetTeam {
		get;
		protected set;
	}

	public int Cooldown {
		get;
		protected set;
	}

	public int MaxTargetCount {
		get;
		protected set;
	}

	public int NumberOfAttacks {
		get;
		protected set;
	}

	public int MaxLevel 
	{
		get;
		protected set;
	}

	public void ValidateParameters()
	{
	}

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);

		this.Icon = MiniJSONUtils.GetString(ht, "Icon", string.Empty);
		// An empty ScriptId column yields one empty string, not an empty array.
		this.ScriptIds = MiniJSONUtils.GetString(ht, "ScriptId", string.Empty).Split(new char[] { ';' });
		this.SkillCategory = (SkillCategory)MiniJSONUtils.GetInt32(ht, "SkillCategory", 0);
		this.SkillType = (SkillType)MiniJSONUtils.GetInt32(ht, "SkillType", 0);
		// A missing TargetTeam defaults to 1 and NumberOfAttacks and MaxLevel to 1, not 0.
		this.TargetTeam = (TurnBattleSimulation.EntitySkillTargetTeam)MiniJSONUtils.GetInt32(ht, "TargetTeam", 1);
		this.Cooldown = MiniJSONUtils.GetInt32(ht, "Cooldown", 0);
		this.MaxTargetCount = MiniJSONUtils.GetInt32(ht, "MaxTargetCount", 0);
		this.NumberOfAttacks = MiniJSONUtils.GetInt32(ht, "NumberOfAttacks", 1);
		this.MaxLevel = MiniJSONUtils.GetInt32(ht, "MaxLevel", 1);
		this.skillStats = BuildSkillStats(ht);

		for (int i = 0; i < this.skillStats.Length; i++)
		{
			for (int j = 0; j < this.skillStats[i].Values.Count; j++)
			{
				if (!this.statsIds.Contains(this.skillStats[i].Values[j].statId))
				{
					this.statsIds.Add(this.skillStats[i].Values[j].statId);
				}
			}
		}

		// We check that the skill has all the levels that it should have.
		//   0 -> When skill has no levels
		//   1 -> When skill only has 1 level
		if (this.skillStats.Length != this.MaxLevel)
		{
			// A skill with no stats and MaxLevel 1 is allowed; any other mismatch is only logged
			// and loading goes on.
			if (this.skillStats.Length != 0 || this.MaxLevel != 1)
			{
				Debug.LogError("Skill " + this.Id + " has stats for " + this.skillStats.Length + " levels but MaxLevel is " + this.MaxLevel);
			}
		}
	}

	private static TurnBattleSimulation.Stats[] BuildSkillStats(Hashtable ht)
	{
		List<TurnBattleSimulation.Stats> statsList = new List<TurnBattleSimulation.Stats>();

		// At most ten levels are read, StatsLevel1 to StatsLevel10.
		for (int i = 0; i < 10; i++)
		{
			TurnBattleSimulation.Stats stats = TurnBattleSimulation.Stats.FromString(MiniJSONUtils.GetString(ht, "StatsLevel" + (i + 1), string.Empty));

			if (!stats.IsEmpty)
			{
				// It is possible to go from, lets say, level one and three, skiping the second, in that case we add a
				// new element for the level two that's empty, this way we always have a consistent array from 0 to MaxLevel
				while (statsList.Count < i)
					statsList.Add(new TurnBattleSimulation.Stats());

				// Empty levels after the last filled one are dropped, so the array length is the
				// highest filled level.
				statsList.Add(stats);
			}
		}

		return statsList.ToArray();
	}

	/// <summary>
	/// Levels 0 to level are summed: level 2 adds indexes 0, 1 and 2. A level past the data stops
	/// at the last one; a negative level returns empty stats.
	/// </summary>
	public TurnBattleSimulation.Stats GetAccumulatedStats(int level)
	{
		TurnBattleSimulation.Stats stats = new TurnBattleSimulation.Stats();
		
		// We take the sum of all the skill levels stats in order to know the final stats of that skill for a give level.
		for (int i = 0; i <= level && i < this.skillStats.Length; i++)
		{
			var currentLevelStats = this.skillStats[i];

			// We add all of the stats of the current level to our summed stats
			for (int j = 0; j < currentLevelStats.Values.Count; j++)
			{
				stats.Add(currentLevelStats.Values[j]);
			}
		}

		return stats;
	}

	public string GetNiceDescription(int skillLevel)
	{
		var stats = this.GetAccumulatedStats(skillLevel);
		var skillDescription = this.DescriptionLocalizable.ToString();

		for (int i = 0; i < stats.Values.Count; i++)
		{
			TurnBattleSimulation.Stat currentStat = stats.Values[i];
			// Placeholders with no matching stat stay in the text as {statId}.
			skillDescription = skillDescription.Replace("{" + currentStat.statId + "}", currentStat.value.ToString());
		}

		return skillDescription;
	}

	public string[] GetAllStatsIds()
	{
		return this.statsIds.ToArray();
	}

	/// <summary>
	/// Same sum as GetAccumulatedStats for one stat; 0 when no level has it.
	/// </summary>
	public int GetStatForLevel(string statId, int level)
	{
		int value = 0;

		// We take the sum of all the skill levels stats in order to know the final stats of that skill for a give level.
		for (int i = 0; i <= level && i < this.skillStats.Length; i++)
		{
			if (this.skillStats[i].HasStat(statId))
				value += this.skillStats[i].GetValue(statId);
		}

		return value;
	}

	public bool IsStatLeveleable(string statId)
	{
		// We start at index 1 cause at index 0 we have level 1, that excludes the upgrade level.
		for (int i = 1; i < this.skillStats.Length; i++)
		{
			if (this.skillStats[i].HasStat(statId))
				return true;
		}

		return false;
	}
}
