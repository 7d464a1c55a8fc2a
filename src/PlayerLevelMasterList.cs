/*
 * Sorts level entries by Level in OnInit, records the highest level, and fills a table holding the
 * level that unlocks each feature. Level lookups and feature checks read these results.
 */
using System;
using System.Collections.Generic;

public class PlayerLevelMasterList : MasterList<PlayerLevelMasterList, PlayerLevelEntry>
{
	private int maxLevel;
	private PlayerLevelEntry[] levels;

	private int[] unlockedFeaturesLevel = new int[(int)PlayerFeature.COUNT];

	public PlayerLevelMasterList() : base("playerLevels")
	{

	}

	/// <summary>
	/// The argument is a position in the sorted array, so it equals Level only when levels run from
	/// 0 without gaps.
	/// </summary>
	public PlayerLevelEntry GetEntryByLevel(int level)
	{
		if (level >= 0 && level < levels.Length)
		{
			return levels[level];
		}

		return null;
	}

	public int GetMaxLevel()
	{
		return maxLevel;
	}

	public bool HasNextLevel(int level)
	{
		return level + 1 <= maxLevel;
	}

	protected override void OnInit()
	{
		List<PlayerLevelEntry> tempLevelsList = new List<PlayerLevelEntry>(Entries);
		tempLevelsList.Sort(delegate(PlayerLevelEntry x, PlayerLevelEntry y)
		{
		    return x.Level - y.Level;
		});

		// Entries must not be empty, because an empty list would index -1 here.
		maxLevel = tempLevelsList[tempLevelsList.Count-1].Level;
		
		levels = tempLevelsList.ToArray();

		unlockedFeaturesLevel = new int[(int)PlayerFeature.COUNT];
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i].FeatureUnlocked != PlayerFeature.None && levels[i].FeatureUnlocked < PlayerFeature.COUNT)
			{
				// When several levels unlock the same feature, the highest one wins, because later
				// sorted entries overwrite earlier ones.
				unlockedFeaturesLevel[(int)levels[i].FeatureUnlocked] = levels[i].Level;
			}
		}
	}

	public bool IsFeatureUnlockedByLevel(PlayerFeature feature, int level)
	{
		// A feature that no level unlocks keeps 0 in the table, so any level of 0 or more counts
		// as unlocked.
		return level >= unlockedFeaturesLevel[(int)feature];
	}
}
