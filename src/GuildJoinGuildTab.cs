/*
 * Lets a player search for guilds to join and act on one. Each result set is kept in session
 * variables together with its query text, so reopening the tab or repeating the same text reuses
 * it instead of asking the server. Results are filtered to guilds that could accept the player and
 * are sorted by member count, smallest first. Picking a guild opens its detail view. Joining
 * checks cooldown, capacity and power rating, then either joins an open guild directly or asks for
 * a message for an invitation-only one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GuildJoinGuildTab : GuildScreenTab
{
	public GuildScrollList guildScrollList;
	public Button searchGuildButton;
	public InputField searchField;
	public JoinGuildViewGuildGUI viewGuildGUI;
	public JoinGuildJoinRequestMessageGUI joinRequestMessageGUI;
	
	bool waitingServer;
	
	/// <summary>
	/// The cached query text and results, valid only after a successful search.
	/// </summary>
	SessionVariable<string> lastSearchText;
	SessionVariable<List<GuildData>> lastSearchGuilds;
	
	protected override void OnAwake()
	{
		searchGuildButton.onClick.AddListener(SearchGuild);
	}
	
	protected override void OnShow()
	{
		SearchGuild();
		viewGuildGUI.Hide();
		joinRequestMessageGUI.Hide();
	}
	
	void SearchGuild()
	{
		if(waitingServer)
			return;
		
		// Reuses the cache only when both values are valid and the field text is identical, e.g.
		// an empty field shows the last empty-query results again.
		if(lastSearchText.IsValid && lastSearchGuilds.IsValid && searchField.text == lastSearchText.Value)
		{
			guildScrollList.Init(lastSearchGuilds.Value, OnGuildClicked);
		}
		else
		{
			waitingServer = true;
			guildScreen.ShowWaitingBlocker();
			MonoBehaviorSingleton<GameServer>.Instance.ListGuilds(searchField.text, OnGuildSearchFinished);
		}
	}
	
	void OnGuildSearchFinished(bool res, List<GuildData> guilds)
	{
		waitingServer = false;
		guildScreen.HideWaitingBlocker();
		
		if(res && guilds != null)
		{
			// Drops guilds that could not add this player at current server time.
			guilds.RemoveAll(x => !x.CanAddMember(GameData.Instance.PlayerData, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), true));
			
			// The subtraction comparison gives ascending member count, e.g. a guild with 3 members
			// comes before one with 10.
			guilds.Sort((x, y) => x.Members.Count - y.Members.Count);			
			
			// Stores the query and the filtered list for the next reuse check.
			lastSearchText = searchField.text;
			lastSearchGuilds = guilds;
			guildScrollList.Init(lastSearchGuilds.Value, OnGuildClicked);
		}
	}

	void OnGuildClicked(GuildData guild)
	{
		if(waitingServer)
			return;
		
		viewGuildGUI.Show(guild, OnJoinGuild);
	}
	
	void OnJoinGuild(GuildData guild, bool joinGuild)
	{
		if(joinGuild)
		{
			int joinGuildRemainingCooldownTime = GameData.Instance.PlayerData.GetJoinGuildRemainingCooldownTime(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
			
			// The checks run in order, and the first one that fails shows a popup and stops; the
			// cooldown message is a literal, the others are localized.
			if(joinGuildRemainingCooldownTime != 0)
			{
				GUI3DPopupManager.Instance.ShowPopup("MessagePopup", "Wait for cooldown to join a guild", null, null, null, null);
			}
			else if(guild.Members.Count >= guild.GetMaxMembers(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()))
			{
				GUI3DPopupManager.Instance.ShowPopup("MessagePopup", GUI3DLocalization.Instance.GetText("MessagePopup", "GUILD_FULL", string.Empty), null, null, null, null);
			}
			else if(GameData.Instance.PlayerData.GetPowerRating() <= guild.MinimumPowerRating)
			{
				GUI3DPopupManager.Instance.ShowPopup("MessagePopup", GUI3DLocalization.Instance.GetText("MessagePopup", "GUILD_NOT_ENOUGH_POWER_RATING", string.Empty), null, null, null, null);
			}
			else if(guild.Mode == GuildMode.Open)
			{
				waitingServer = true;
				guildScreen.ShowWaitingBlocker();
				MonoBehaviorSingleton<GameServer>.Instance.JoinGuild(guild.Id, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnJoinGuildFinished);
			}
			else if(guild.Mode == GuildMode.InvitationOnly)
			{
				joinRequestMessageGUI.Show(guild, OnJoinRequestMessageGUI);
			}
		}
		else
		{
			viewGuildGUI.Hide();
		}
	}
	
	void OnJoinGuildFinished(bool res, JoinGuildResponse response)
	{
		waitingServer = false;
		guildScreen.HideWaitingBlocker();
		
		// Only an Accepted status counts as joined; any other outcome just removes the blocker.
		if(res && response!=null && response.joinStatus == GuildJoinStatus.Accepted)
		{
			guildScreen.OnGuildCreatedOrJoined();
		}
	}
	
	void OnJoinRequestMessageGUI(bool res, GuildData guild, string message)
	{
		joinRequestMessageGUI.Hide();
		
		if(res)
		{
			waitingServer = true;
			guildScreen.ShowWaitingBlocker();
			MonoBehaviorSingleton<GameServer>.Instance.RequestJoinGuild(guild.Id, message, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnRequestJoinGuildFinished);
		}
	}
	
	void OnRequestJoinGuildFinished(bool res, RequestJoinGuildResponse response)
	{
		waitingServer = false;
		guildScreen.HideWaitingBlocker();

		// The request-sent transition also requires an Accepted status.
		if(res && response!=null && response.joinStatus == GuildJoinStatus.Accepted)
		{
			guildScreen.OnRequestJoinGuildSent();
		}
	}
}
