/// <summary>
/// Asks for guild updates; the guild base applies them and returns the raw response dictionary.
/// </summary>
public class CmdReadGuildUpdate : GuildCommand {

	public CmdReadGuildUpdate () : base ("guild_read_update") {
	}

}
