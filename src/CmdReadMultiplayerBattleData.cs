/*
 * Fetches one stored multiplayer battle by id and returns it decoded as MultiplayerBattleData.
 * Unlike the create commands, it changes no local player state.
 */
using System.Collections.Generic;

public class CmdReadMultiplayerBattleData : GameServerCommand
{
    public CmdReadMultiplayerBattleData(string battleId)
        : base("battle_data_read")
    {
        Parameters.Add("battleId", battleId);
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        // A missing or empty data field yields null rather than an error.
        if (responseParameters.ContainsKey("data"))
        {
            string data = (string)responseParameters["data"];
            if (!string.IsNullOrEmpty(data))
            {
                object jsonNode = MiniJSON.jsonDecode(data);
                return MultiplayerBattleData.FromJson(jsonNode);
            }
        }

        return null;
    }
}
