/*
 * Holds the connection state machine and listener fan-out shared by the chat transports, and
 * leaves the wire work to subclasses through the abstract On* hooks. Public methods check the
 * current state before calling a hook, and guild traffic also needs a set guildId, so nothing is
 * sent unless the state is Connected. State changes, messages, errors and guild status go through
 * SwitchToState, DispatchMessage, DispatchError and SetGuildChatState, which notify each
 * registered listener in list order. Subclasses advance the state from Connecting inside OnUpdate.
 * They report failures through SetError, which either drops straight to Disconnected or runs a
 * normal Disconnect, depending on the state.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine;

public abstract class ServerConnection
{
	//------------------------------------------------------------------------
	protected string server;
	protected string playerId;
	protected string token;
	protected string shardId;
	protected string channelId;
	/// <summary>
	/// Null means no guild. It is cleared on Connect, JoinGuild and DisconnectFromGuild, and set by
	/// the subclass once the join is confirmed.
	/// </summary>
	protected string guildId;
	protected bool guildConnected;
	private List<ChatClientListener> listeners = new List<ChatClientListener>();

	/// <summary>
	/// Tracked only while guild chat is connected; SetGuildChatState(false) empties it.
	/// </summary>
	protected List<string> guildUsersOnlineIds = new List<string>();

	protected ServerConnectionState state = ServerConnectionState.Disconnected;

	//------------------------------------------------------------------------
	public ServerConnectionState State
	{
		get{ return state; }
	}

	public string PlayerId
	{
		get{ return playerId; }
	}

	public string ChannelId
	{
		get{ return channelId; }
	}

	public bool GuildStateConnected
	{
		get{ return guildConnected; }
	}

	public string GuildId
	{
		get{ return guildId; }
	}

	public List<string> GuildUsersOnlineIds
	{
		get{ return guildUsersOnlineIds; }
	}

	//------------------------------------------------------------------------
	public void AddListener(ChatClientListener listener)
	{
		listeners.Add(listener);
	}

	public void RemoveListener(ChatClientListener listener)
	{
		listeners.Remove(listener);
	}

	//------------------------------------------------------------------------
	public void Connect(string server, string playerId, string token, string shardId)
	{
		// Requires host:port with exactly one colon. For example, "localhost:8992" splits into two
		// parts and passes, while "localhost" or an empty string is rejected before any state
		// changes.
		if (server.Length == 0 || server.Split(':').Length != 2)
		{
			// In a Sandbox build an invalid address is ignored without logging.
			if (MonoBehaviorSingleton<BlackLordInfo>.Instance.GetBuildTypeSelector() == BlackLordInfo.BuildTypeSelector.Sandbox)
			{
				return;
			}
			Debug.LogError("Invalid server URL: " + server);
			return;
		}

		// Connect is ignored in any state other than Disconnected, so a second call while
		// connecting or connected does nothing.
		if (state == ServerConnectionState.Disconnected)
		{
			this.server   = server;
			this.playerId = playerId;
			this.token    = token;
			this.shardId  = shardId;
			guildId       = null;
			// Guild state is reset before connecting; this also notifies listeners and empties the
			// online list.
			SetGuildChatState(false);
			// The state is switched before OnConnect, so a failure reported there through SetError
			// sees Connecting and drops back to Disconnected.
			SwitchToState(ServerConnectionState.Connecting);
			OnConnect();
		}
	}

	public void Disconnect()
	{
		// Only a fully Connected link is torn down here; the subclass completes the move to
		// Disconnected later, in its update.
		if (state == ServerConnectionState.Connected)
		{
			SwitchToState(ServerConnectionState.Disconnecting);
			OnDisconnect();
		}
	}

	//------------------------------------------------------------------------
	public void Update()
	{
		OnUpdate();
	}

	//------------------------------------------------------------------------
	public void SendChannelMessage(string message)
	{
		if (state == ServerConnectionState.Connected)
		{
			OnSendChannelMessage(message);
		}
	}
	
	public void SendGuildMessage(string message)
	{
		if (state == ServerConnectionState.Connected && guildId != null)
		{
			OnSendGuildMessage(message);
		}
	}

	public void SendGuildHelpRequest(string messageJson)
	{
		if (state == ServerConnectionState.Connected && guildId != null)
		{
			OnSendGuildHelpRequest(messageJson);
		}
	}

	public void SendGuildHelpRequestResponse(string messageJson)
	{
		if (state == ServerConnectionState.Connected && guildId != null)
		{
			OnSendGuildHelpRequestResponse(messageJson);
		}
	}

	public void SendPrivateMessage(string userId, string message)
	{
		if (state == ServerConnectionState.Connected)
		{
			OnSendPrivateMessage(userId, message);
		}
	}

	//------------------------------------------------------------------------
	public void SwitchChannel(string channelId)
	{
		if (state == ServerConnectionState.Connected)
		{
			OnSwitchChannel(channelId);
		}
	}

	//------------------------------------------------------------------------
	public void JoinGuild(string guildId)
	{
		// Rejoining the current guild is a no-op. Otherwise the old guild is dropped first, and
		// guildId stays null until the subclass confirms the new one.
		if (state == ServerConnectionState.Connected && guildId != this.guildId)
		{
			this.guildId = null;
			SetGuildChatState(false);
			OnJoinGuild(guildId);
		}
	}

	public void DisconnectFromGuild()
	{
		// Acts only when guild chat is connected, not merely when a guild id is set.
		if (state == ServerConnectionState.Connected && guildConnected)
		{
			this.guildId = null;
			SetGuildChatState(false);
			OnDisconnectFromGuild();
		}
	}

	//------------------------------------------------------------------------
	protected void SetError(string error)
	{
		// During Connecting an error ends the attempt at once. Once connected, it goes through
		// Disconnect. Errors raised while already leaving or gone are not reported to listeners.
		switch (state)
		{
		case ServerConnectionState.Connecting:
			DispatchError(error);
			SwitchToState(ServerConnectionState.Disconnected);
			break;
			
		case ServerConnectionState.Connected:
		case ServerConnectionState.ConnectedWaitingFirstCommand:
			DispatchError(error);
			Disconnect();
			break;
			
		case ServerConnectionState.Disconnecting:
		case ServerConnectionState.Disconnected:
			break;
		}
	}

	protected void SwitchToState(ServerConnectionState state)
	{
		this.state = state;
		for (int i = 0; i < listeners.Count; ++i)
		{
			listeners[i].OnChatStateChanged(state);
		}
	}

	protected void DispatchMessage(int serverTime, string userId, string userName, string userPortrait, string message, ChatMessageType messageType)
	{
		// Online tracking is updated before listeners run, so a listener reading
		// GuildUsersOnlineIds already sees the change. A user reported online twice is stored
		// once.
		if (GuildStateConnected)
		{
			if (messageType == ChatMessageType.GuildUserOnline)
			{
				if (!guildUsersOnlineIds.Contains(userId))
				{
					guildUsersOnlineIds.Add(userId);
				}
			}
			else if (messageType == ChatMessageType.GuildUserOffline)
			{
				guildUsersOnlineIds.Remove(userId);
			}
		}

		for (int i = 0; i < listeners.Count; ++i)
		{
			listeners[i].OnChatMessage(serverTime, userId, userName, userPortrait, message, messageType);
		}
	}

	protected void DisptachUserNotOnline(string userId)
	{
		for (int i = 0; i < listeners.Count; ++i)
		{
			listeners[i].OnUserNotOnline(userId);
		}
	}

	protected void DispatchError(string error)
	{
		for (int i = 0; i < listeners.Count; ++i)
		{
			listeners[i].OnChatError(error);
		}
	}

	protected void SetGuildChatState(bool connected)
	{
		guildConnected = connected;
		if (!connected)
		{
			guildUsersOnlineIds.Clear();
		}

		// Listeners are notified on every call, even when the value did not change.
		for (int i = 0; i < listeners.Count; ++i)
		{
			listeners[i].OnChatGuildStateChanged(connected);
		}
	}
	
	//------------------------------------------------------------------------
	protected abstract void OnConnect();
	protected abstract void OnDisconnect();
	protected abstract void OnUpdate();
	protected abstract void OnSendChannelMessage(string message);
	protected abstract void OnSendGuildMessage(string message);
	protected abstract void OnSendGuildHelpRequest(string messageJson);
	protected abstract void OnSendGuildHelpRequestResponse(string messageJson);
	protected abstract void OnSendPrivateMessage(string userId, string message);
	protected abstract void OnSwitchChannel(string channelId);
	protected abstract void OnJoinGuild(string guildId);
	protected abstract void OnDisconnectFromGuild();
}
