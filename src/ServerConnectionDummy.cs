/*
 * Simulates a chat server in memory for ServerConnection, with no network. Connecting completes on
 * the next Update, which also posts a server info line, and Disconnecting completes the same way.
 * Each outgoing message is echoed straight back to listeners through DispatchMessage with the
 * local player's squad name and portrait, so callers see their own messages as if a server had
 * relayed them. Joining a guild is confirmed immediately instead of waiting for a reply.
 */
using System;

public class ServerConnectionDummy : ServerConnection
{
	//------------------------------------------------------------------------
	public ServerConnectionDummy()
	{

	}

	//------------------------------------------------------------------------
	protected override void OnConnect()
	{

	}

	protected override void OnDisconnect()
	{

	}

	//------------------------------------------------------------------------
	protected override void OnUpdate()
	{
		// Other states need no work, because nothing arrives from outside.
		switch (state)
		{
		case ServerConnectionState.Connecting:
			SwitchToState(ServerConnectionState.Connected);
			DispatchMessage(DateUtil.ConvertToInt32(DateTime.UtcNow), "server", "server", "server", "Connected to dummy chat server", ChatMessageType.Info);
			break;

		case ServerConnectionState.Disconnecting:
			SwitchToState(ServerConnectionState.Disconnected);
			break;
		}
	}

	/// <summary>
	/// Falls back to the player id when the name is null, empty or only whitespace. For example, "
	/// Ann " becomes "Ann", and "   " becomes the player id.
	/// </summary>
	protected static string EncodePlayerName(string playerName)
	{
		if (string.IsNullOrEmpty(playerName))
		{
			playerName = GameData.Instance.PlayerData.PlayerId;
		}

		playerName = playerName.Trim(); // remove leading & trailing white space
		if (string.IsNullOrEmpty(playerName))
		{
			playerName = GameData.Instance.PlayerData.PlayerId;
		}

		return playerName;
	}

	//------------------------------------------------------------------------
	protected override void OnSendChannelMessage(string message)
	{
		DispatchMessage(DateUtil.ConvertToInt32(DateTime.UtcNow), PlayerId, EncodePlayerName(GameData.Instance.PlayerData.SquadData.Name), GameData.Instance.PlayerData.SquadData.PortraitId, message, ChatMessageType.Channel);
	}
	
	protected override void OnSendGuildMessage(string message)
	{
		DispatchMessage(DateUtil.ConvertToInt32(DateTime.UtcNow), PlayerId, EncodePlayerName(GameData.Instance.PlayerData.SquadData.Name), GameData.Instance.PlayerData.SquadData.PortraitId, message, ChatMessageType.Guild);
	}

	protected override void OnSendPrivateMessage(string userId, string message)
	{
		// Here the userId passed in, the recipient, becomes the message's user id, while the name
		// and portrait still come from the local squad.
		DispatchMessage(DateUtil.ConvertToInt32(DateTime.UtcNow), userId, EncodePlayerName(GameData.Instance.PlayerData.SquadData.Name), GameData.Instance.PlayerData.SquadData.PortraitId, message, ChatMessageType.Private);
	}

	protected override void OnSendGuildHelpRequest(string messageJson)
	{
		DispatchMessage(DateUtil.ConvertToInt32(DateTime.UtcNow), playerId, EncodePlayerName(GameData.Instance.PlayerData.SquadData.Name), GameData.Instance.PlayerData.SquadData.PortraitId, messageJson, ChatMessageType.GuildHelpRequest);
	}

	protected override void OnSendGuildHelpRequestResponse(string messageJson)
	{
		DispatchMessage(DateUtil.ConvertToInt32(DateTime.UtcNow), playerId, EncodePlayerName(GameData.Instance.PlayerData.SquadData.Name), GameData.Instance.PlayerData.SquadData.PortraitId, messageJson, ChatMessageType.GuildHelpRequestResponse);
	}

	//------------------------------------------------------------------------
	protected override void OnSwitchChannel(string channelId)
	{
	}

	//------------------------------------------------------------------------
	protected override void OnJoinGuild(string guildId)
	{
		DispatchMessage(DateUtil.ConvertToInt32(DateTime.UtcNow), "server", "server", "server", "Connected to dummy chat server guild " + guildId, ChatMessageType.Guild);
		// Set directly because no server reply will confirm the join. guildId is set before
		// SetGuildChatState so listeners notified there can already read it.
		this.guildId = guildId;
		SetGuildChatState(true);
	}

	protected override void OnDisconnectFromGuild()
	{

	}
}
