/*
 * Runs the guild chat tab. It listens to the shared chat client and turns guild chat, help-request
 * and help-response messages into chat bubbles. It lets the player send guild messages,
 * slash-prefixed private messages, and hero help requests or answers. OnAwake registers the tab as
 * a chat listener and wires the input and buttons, and OnShow joins the player's guild channel
 * when needed and refreshes the bubbles. The waitingServerMessage flag locks sending from an
 * outgoing message until the next server reply, and UpdateButtons runs every frame to pick which
 * help button or cooldown timer is visible. The two popups report back through callbacks that
 * start the server requests.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommunicationsGuildChatTab : CommunicationsTab, ChatClientListener
{
	public BubblesChatContainer bubblesChatContainer;
	
	public InputField messageTextInput;
	public Button sendButton;
	public Button requestForHelpButton;
	public Button requestForHelpForceButton;

	public GUI3DText requestForHelpForceCostText;
	public GameObject requestForHelpTimeContainer;
	public GUI3DText requestForHelpTimeText;
	public SendHelpRequestGUI sendHelpRequestGUI;
	public RespondHelpRequestGUI respondHelpRequestGUI;
	public GameObject chatContainer;
	public GameObject sendingHelpRequestContainer;
	

	/// <summary>
	/// Real-time value from Time.realtimeSinceStartup after which Update refreshes the cooldown
	/// text; UpdateTime pushes it one second ahead each time it runs.
	/// </summary>
	float nextUpdateTime;

	/// <summary>
	/// Set when a guild or private message is sent. It is cleared by the next incoming chat
	/// message, guild-state change or offline notice. While it is true, UpdateButtons disables the
	/// send button and input, and OnSendButtonClick returns early.
	/// </summary>
	bool waitingServerMessage;

	#region implemented abstract members of ScreenController

	protected override void OnAwake()
	{
		// Gives the bubble container OnHelpPlayerClicked as the callback it invokes with a player
		// id.
		bubblesChatContainer.Init(OnHelpPlayerClicked);
		
		// This registration is paired with the removal in OnDestroy.
		MonoBehaviorSingleton<ChatClient>.Instance.AddListener(this);
		messageTextInput.onEndEdit.AddListener(OnMessageTextInputEndEdit);
		sendButton.onClick.AddListener(OnSendButtonClick);
		requestForHelpButton.onClick.AddListener(OnRequestForHelpButtonClick);
		requestForHelpForceButton.onClick.AddListener(OnRequestForHelpForceButtonClick);
		// Sets the initial control state before the first Update runs.
		UpdateButtons();
		sendingHelpRequestContainer.SetActive(false);
	}
	
	protected override void OnShow ()
	{
		sendHelpRequestGUI.Hide();
		respondHelpRequestGUI.Hide();
		
		// Fills the force-request button's price from the gem cost constant each time the tab
		// opens.
		requestForHelpForceCostText.SetTags(GameConstants.GuildForceHelpRequestCostGems);

		// Joins only when connected, when the player has a guild id, and when the client is either
		// outside any guild channel or in a different one; after switching guilds the ids differ,
		// so a new join is sent. If the client is not yet connected, OnChatStateChanged does the
		// join once the connection comes up.
		if (MonoBehaviorSingleton<ChatClient>.Instance.Connected && 
		    (!MonoBehaviorSingleton<ChatClient>.Instance.ConntectedToGuild ||
		 MonoBehaviorSingleton<ChatClient>.Instance.ConntectedToGuildId != GameData.Instance.PlayerData.GuildId) &&
		    !string.IsNullOrEmpty(GameData.Instance.PlayerData.GuildId))
		{
			MonoBehaviorSingleton<ChatClient>.Instance.JoinGuild(GameData.Instance.PlayerData.GuildId);
		}
		
		bubblesChatContainer.RefreshMessages();
		UpdateButtons();
	}

	#endregion

	public void OnDestroy()
	{
		// The chat client outlives the tab; it must not call a destroyed listener.
		if (MonoBehaviorSingleton<ChatClient>.IsAvailable())
			MonoBehaviorSingleton<ChatClient>.Instance.RemoveListener(this);
	}

	/// <summary>
	/// Called by the chat client on connection changes; on Connected it rejoins the player's guild
	/// channel, if there is one, and refreshes the bubble timestamps.
	/// </summary>
	public void OnChatStateChanged(ServerConnectionState state)
	{
		
		if (state == ServerConnectionState.Connected && !string.IsNullOrEmpty(GameData.Instance.PlayerData.GuildId))
			MonoBehaviorSingleton<ChatClient>.Instance.JoinGuild(GameData.Instance.PlayerData.GuildId);

		if (state == ServerConnectionState.Connected)
		{
			bubblesChatContainer.RefreshBubblesTime();

		}
	}	
	public void OnChatGuildStateChanged(bool connected)
	{
		// On joining the guild channel, the bubble list is rebuilt from scratch. It holds only the
		// stored help requests that cannot yet be deleted at the current server time and whose
		// requester is still a guild member; ordinary chat lines are not re-added here.
		if (connected == true)
		{
			bubblesChatContainer.ClearMessages();

			if (GameData.Instance.PlayerData.GuildData != null)
			{
				GuildData guild= GameData.Instance.PlayerData.GuildData;
				foreach (var helpRequest in guild.HelpRequests)
				{
					if (!helpRequest.CanBeDeleted(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) &&
					    guild.GetMemberByPlayerId(helpRequest.playerId) != null)
					{
						bubblesChatContainer.AddMessage(helpRequest.serverTime, 
						                                helpRequest.playerId, 
						                                guild.GetMemberByPlayerId(helpRequest.playerId).Name,
						                                guild.GetMemberByPlayerId(helpRequest.playerId).PortraitId,
						                                helpRequest.message,helpRequest.requestId, BubbleChatMessageType.HelpRequest);
					}
				}	
			}
		}
		
		// Any guild-state change, joined or left, releases the send lock.
		waitingServerMessage = false;
		UpdateButtons();
	}

	/// <summary>
	/// Dispatches on the message type. Every type, including types this method does not handle,
	/// ends by clearing the send lock and recomputing the buttons.
	/// </summary>
	public void OnChatMessage(int serverTime, string userId, string userName, string userPortrait, string message, ChatMessageType messageType)
	{
		if (messageType == ChatMessageType.Guild)
		{
		    // The sender id picks the bubble style: "server" becomes a system line, the local
		    // player's id becomes Mine, and any other id becomes Other.
		    if (userId == "server")
		    	bubblesChatContainer.AddMessage(serverTime, userId, userName, userPortrait, message, BubbleChatMessageType.Server);
		    else if (userId == GameData.Instance.PlayerData.PlayerId)
		    	bubblesChatContainer.AddMessage(serverTime, userId, userName, userPortrait, message, BubbleChatMessageType.Mine);
		    else
				bubblesChatContainer.AddMessage(serverTime, userId, userName, userPortrait, message, BubbleChatMessageType.Other);

			// Guild messages also go to the screen overlay, except server lines.
			if (userId != "server")
				communicationsScreen.overlay.ShowMessage(serverTime, userId, userName, userPortrait, message, messageType);

		}
		else if (messageType == ChatMessageType.GuildUserOnline)
		{
			// An online notice from an id missing from the cached member list means the cache is
			// stale. The guild data cron is forced, and the bubbles are refreshed when it
			// finishes.
			if (GameData.Instance.PlayerData.GuildData.GetMemberByPlayerId(userId) == null)
				MonoBehaviorSingleton<CronManager>.Instance.ForceUpdateCron<UpdateGuildDataCron>(OnGuildDataUpdated);
		}
		else if (messageType == ChatMessageType.GuildHelpRequest)
		{
			// We received a guild help request
			GuildHelpRequestData requestData = GuildHelpRequestData.FromJson(MiniJSON.jsonDecode(message));
			// The payload is JSON; when decoding yields null, only a warning is logged.
			if (requestData != null)
			{
				// New help request
				if (GameData.Instance.PlayerData.GuildData != null &&requestData.guildId == GameData.Instance.PlayerData.GuildData.Id)
				{
					// Stores the request only if it is unknown and newer than LastHelpRequestId.
					// With LastHelpRequestId 40, request 41 is added, while request 39 is ignored
					// even though it is not in the list.
					if (GameData.Instance.PlayerData.GuildData.FindHelpRequestByRequestId(requestData.requestId) == null)
					{
						if (requestData.requestId > GameData.Instance.PlayerData.GuildData.LastHelpRequestId )
						{
							GameData.Instance.PlayerData.GuildData.HelpRequests.Add(requestData);
							
							if (GameData.Instance.PlayerData.GuildData.GetMemberByPlayerId(requestData.playerId) == null)
								MonoBehaviorSingleton<CronManager>.Instance.ForceUpdateCron<UpdateGuildDataCron>(OnGuildDataUpdated);
						}
					}
					// Send last message to chat
					{
						// Looks the request up again because it may have just been added or may
						// already exist; if it was rejected above, nothing is found and no bubble
						// is made.
						GuildHelpRequestData guildHelpRequestData = GameData.Instance.PlayerData.GuildData.FindHelpRequestByRequestId(requestData.requestId);
						
						if (guildHelpRequestData != null)
						{
							// A request already shown is refreshed in place rather than added
							// twice.
							if (bubblesChatContainer.HasMessage(guildHelpRequestData.requestId, BubbleChatMessageType.HelpRequest))
							{
								bubblesChatContainer.RefreshMessage(guildHelpRequestData.requestId, BubbleChatMessageType.HelpRequest);
							}	
							else//help message never has shown in the chat
							{
								// Only a request that is still live gets a bubble. The sender's
								// older help bubbles are removed first, so this one replaces them.
								if (!guildHelpRequestData.CanBeDeleted(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()))
								{
									//Remove last version of same player
									bubblesChatContainer.RemoveMessages(userId, 
									                                    BubbleChatMessageType.HelpRequest);
									
									//Add message
									bubblesChatContainer.AddMessage(serverTime, 
									                                userId, 
									                                userName, 
									                                userPortrait, 
									                                guildHelpRequestData.message,
									                                guildHelpRequestData.requestId ,BubbleChatMessageType.HelpRequest);
								}
							}
						}
					}

				}

			}
			else
				Debug.LogWarning("Chat: Error converting guild help request message to a GuildHelpRequestData object. Received json: " + message);

		}
		else if (messageType == ChatMessageType.GuildHelpRequestResponse)
		{
			// We received a guild help request response
			GuildHelpRequestResponseData responseData = GuildHelpRequestResponseData.FromJson(MiniJSON.jsonDecode(message));
			// When the response JSON fails to convert, only a warning is logged.
			if (responseData != null)
			{
				if (GameData.Instance.PlayerData.GuildData != null &&responseData.guildId == GameData.Instance.PlayerData.GuildData.Id)
				{
					// Responses to requests that are not cached locally are dropped.
					GuildHelpRequestData requestData = GameData.Instance.PlayerData.GuildData.FindHelpRequestByRequestId(responseData.requestId);
					if (requestData != null)
					{
						// Update response
						if (requestData.response == null)
						{
							// Only the first response is recorded; a repeated response keeps the
							// earlier one, but the bubble is still refreshed below.
							requestData.response = responseData;
							
							// An unknown responder means the member cache is stale, so the guild
							// data is refetched.
							if (GameData.Instance.PlayerData.GuildData.GetMemberByPlayerId(responseData.playerId) == null)
								MonoBehaviorSingleton<CronManager>.Instance.ForceUpdateCron<UpdateGuildDataCron>(OnGuildDataUpdated);
						}

						//If the local player was the one that requested help, we force an update to update the hero condition
						if (requestData.playerId == GameData.Instance.PlayerData.PlayerId && !GameData.Instance.PlayerData.HasGuildHelpHero(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()))
							MonoBehaviorSingleton<CronManager>.Instance.ForceUpdateCron<UpdateNotificationsCron>(null);

						// Update the message
						bubblesChatContainer.RefreshMessage(requestData.requestId, BubbleChatMessageType.HelpRequest);
						
					}
				}
			}
			else
				Debug.LogWarning("Chat: Error converting guild help request response message to a GuildHelpRequestResponseData object. Received json: " + message);
		}

		// Reached for every message type, so any server message unlocks sending.
		waitingServerMessage = false;
		UpdateButtons();
	}


	/// <summary>
	/// Shows chat errors as server-style bubbles, stamped with the chat client's server time.
	/// </summary>
	public void OnChatError(string error)
	{
		bubblesChatContainer.AddMessage(MonoBehaviorSingleton<ChatClient>.Instance.GetServerTimeNow(), "server", "server", "server", error, BubbleChatMessageType.Server);
	}

	/// <summary>
	/// Releases the send lock when the target of a private message is reported offline.
	/// </summary>
	public void OnUserNotOnline(string userId)
	{
		waitingServerMessage = false;
		UpdateButtons();
	}

	void OnSendButtonClick()
	{
		if (waitingServerMessage)
			return;

		// The text is trimmed, so a whitespace-only message has length zero and is not sent.
		string message = messageTextInput.text.Trim();

		if (MonoBehaviorSingleton<ChatClient>.Instance.Connected && message.Length > 0)
		{
			// A leading slash marks a private message: "/p42 hi there" splits at the first space
			// into the target "p42" and the text "hi there". A slash entry with no space, such as
			// "/p42", is not sent, but the input is still cleared below.
			if (message.StartsWith("/"))
			{
				string[] messageParts = message.Split(new char[]{' '}, 2);
				if (messageParts.Length == 2)
				{
					string targerUserId = messageParts[0].Substring(1);
					string privateMessage = messageParts[1];
					// The lock is set before sending, so a second click or submit cannot send
					// again until the server replies.
					waitingServerMessage = true;
					UpdateButtons();
					MonoBehaviorSingleton<ChatClient>.Instance.SendPrivateMessage(targerUserId, privateMessage);
				}
			}
			else
			{
				waitingServerMessage = true;
				UpdateButtons();
				MonoBehaviorSingleton<ChatClient>.Instance.SendGuildMessage(message);
			}
			// Cleared whenever the client is connected and the text is non-empty, whether or not
			// anything was sent.
			messageTextInput.text = string.Empty;
		}
	}

	/// <summary>
	/// Fires when editing ends, either by submit or by losing focus. It sends only when the send
	/// button is enabled, which already covers the guild, connection and lock checks from
	/// UpdateButtons.
	/// </summary>
	void OnMessageTextInputEndEdit(string text)
	{
		if (sendButton.IsInteractable())
			OnSendButtonClick();
	}
	
	/// <summary>
	/// The false argument checks eligibility for a normal, non-forced request before opening the
	/// message popup.
	/// </summary>
	void OnRequestForHelpButtonClick()
	{
		if (GameData.Instance.PlayerData.CanRequestGuildHelp(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), false))
		{
			sendHelpRequestGUI.Show(OnSendHelpRequest);
		}
	}
	
	/// <summary>
	/// Popup callback, where res is false if the popup was closed. Eligibility is checked again
	/// because time passes while the popup is open. The sending container stays visible until the
	/// server call completes.
	/// </summary>
	void OnSendHelpRequest(bool res,string message)
	{
		sendHelpRequestGUI.Hide();
		if (res && GameData.Instance.PlayerData.CanRequestGuildHelp(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), false))
		{
			sendingHelpRequestContainer.SetActive(true);
			MonoBehaviorSingleton<GameServer>.Instance.SendGuildHelpRequest(GuildHelpRequestType.Hero, 
			                                                                string.Empty, 
			                                                                message,
			                                                                false,
			                                                                MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), 
			                                                                OnSendGuildHelpRequestComplete);
		}
	}
	
	/// <summary>
	/// Forced variant: the true argument checks the forced-request rule, whose gem price is shown
	/// by OnShow.
	/// </summary>
	void OnRequestForHelpForceButtonClick()
	{
		if (GameData.Instance.PlayerData.CanRequestGuildHelp(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(),true))
		{
			sendHelpRequestGUI.Show(OnSendHelpForceRequest);
		}
	}
	
	/// <summary>
	/// Same flow as OnSendHelpRequest, except that the force flag passed to SendGuildHelpRequest is
	/// true.
	/// </summary>
	void OnSendHelpForceRequest(bool res,string message)
	{
		sendHelpRequestGUI.Hide();
		if (res && 
		    GameData.Instance.PlayerData.CanRequestGuildHelp(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(),true))
		{
			sendingHelpRequestContainer.SetActive(true);
			MonoBehaviorSingleton<GameServer>.Instance.SendGuildHelpRequest(GuildHelpRequestType.Hero, 
			                                                                string.Empty, 
			                                                                message,
			                                                                true,
			                                                                MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), 
			                                                                OnSendGuildHelpRequestComplete);
		}
	}


	/// <summary>
	/// Hides the sending container for both results; the buttons are also recomputed each frame by
	/// Update.
	/// </summary>
	void OnSendGuildHelpRequestComplete(bool res, GuildHelpRequestData requestData)
	{
		sendingHelpRequestContainer.SetActive(false);
		
		if (res)
			UpdateButtons();
	}

	/// <summary>
	/// Recomputes control state from guild membership, chat connection, the send lock and the help
	/// cooldown. If a normal request is allowed, the plain button shows. Otherwise, if a forced
	/// request is allowed, the force button shows with the cooldown timer. Otherwise only the timer
	/// shows. Without a guild, the plain button is shown but disabled.
	/// </summary>
	void UpdateButtons()
	{
		// PlayerData can be null before game data loads; in that case no control is touched.
		if (GameData.Instance.PlayerData == null)
			return;

		GuildData guild = GameData.Instance.PlayerData.GuildData;
		sendButton.interactable = guild != null && MonoBehaviorSingleton<ChatClient>.Instance.Connected && !waitingServerMessage;
		messageTextInput.interactable = guild != null && MonoBehaviorSingleton<ChatClient>.Instance.Connected && !waitingServerMessage;
		
		int serverTime = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		if (guild != null)
		{
			if (GameData.Instance.PlayerData.CanRequestGuildHelp(serverTime, false))
			{
				requestForHelpButton.gameObject.SetActive(true);
				requestForHelpButton.interactable = MonoBehaviorSingleton<ChatClient>.Instance.Connected;
				requestForHelpForceButton.gameObject.SetActive(false);
				requestForHelpTimeContainer.SetActive(false);
			}
			else if (GameData.Instance.PlayerData.CanRequestGuildHelp(serverTime,true))
			{
				requestForHelpButton.gameObject.SetActive(false);
				requestForHelpForceButton.gameObject.SetActive(true);
				// The force button also needs connection and CanForceSendGuildHelpRequest, so it
				// can be visible yet disabled.
				requestForHelpForceButton.interactable = MonoBehaviorSingleton<ChatClient>.Instance.Connected &&
					GameData.Instance.PlayerData.CanForceSendGuildHelpRequest(serverTime);
				// The timer text is set at once only when the container first appears; after that,
				// Update's one-second tick keeps it current.
				if (!requestForHelpTimeContainer.activeSelf)
				{
					requestForHelpTimeContainer.SetActive(true);
					UpdateTime();
				}
				
			}
			else
			{
				requestForHelpButton.gameObject.SetActive(false);
				requestForHelpForceButton.gameObject.SetActive(false);
				if (!requestForHelpTimeContainer.activeSelf)
				{
					requestForHelpTimeContainer.SetActive(true);
					UpdateTime();
				}
			}
		}
		else
		{
			requestForHelpButton.gameObject.SetActive(true);
			requestForHelpButton.interactable = false;
			requestForHelpForceButton.gameObject.SetActive(false);
			requestForHelpTimeContainer.SetActive(false);
		}
		
	}

	/// <summary>
	/// Formats the remaining cooldown as hours, minutes and seconds, and schedules the next refresh
	/// one real-time second later, unaffected by the time scale.
	/// </summary>
	void UpdateTime()
	{
		requestForHelpTimeText.SetTags(DateUtil.FormatTimeToHMS(GameData.Instance.PlayerData.GetRequestGuildHelpCooldownRemainingTime(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()))
		                               );
		nextUpdateTime = Time.realtimeSinceStartup + 1.0f;
	}

	
	/// <summary>
	/// Runs each frame while the tab is active: buttons are updated every frame, and the timer text
	/// at most once per second, even when the timer is hidden.
	/// </summary>
	public void Update()
	{		
		UpdateButtons();
		if (Time.realtimeSinceStartup > nextUpdateTime)
		{			
			UpdateTime();
		}

	}

	/// <summary>
	/// Opens the respond popup only when the guild has a latest live request from that player with
	/// no response yet, and the player is still a member.
	/// </summary>
	void OnHelpPlayerClicked(string playerId)
	{
		if (GameData.Instance.PlayerData.GuildData != null &&
			GameData.Instance.PlayerData.GuildData.FindLastHelpRequestByPlayerId(playerId, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) != null &&
			!GameData.Instance.PlayerData.GuildData.FindLastHelpRequestByPlayerId(playerId, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()).IsResponded() &&
			GameData.Instance.PlayerData.GuildData.GetMemberByPlayerId(playerId) != null)
		{
			respondHelpRequestGUI.Show(GameData.Instance.PlayerData.GuildData.GetMemberByPlayerId(playerId),
										OnRespondHelpRequest);
		}
	}

	/// <summary>
	/// Looks the request up again after the popup closes, because it may have been answered or
	/// expired meanwhile. The chosen hero's id is sent as a string.
	/// </summary>
	void OnRespondHelpRequest(bool res, GuildMemberData memberToHelp, HeroData hero)
	{
		respondHelpRequestGUI.Hide();
		if (res && GameData.Instance.PlayerData.GuildData != null)
		{
			GuildHelpRequestData requestData = 
				GameData.Instance.PlayerData.GuildData.FindLastHelpRequestByPlayerId(memberToHelp.PlayerId, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
			if (requestData != null && !requestData.IsResponded())
			{
				sendingHelpRequestContainer.SetActive(true);
				MonoBehaviorSingleton<GameServer>.Instance.RespondGuildHelpRequest(requestData, 
				                                                                   hero.Id.ToString(), 
				                                                                   OnRespondHelpRequestComplete);
			}
		}
	}

	
	
	/// <summary>
	/// Hides the sending container for both results, and refreshes the bubbles only on success.
	/// </summary>
	void OnRespondHelpRequestComplete(bool res, GuildHelpRequestResponseData responseData)
	{
		sendingHelpRequestContainer.SetActive(false);
		
		if (res)
			bubblesChatContainer.RefreshMessages();
	}
	
	/// <summary>
	/// Callback for the forced guild data cron, so the bubbles pick up the refreshed guild data.
	/// </summary>
	void OnGuildDataUpdated()
	{
		bubblesChatContainer.RefreshMessages();
	}

}
