using System.Collections.Generic;
using UnityEngine;

public class AvatarLevelParametersMasterList : MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>
{
    public AvatarLevelParametersMasterList()
        : base("avatarsLevelsParameters")
    {
    }

    /// <summary>
    /// Indexed as [quality][level]. Each inner array holds the rows of one quality in list order,
    /// so the rows must be listed by ascending level with no gaps.
    /// </summary>
    private AvatarLevelParametersEntry[][] levels;

    public AvatarLevelParametersEntry GetEntryByQualityAndLevel(HeroQuality quality, int level)
    {
        if (quality >= 0 && (int)quality < levels.Length &&
            level >= 0 && level < levels[(int)quality].Length)
        {
            return levels[(int)quality][level];
        }

        return null;
    }

    /// <summary>
    /// The highest level index, for example 30 rows gives level 29. An unknown quality gives 0.
    /// </summary>
    public int GetMaxLevel(HeroQuality quality)
    {
        if (quality >= 0 && (int)quality < levels.Length)
        {
            return levels[(int)quality].Length - 1;
        }
        return 0;
    }

    /// <summary>
    /// xp is not used; only the level decides whether the hero is maxed.
    /// </summary>
    public bool IsHeroMaxed(HeroQuality quality, int level, int xp)
    {
        return (level >= GetMaxLevel(quality));
    }

    /// <summary>
    /// Adds NextLevelXp for every level below the current one to xp. For example, level 2 with 50
    /// xp and costs 100 and 200 gives 350. Throws if an entry is missing.
    /// </summary>
    public int GetTotalXp(int xp, HeroQuality quality, int level)
    {
        int maxXp = xp;
        for(int i = level - 1; i >= 0; i--)
        {
            maxXp += GetEntryByQualityAndLevel(quality, i).NextLevelXp;
        }
        return maxXp;
    }

    /// <summary>
    /// It checks if the xp being gained exceeds the maximum level this hero could be. It also returns newLevel and newXp, which
    /// represent the new level and new xp after calculation
    /// </summary>
    /// <param name="quality">Hero quality</param>
    /// <param name="currentLevel">Hero's current level</param> 
    /// <param name="currentXp">Hero's current xp</param>
    /// <param name="wonXp">XP to add</param>
    /// <param name="newLevel">Hero's new level</param>
    /// <param name="newXp">Hero's new xp</param>
    /// <returns>Returns the xp that can actually be added, never below zero</returns>
    public int CapXpToAdd(HeroQuality quality, int currentLevel, int currentXp, int wonXp,
        out int newLevel, out int newXp)
    {
        int maxLevel = GetMaxLevel(quality);
        int newLevelCalc = currentLevel;
        int remainingXp = currentXp + wonXp;

        // Walks upward and spends each level's NextLevelXp while enough xp remains. Reaching
        // maxLevel drops the leftover xp to zero.
        for (; newLevelCalc <= maxLevel; ++newLevelCalc)
        {
            int nextLevelXp = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(quality, newLevelCalc).NextLevelXp;

            if (newLevelCalc < maxLevel)
            {
                if (remainingXp < nextLevelXp)
                    break;
            }
            else if (newLevelCalc == maxLevel)
            {
                remainingXp = 0;
                break;
            }

            remainingXp -= nextLevelXp;
        }


        newLevel = newLevelCalc;
        newXp = remainingXp;

        // The result is the difference between the cumulative xp before and after. For example, at
        // a cap with 40 xp pending past it, only the xp up to the cap is counted.
        int cappedXp = GetTotalXp(remainingXp, quality, newLevelCalc) - GetTotalXp(currentXp, quality, currentLevel);

        if (cappedXp < 0)
            cappedXp = 0;
            
        return cappedXp;
    }

    #region implemented abstract members of MasterList

    protected override void OnInit()
    {
        // Only qualities 0 through 5 are indexed; rows with any other quality are ignored.
        levels = new AvatarLevelParametersEntry[(int)HeroQuality.COUNT][];
        for(int quality = 0; quality < (int)HeroQuality.COUNT; quality++)
        {
            List<AvatarLevelParametersEntry> entries = new List<AvatarLevelParametersEntry>();
            for(int i = 0 ; i < Entries.Count; i++)
            {
                if ((int)Entries[i].Quality == quality)
                {
                    entries.Add(Entries[i]);
                }
            }
            levels[quality] = entries.ToArray();
        }
    }

    #endregion

}
