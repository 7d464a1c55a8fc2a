/// <summary>
/// Sends a "player_not_idle" request with no added parameters and no reply handling of its own.
/// </summary>
public class CmdPlayerNotIdle : GameServerCommand
{
    public CmdPlayerNotIdle() : base("player_not_idle")
    {
    }
}
