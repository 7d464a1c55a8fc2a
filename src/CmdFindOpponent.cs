/*
 * Sends a "matchmaking_find_opponent" request and, on an OK reply, decodes the opponent results
 * and charges the find cost locally.
 */
using System.Collections.Generic;

public class CmdFindOpponent : GameServerCommand
{
    bool forceNew;

    public CmdFindOpponent(bool forceNew) : base("matchmaking_find_opponent")
    {
        this.forceNew = forceNew;
        Parameters.Add("forceNew", forceNew);
        registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        if (responseParameters.ContainsKey("data"))
        {
            string findOpponentResultJsonData = (string)responseParameters["data"];
            if (!string.IsNullOrEmpty(findOpponentResultJsonData))
            {
                object findOpponentResultDataObject = MiniJSON.jsonDecode(findOpponentResultJsonData);
                FindOpponentResultData[] data = FindOpponentResultData.FromJsonArray(findOpponentResultDataObject);

                // The cost is removed only after decoding has run, so a missing or empty "data"
                // returns null and charges nothing; forceNew is passed through as given.
                GameData.Instance.PlayerData.RemoveFindOpponentCost(forceNew);

                return data;
            }
        }
        return null;
    }
}
