/*
 * Sends game progress to the platform social services through Unity's Social API, and calls Google
 * Play Games directly for the Android leaderboard screen. UpdateEverything first sends the
 * player's honor points to the top-PvP leaderboard. It then walks the single-player and mission
 * lists and unlocks achievements for qualifying entries. Device reports are dropped when
 * SocialChecker says the player is not signed in, and are skipped when the platform has no mapped
 * id. In the editor, achievement unlocks are saved through PlayerPrefsWrapper, and showing a
 * leaderboard or opening the store only logs.
 */
using GooglePlayGames;

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles platform related functionality, like Game Center and Google Play.
/// </summary>
public class GamePlatform : MonoBehaviorSingleton<GamePlatform>
{
	/// <summary>
	/// None has no mapping in GetPlatformLeaderboardId, so it always resolves to an empty id.
	/// </summary>
	public enum LeaderboardType
	{
		None,
        TopPvpPlayers
	}

	/// <summary>
	/// Opened by OpenRateMyApp on iPhone builds only.
	/// </summary>
	public const string IosStoreUrl = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID?mt=8";
	/// <summary>
	/// Opened by OpenRateMyApp on Android builds only.
	/// </summary>
	public const string AndroidStoreUrl = "market://details?id=com.norvelix.zombiesquad";

	/// <summary>
	/// The two syncs read different data and share nothing, so either one can also be called alone.
	/// </summary>
	public void UpdateEverything()
	{
		UpdateHonorPoints();
        UpdateAchievements();
	}

