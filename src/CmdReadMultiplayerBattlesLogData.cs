/*
 * Fetches the player's multiplayer battle log with no parameters and returns it decoded as
 * MultiplayerBattleLogData, or null when the reply has no non-empty data field.
 */
using System.Collections.Generic;

public class CmdReadMultiplayerBattlesLogData : GameServerCommand
{
    public CmdReadMultiplayerBattlesLogData()
        : base("battle_data_read_log")
    {
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        if (responseParameters.ContainsKey("data"))
        {
            string data = (string)responseParameters["data"];
            if (!string.IsNullOrEmpty(data))
            {
                object jsonNode = MiniJSON.jsonDecode(data);
                return MultiplayerBattleLogData.FromJson(jsonNode);
            }
        }

        return null;
    }
}
