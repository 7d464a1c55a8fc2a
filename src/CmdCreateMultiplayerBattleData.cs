/*
 * Creates a multiplayer battle against opponentId. On reply, after the base friend and guild
 * bookkeeping, one multiplayer energy is spent at battleTime. The decoded MultiplayerBattleData is
 * returned, or null when data is absent or empty.
 */
using System.Collections.Generic;

public class CmdCreateMultiplayerBattleData : CmdCreateBattleData
{
    public CmdCreateMultiplayerBattleData(string opponentId, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, int battleTime)
        : base(playerHeroes, friendHero, useGuildHelpHero, battleTime, "battle_data_create")
    {
        Parameters.Add("opponentId", opponentId);
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        base.OnResponseOk(responseParameters);

        // The cost is fixed at 1 and is taken even when no data comes back.
        GameData.Instance.PlayerData.ConsumeMultiplayerEnergy(1, battleTime);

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
