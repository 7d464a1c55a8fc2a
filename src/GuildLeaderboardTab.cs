/*
 * Shows the guild leaderboard. It asks the server only when no cached copy exists or the cached
 * copy has expired by server time. The cache is static, so every instance of the tab shares one
 * copy for the session.
 */
using UnityEngine;

public class GuildLeaderboardTab : GuildScreenTab
{
	public GuildLeaderboardScrollList guildLeaderboardScrollList;
	
	
	static SessionVariable<GuildLeaderboardData> lastLeaderboard;	
	
	bool waitingServer;
	
	protected override void OnAwake()
	{		
	}
	
	protected override void OnShow()
	{
		LoadLeaderboard();
	}
	
	void LoadLeaderboard()
	{
		if(waitingServer)
			return;
		
		// A fresh cache skips the server round trip and the waiting blocker.
		if(lastLeaderboard.IsValid && !lastLeaderboard.Value.IsExpired(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()))
		{
			guildLeaderboardScrollList.Init(lastLeaderboard.Value.Entries, OnGuildLeaderboardEntryClicked);
		}
		else
		{			
			waitingServer = true;
			guildScreen.ShowWaitingBlocker();			
			MonoBehaviorSingleton<GameServer>.Instance.QueryGuildLeaderboard(OnQueryGuildLeaderboardComplete);
		}	
	}
	
	void OnQueryGuildLeaderboardComplete(bool res, GuildLeaderboardData guildLeaderboard)
	{
		waitingServer = false;
		guildScreen.HideWaitingBlocker();
		
		// A failed query leaves the previously shown list in place.
		if(res && guildLeaderboard!=null)
		{
			lastLeaderboard = guildLeaderboard;
			guildLeaderboardScrollList.Init(lastLeaderboard.Value.Entries, OnGuildLeaderboardEntryClicked);
		}
	}
	
	void OnGuildLeaderboardEntryClicked(GuildLeaderboardEntryData guildLeaderboardEntry)
	{
		
	}
}
