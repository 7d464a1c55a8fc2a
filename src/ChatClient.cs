/*
 * Exposes one shared chat endpoint to the game as a Unity singleton and forwards every call to the
 * ServerConnection created in Initialize. The properties read connection and guild state straight
 * from that connection. Connect chooses the server address. Update must run each frame so the
 * connection can advance its handshake and read incoming lines. The socket connection calls back
 * into SetServerTime when the server sends its time, and GetServerTimeNow reads from the
 * ServerTimeData kept here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatClient : MonoBehaviorSingleton<ChatClient>
{
	/// <summary>
	/// Only honoured inside the editor; in a player build Connect always takes the address from
	/// GameData.
	/// </summary>
	public bool   editorUseDebugUrl;
	/// <summary>
	/// Must be in host:port form with exactly one colon, or ServerConnection.Connect rejects it.
	/// </summary>
	public string debugServerUrl = "localhost:8992";
	
	private ServerConnection  serverConnection;
	/// <summary>
	/// Filled by SetServerTime and read by GetServerTimeNow.
	/// </summary>
	private ServerTimeData    serverTime          = new ServerTimeData();

	//------------------------------------------------------------------------
	public bool Connected
	{
		// True only after the server has sent its first line; the ConnectedWaitingFirstCommand
		// state reads as not connected.
		get{ return serverConnection.State == ServerConnectionState.Connected; }
	}

	public string ChannelId
	{
		get{ return serverConnection.ChannelId; }
	}

	public bool ConntectedToGuild
	{
		get{ return serverConnection.GuildStateConnected; }
	}

	public string ConntectedToGuildId
	{
		get{ return serverConnection.GuildId; }
	}

	public List<string> GuildUsersOnlineIds
	{
		// Returns the connection's own list rather than a copy. Callers see it change as guild
		// online/offline messages arrive, and see it emptied whenever guild chat state is set to
		// disconnected.
		get{ return serverConnection.GuildUsersOnlineIds; }
	}

	//------------------------------------------------------------------------
	protected override void Initialize()
	{
		// The socket implementation is created here, so every property and method below depends on
		// Initialize having run first.
		serverConnection = new ServerConnectionSocket();
	}

	//------------------------------------------------------------------------
	public void AddListener(ChatClientListener listener)
	{
		serverConnection.AddListener(listener);
	}

	public void RemoveListener(ChatClientListener listener)
	{
		serverConnection.RemoveListener(listener);
	}

	//------------------------------------------------------------------------
	public void Connect(string playerId, string token, string shardId)
	{
		if (Application.isEditor && editorUseDebugUrl)
		{
			serverConnection.Connect(debugServerUrl, playerId, token, shardId);
		}
		else
		{
			serverConnection.Connect(GameData.Instance.GetChatServerURL(), playerId, token, shardId);
		}
	}

	public void SwitchChannel(string channelId)
	{
		serverConnection.SwitchChannel(channelId);
	}

	public void Disconnect()
	{
		serverConnection.Disconnect();
	}


	//------------------------------------------------------------------------
	public void SendChannelMessage(string message)
	{
		serverConnection.SendChannelMessage(message);
	}
	
	public void SendGuildMessage(string message)
	{
		serverConnection.SendGuildMessage(message);
	}

	public void SendGuildHelpRequest(string messageJson)
	{
		serverConnection.SendGuildHelpRequest(messageJson);
	}

	public void SendGuildHelpRequestResponse(string messageJson)
	{
		serverConnection.SendGuildHelpRequestResponse(messageJson);
	}

	public void SendPrivateMessage(string playerId, string message)
	{
		serverConnection.SendPrivateMessage(playerId, message);
	}

	//------------------------------------------------------------------------
	public void JoinGuild(string guildId)
	{
		serverConnection.JoinGuild(guildId);
	}

	public void DisconnectFromGuild()
	{
		serverConnection.DisconnectFromGuild();
	}

	//------------------------------------------------------------------------
	public void Update()
	{
		// Drives the connection's state machine; without a call each frame, DNS results, connect
		// completion and received data are never processed.
		serverConnection.Update();
	}

	//------------------------------------------------------------------------
	public void SetServerTime(DateTime serverTime)
	{
		// The second and third arguments are fixed at 0 and ServerDayOfWeek.Monday for every call.
		this.serverTime.Init(serverTime, 0, ServerDayOfWeek.Monday);
	}
	
	public int GetServerTimeNow()
	{
		return serverTime.GetServerTimeNow();
	}

}
