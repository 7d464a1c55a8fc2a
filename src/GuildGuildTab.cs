/*
 * Shows the player's current guild: name, member count against the cap at current server time,
 * mode, joining threshold, country, total power rating, unread notifications and the list of help
 * requests. Tapping a help request that is still open opens a respond panel. Choosing a hero there
 * sends the response, and the whole view is rebuilt when the server confirms. Leaving goes through
 * a confirmation popup and sets waitingServer until the server answers. The edit button is shown
 * only to the owner and switches to the create/edit tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GuildGuildTab : GuildScreenTab
{
	public GUI3DText guildNameText;
	public GUI3DText membersText;
	public GUI3DText guildModeText;
	public GUI3DText minPowerRatingText;
	public GUI3DText locationText;
	public GUI3DText powerRatingText;
	public NotificationIconGUI notificationsIcon;
	public Button notificationsButton;
	public Button chatButton;
	public Button leaveGuildButton;
	public Button editButton;
	public GuildHelpRequestsScrollList helpRequestsScrolList;
		
	public RespondHelpRequestGUI respondHelpRequestGUI;
	public GameObject sendingHelpRequestContainer;
	
	/// <summary>
	/// Set only while a leave request is pending; it blocks opening another leave popup.
	/// </summary>
	bool waitingServer;
	
	protected override void OnAwake()
	{
		leaveGuildButton.onClick.AddListener(OnLeaveGuildButtonClick);
		notificationsButton.onClick.AddListener(OnNotificationsButtonClick);
		chatButton.onClick.AddListener(OnChatButtonClick);	
		editButton.onClick.AddListener(OnEditButtonClick);
		sendingHelpRequestContainer.SetActive(false);
	}
	
	protected override void OnShow()
	{
		UpdateGuild();
		
		respondHelpRequestGUI.Hide();
	}
	
	/// <summary>
	/// With no guild nothing is refreshed, so the labels keep their earlier contents.
	/// </summary>
	void UpdateGuild()
	{
		GuildData guild = GameData.Instance.PlayerData.GuildData;
		
		if(guild == null)
			return;
		
		guildNameText.SetTags(guild.Name);
		membersText.SetTags(guild.Members.Count, guild.GetMaxMembers(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()));
		guildModeText.SetTags(GuildData.GetModeDescription(guild.Mode));
		minPowerRatingText.SetTags(guild.MinimumPowerRating);
		locationText.SetTags(MasterList<CountryMasterList, CountryEntry>.Instance.GetNameById(guild.Country));
		powerRatingText.SetTags(guild.TotalPowerRating);
		notificationsIcon.Show(CommunicationsNotificationsTab.GetUnreadNotificationsAmount());
		// The edit button is shown only when the player is the guild's owner.
		editButton.gameObject.SetActive(guild.IsOwner(GameData.Instance.PlayerData.PlayerId));
		helpRequestsScrolList.Init(guild.HelpRequests, OnGuildHelpRequestClicked);
	}
	
	/// <summary>
	/// Opens the respond panel only when the requester's latest help request at current server time
	/// exists and is unanswered, and the requester is still a member.
	/// </summary>
	void OnGuildHelpRequestClicked(GuildHelpRequestData helpRequest)
	{
		if(GameData.Instance.PlayerData.GuildData!=null 
			&& GameData.Instance.PlayerData.GuildData.FindLastHelpRequestByPlayerId(helpRequest.playerId, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) != null 
			&& !GameData.Instance.PlayerData.GuildData.FindLastHelpRequestByPlayerId(helpRequest.playerId, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()).IsResponded()
			&& GameData.Instance.PlayerData.GuildData.GetMemberByPlayerId(helpRequest.playerId) != null)
		{
			respondHelpRequestGUI.Show(GameData.Instance.PlayerData.GuildData.GetMemberByPlayerId(helpRequest.playerId),OnRespondHelpRequest);
		}
	}
	
	void OnRespondHelpRequest(bool res, GuildMemberData memberToHelp, HeroData hero)
	{
		respondHelpRequestGUI.Hide();
		
		// The latest request is looked up again at response time and checked again, so it is
		// skipped if it was answered while the panel was open.
		if(res && GameData.Instance.PlayerData.GuildData!=null)
		{
			GuildHelpRequestData helpRequest = GameData.Instance.PlayerData.GuildData.FindLastHelpRequestByPlayerId(memberToHelp.PlayerId, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
			
			if(helpRequest!=null && !helpRequest.IsResponded())
			{
				// The sending indicator stays up until the completion callback; the hero id is
				// sent as a string.
				sendingHelpRequestContainer.SetActive(true);
				
				MonoBehaviorSingleton<GameServer>.Instance.RespondGuildHelpRequest(helpRequest, hero.Id.ToString(), OnRespondHelpRequestComplete);
			}
		}
	}

	void OnRespondHelpRequestComplete(bool res, GuildHelpRequestResponseData responseData)
	{
		sendingHelpRequestContainer.SetActive(false);
		
		// On failure only the indicator is hidden and the list is not refreshed.
		if(res)
		{
			UpdateGuild();
		}
	}

	void OnLeaveGuildButtonClick()
	{
		if(waitingServer)
			return;
		
		// The popup receives the guild name; its close callback decides whether to leave.
		GUI3DPopupManager.Instance.ShowPopup("LeaveGuildPopup", GameData.Instance.PlayerData.GuildData.Name, null, null, OnLeaveGuildPopupClosed, null);		
	}
	
	void OnLeaveGuildPopupClosed(GUI3DPopup popup, PopupResult result)
	{
		// Only a Yes result starts the leave request; any other result does nothing.
		if(result == PopupResult.Yes)
		{
			MonoBehaviorSingleton<GameServer>.Instance.LeaveGuild(OnGuildLeaveFinished);
			waitingServer = true;
			guildScreen.ShowWaitingBlocker();
		}
	}
	
	void OnGuildLeaveFinished(bool res)
	{
		waitingServer = false;
		guildScreen.HideWaitingBlocker();
		
		if(res)
		{
			guildScreen.OnGuildLeft();
		}
	}

	void OnNotificationsButtonClick()
	{
		GUI3DScreenSingleton<CommunicationsScreen>.Instance.ShowTab(CommunicationsScreen.TAB_NOTIFICATIONS);
	}
	
	void OnChatButtonClick()
	{
		GUI3DScreenSingleton<CommunicationsScreen>.Instance.ShowTab(CommunicationsScreen.TAB_GUILD_CHAT);
	}
	
	void OnEditButtonClick()
	{
		guildScreen.ShowTab(GuildScreen.TAB_CREATE_OR_EDIT_INDEX);
	}
}
