/// <summary>
/// Sends a cancel of the player's join request and clears the pending request locally during
/// construction.
/// </summary>
public class CmdCancelRequestJoinGuild : GameServerCommand
	{
		public CmdCancelRequestJoinGuild() : base("guild_cancel_request_join")
		{
			GameData.Instance.PlayerData.SetPendingJoinGuildRequest(null);
		}
	}
