/// <summary>
/// Leaves the guild when guild data exists. It removes the player from that guild, clears the guild
/// id and data, and disconnects guild chat if chat is connected and joined to a guild.
/// </summary>
public class CmdLeaveGuild : GameServerCommand
	{
		public CmdLeaveGuild() : base("guild_leave")
		{
			if (GameData.Instance.PlayerData.GuildData != null)
			{
				GameData.Instance.PlayerData.GuildData.RemoveMember(GameData.Instance.PlayerData.PlayerId);
				GameData.Instance.PlayerData.SetGuildId(null);
				GameData.Instance.PlayerData.GuildData = null;
				if (MonoBehaviorSingleton<ChatClient>.Instance.Connected)
				{
					if (MonoBehaviorSingleton<ChatClient>.Instance.ConntectedToGuild)
					{
						MonoBehaviorSingleton<ChatClient>.Instance.DisconnectFromGuild();
					}
				}
			}
		}
	}
