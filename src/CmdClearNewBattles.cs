/// <summary>
/// Sends a battle_data_clear_new request with no parameters and changes no local state.
/// </summary>
public class CmdClearNewBattles : GameServerCommand
{
    public CmdClearNewBattles()
      : base("battle_data_clear_new")
    {
    }
}
