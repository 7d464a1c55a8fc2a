/*
 * Sends a "player_data_read" request for the given player id and decodes the reply's "data" JSON
 * into a PlayerData, without touching local game data.
 */
using System.Collections.Generic;

public class CmdReadPlayerData : GameServerCommand
{
    public CmdReadPlayerData(string playerId) : base("player_data_read")
    {
        Parameters.Add("playerId", playerId);
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        if (responseParameters.ContainsKey("data"))
        {
            string playerDataJsonData = (string)responseParameters["data"];
            if (!string.IsNullOrEmpty(playerDataJsonData))
            {
                object playerDataObject = MiniJSON.jsonDecode(playerDataJsonData);
                return PlayerData.FromJson(playerDataObject);
            }
        }
        // Null when "data" is missing or empty.
        return null;
    }
}
