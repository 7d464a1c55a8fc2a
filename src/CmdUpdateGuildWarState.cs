/// <summary>
/// Asks the server to update guild war state; the war and guild bases handle the reply.
/// </summary>
public class CmdUpdateGuildWarState : GuildWarCommand {

	public CmdUpdateGuildWarState () : base ("guild_war_update_state") {
	}
}
