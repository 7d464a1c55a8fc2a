/// <summary>
/// Asks the server to update guild state; only the guild base handles the reply.
/// </summary>
public class CmdUpdateGuildState : GuildCommand {

	public CmdUpdateGuildState () : base ("guild_update_state") {
	}
}
