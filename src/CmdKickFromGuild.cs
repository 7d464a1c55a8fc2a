/// <summary>
/// Kicks a player by id: it sends the id and removes that member from the local guild at once when
/// a guild exists.
/// </summary>
public class CmdKickFromGuild : GuildCommand
	{
		public CmdKickFromGuild(string playerIdToKick) : base("guild_kick")
		{
			Parameters.Add("playerIdToKick", playerIdToKick);
			if (GameData.Instance.PlayerData.GuildData != null)
			{
				GameData.Instance.PlayerData.GuildData.RemoveMember(playerIdToKick);
			}
		}
	}
