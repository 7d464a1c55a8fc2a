/*
 * Groups achievement-platform rows by achievement id at initialization, then finds the one row
 * that matches a platform string and an environment string. OnInit builds the grouping and checks
 * each row's achievement id against the mission master list. The lookups read that grouping, so
 * OnInit has to have run before either lookup is called. The current-platform lookup works out
 * both strings from the running build and hands them to the explicit lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementPlatformMasterList : MasterList<AchievementPlatformMasterList, AchievementPlatformEntry>
{
    Dictionary<string, List<AchievementPlatformEntry>> entriesByAchievementId;
    public Dictionary<string, List<AchievementPlatformEntry>> EntriesByAchievementId
    {
        get { return entriesByAchievementId; }
    }

    public AchievementPlatformMasterList() : base("achievementsPlatform")
    {
    }

    /// <summary>
    /// The editor is checked first, so a run inside the editor always yields "editor" even when it
    /// targets Android or iOS. Any player that matches no branch becomes "unknown". The environment
    /// is "prod" only for the Production build type and "dev" for every other type.
    /// </summary>
    public AchievementPlatformEntry GetEntryByAchievementIdForCurrentPlatformAndEnvironment(string achievementId)
    {
        string platform = string.Empty;
        string environment = string.Empty;
        if (Application.isEditor)
            platform = "editor";
        else if (Application.platform == RuntimePlatform.Android)
            platform = "android";
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
            platform = "ios";
        else if (Application.isWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WebGLPlayer)
            platform = "web";
        else platform = "unknown";

        if (BlackLordInfo.Instance.GetBuildTypeSelector() == BlackLordInfo.BuildTypeSelector.Production)
            environment = "prod";
        else
            environment = "dev";
        return GetEntryByAchievementIdAndPlatformAndEnvironment(achievementId, platform, environment);
    }

    public AchievementPlatformEntry GetEntryByAchievementIdAndPlatformAndEnvironment(string achievementId, string platform, string environment)
    {
        // An unknown achievement id returns null, and so does a known id with no row for this
        // platform and environment. When several rows match, the first in load order wins.
        if (entriesByAchievementId.ContainsKey(achievementId))
        {
            List<AchievementPlatformEntry> entriesByAchievementIdComplex = entriesByAchievementId[achievementId];
            for (int i = 0; i < entriesByAchievementIdComplex.Count; i++)
            {
                if (entriesByAchievementIdComplex[i].Environment == environment && entriesByAchievementIdComplex[i].PlatformId == platform)
                {
                    return entriesByAchievementIdComplex[i];
                }
            }
        }
        return null;
    }

    #region implemented abstract members of MasterList
    protected override void OnInit()
    {
        entriesByAchievementId = new Dictionary<string, List<AchievementPlatformEntry>>();

        foreach (AchievementPlatformEntry bundle in this.Entries)
        {
            // Rows that share an achievement id collect into one list, kept in Entries order.
            if (!entriesByAchievementId.ContainsKey(bundle.AchievementId))
            {
                entriesByAchievementId.Add(bundle.AchievementId, new List<AchievementPlatformEntry>());
            }
            entriesByAchievementId[bundle.AchievementId].Add(bundle);

			// A bad id is only logged. The row has already been added to the grouping and stays
			// there.
			if(MasterList<MissionMasterList, MissionEntry>.Instance.GetEntryById(bundle.AchievementId) == null)
			{
				Debug.LogError("Invalid achievementId " + bundle.AchievementId+" in AchivementPlatformEntry "+bundle.Id);
			}
           
        }


    }
    #endregion //override members of MasterList

}