	public void UpdateHonorPoints()
	{
		// Reads the absolute total rather than a change, so every report sends the whole score
		// again.
		int newHonorPoints = GameData.Instance.PlayerData.HonorPoints;
		var leaderboardId = GetPlatformLeaderboardId(LeaderboardType.TopPvpPlayers);

	    // Returns early whenever the running platform has no mapped id, which
	    // GetPlatformLeaderboardId gives for every platform other than Android and iPhone.
	    if (string.IsNullOrEmpty(leaderboardId))
	    {
	        return;
	    }

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (MonoBehaviorSingleton<SocialChecker>.Instance.Authenticated)
            {
                // The callback ignores success, so a failed report is not retried here; the next
                // call sends the full total again.
                Social.ReportScore(newHonorPoints,
					               leaderboardId,
                    delegate(bool obj)
                    {
                        // OK
                    });
            }
		}
        else
        {
            if (Application.isEditor)
            {
                int oldHonorPoints = PlayerPrefsWrapper.GetInt("TopPvpPlayersHonorPoints", 0);
                if (newHonorPoints != oldHonorPoints)
                {
					Debug.Log("EDITOR: Updated leaderboard honor points: " + newHonorPoints);
					PlayerPrefsWrapper.SetInt("TopPvpPlayersHonorPoints", newHonorPoints);
                    PlayerPrefsWrapper.Save();
                }
            }
		}
	}

	/// <summary>
	/// The build-type switch has only a default arm, so every build type gets the same id and the
	/// result depends only on the platform and the leaderboard type. Unmapped types and other
	/// platforms return string.Empty, which callers treat as nothing to report.
	/// </summary>
	private string GetPlatformLeaderboardId(LeaderboardType leaderboardType)
	{
		var leaderboardId = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
       	    switch (MonoBehaviorSingleton<BlackLordInfo>.Instance.GetBuildTypeSelector())
            {
			    default:
				    switch (leaderboardType)
				    {
			            case LeaderboardType.TopPvpPlayers:
						    leaderboardId = "YOUR_LEADERBOARD_ID";
						    break;
                    }
				    break;
            }
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
          	switch (MonoBehaviorSingleton<BlackLordInfo>.Instance.GetBuildTypeSelector())
            {
			    default:
				    switch (leaderboardType)
				    {
			            case LeaderboardType.TopPvpPlayers:
						    leaderboardId = "leaderboards.topplayers";
						    break;
                    }
				    break;
            }
		}

        return leaderboardId;
    }

    /// <summary>
    /// Re-reports every qualifying entry on each call without tracking which ones were already
    /// sent. Single-player entries without a campaign entry, or whose campaign entry is
    /// tutorial-only, are skipped.
    /// </summary>
    public void UpdateAchievements() 
    {
        foreach (var singlePlayerEntry in MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.Entries)
        {
            if (singlePlayerEntry.Won && singlePlayerEntry.CampaignEntry != null && !singlePlayerEntry.CampaignEntry.TutorialOnly)
            {
                SetSinglePlayerAchievementWon(singlePlayerEntry);
            }
        }

        foreach (var missionEntry in MasterList<MissionMasterList, MissionEntry>.Instance.Entries)
        {
            if (missionEntry.IsClaimed)
            {
                SetAchievementWon(missionEntry);
            }
        }
    }

	public void SetAchievementWon(MissionEntry missionEntry)
    {
		// A null entry or an empty PlatformAchievementId ends the call with nothing reported or
		// saved.
		var achievementPlatformEntry = MasterList<AchievementPlatformMasterList, AchievementPlatformEntry>.Instance.GetEntryByAchievementIdForCurrentPlatformAndEnvironment(missionEntry.AchievementId);

		if (achievementPlatformEntry == null || string.IsNullOrEmpty(achievementPlatformEntry.PlatformAchievementId))
        {
            return;
        }

		if (Application.platform == RuntimePlatform.Android)
        {
			if (MonoBehaviorSingleton<SocialChecker>.Instance.Authenticated)
			{
				
					// Unlock the achievement for this platform, if it exists.
                if (MonoBehaviorSingleton<BlackLordInfo>.Instance.GetBuildTypeSelector() != BlackLordInfo.BuildTypeSelector.Production)
                {
                	Debug.Log("GamePlatform.SetAchievementWon(): Unlocked achievement for mission " + missionEntry.Id + " with PlatformAchievementId " + achievementPlatformEntry.PlatformAchievementId);
                }
            
				// In Unity's Social API, progress 100.0 marks the achievement as completed; the
				// callback result is ignored.
				Social.ReportProgress(achievementPlatformEntry.PlatformAchievementId, 100.0, delegate(bool obj)
                    {
                        // OK
                    });

            }
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (MonoBehaviorSingleton<SocialChecker>.Instance.Authenticated)
			{
				// Unlock the achievement for this platform, if it exists.
                if (MonoBehaviorSingleton<BlackLordInfo>.Instance.GetBuildTypeSelector() != BlackLordInfo.BuildTypeSelector.Production)
                {
                	Debug.Log("GamePlatform.SetAchievementWon(): Unlocked achievement for mission " + missionEntry.Id + " with PlatformAchievementId " + achievementPlatformEntry.PlatformAchievementId);
                }
            
				// Same report as the Android branch; the two branches differ only in their
				// platform check.
				Social.ReportProgress(achievementPlatformEntry.PlatformAchievementId, 100.0, delegate(bool obj)
                    {
                        // OK
                    });
			}
        }
        else
        {
            if (Application.isEditor)
			{
                // The editor keeps unlocked ids as one comma-separated string. RemoveEmptyEntries
                // turns an empty or missing value into an empty list instead of one blank id.
                var editorAchievements = new List<string>(PlayerPrefsWrapper.GetString("UnlockedAchievements", string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                // Only a new id is appended and saved. For example, "a,b" plus "c" becomes
                // "a,b,c", while "a,b" plus "a" stays unchanged.
                if (!editorAchievements.Contains(achievementPlatformEntry.PlatformAchievementId))
                {
					Debug.Log("EDITOR: Achivement unlocked! : " + achievementPlatformEntry.PlatformAchievementId);
					editorAchievements.Add(achievementPlatformEntry.PlatformAchievementId);
					PlayerPrefsWrapper.SetString("UnlockedAchievements", string.Join(",", editorAchievements.ToArray()));
                    PlayerPrefsWrapper.Save();
                }
			}
        }
	}

	/// <summary>
	/// On a device nothing happens unless the player is authenticated. Then iPhone returns without
	/// showing anything, Android opens the Play Games leaderboard for the resolved id, and any
	/// other platform opens Unity's generic leaderboard UI.
	/// </summary>
	public void ShowLeaderboard(LeaderboardType leaderboardType)
	{
		if (Application.isEditor)
		{
			Debug.Log("EDITOR: Show leaderboard " + leaderboardType);
		}
        else
		{
			if (MonoBehaviorSingleton<SocialChecker>.Instance.Authenticated)
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					return;
				}

				if (Application.platform == RuntimePlatform.Android)
                {
                    // Passing the correct leaderboardId is vital, or the CLIENT_RECONNECT_NEEDED error is thrown by the game.
					(PlayGamesPlatform.Instance as PlayGamesPlatform).ShowLeaderboardUI(GetPlatformLeaderboardId(leaderboardType));
                }
                else
                {
					Social.ShowLeaderboardUI();
                }
			}
		}
	}

    public void SetSinglePlayerAchievementWon(SinglePlayerEntry singlePlayerEntry)
    {
    }

    /// <summary>
    /// The editor logs and returns before any URL is opened; platforms other than iPhone and
    /// Android do nothing.
    /// </summary>
    public void OpenRateMyApp()
    {
        if (Application.isEditor)
        {
            Debug.Log("Editor: Open rate my app");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(IosStoreUrl);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(AndroidStoreUrl);
        }
    }

}
