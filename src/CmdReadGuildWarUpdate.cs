/// <summary>
/// Asks for guild war updates; the war and guild bases apply them and return the raw response
/// dictionary.
/// </summary>
public class CmdReadGuildWarUpdate : GuildWarCommand {

	public CmdReadGuildWarUpdate () : base ("guild_war_read_update") {
	}

}
