/*
 * Guild tab listing the requests to join the player's guild, with accept and reject handled by a
 * call to the server. After either action the list is rebuilt at once from the local list of
 * pending requests.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildRequestsTab : GuildScreenTab
{
    public PendingJoinGuildRequestScrollList requestsScrollList;

	/// <summary>
	/// This is set only while an accept call is pending. While it is set, further accept and reject
	/// clicks are ignored.
	/// </summary>
	bool waitingServer = false;

	protected override void OnShow()
	{
		requestsScrollList.Init(GameData.Instance.PlayerData.GuildData.PendingJoinGuildRequests, OnAcceptClicked, OnRejectClicked);
	}

	void OnAcceptClicked(PendingJoinGuildRequestData request)
	{
		if(waitingServer)
			return;

		waitingServer = true;
		guildScreen.ShowWaitingBlocker();
		// The same server call handles both accepting and rejecting: the first array holds the
		// player ids to accept and the second the ids to reject, here one accept and no rejects.
		MonoBehaviorSingleton<GameServer>.Instance.AcceptRejectJoinGuildRequests(new string[] { request.playerId }, new string[] {}, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnAcceptRejectJoinGuildRequestsCompleted);
		requestsScrollList.Init(GameData.Instance.PlayerData.GuildData.PendingJoinGuildRequests, OnAcceptClicked, OnRejectClicked);
	}

	void OnAcceptRejectJoinGuildRequestsCompleted(bool res, GuildMemberData[] membersData)
	{	
		waitingServer = false;
		guildScreen.HideWaitingBlocker();
	}

	void OnRejectClicked(PendingJoinGuildRequestData request)
	{
		if(waitingServer)
			return;
		MonoBehaviorSingleton<GameServer>.Instance.AcceptRejectJoinGuildRequests(new string[] { }, new string[] { request.playerId }, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
		requestsScrollList.Init(GameData.Instance.PlayerData.GuildData.PendingJoinGuildRequests, OnAcceptClicked, OnRejectClicked);
	}
}
