/*
 * Creates a revenge multiplayer battle with the same request shape and the same energy cost of 1
 * as an ordinary multiplayer battle, but a distinct op. The decoded MultiplayerBattleData is
 * flagged as revenge before it is returned. Returns null when data is absent or empty, or when
 * decoding yields null.
 */
using System.Collections.Generic;

public class CmdCreateMultiplayerRevengeBattleData : CmdCreateBattleData
{
    public CmdCreateMultiplayerRevengeBattleData(string opponentId, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, int battleTime)
        : base(playerHeroes, friendHero, useGuildHelpHero, battleTime, "battle_data_create_revenge")
    {
        Parameters.Add("opponentId", opponentId);
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        base.OnResponseOk(responseParameters);

        GameData.Instance.PlayerData.ConsumeMultiplayerEnergy(1, battleTime);

        if (responseParameters.ContainsKey("data"))
        {
            string data = (string)responseParameters["data"];
            if (!string.IsNullOrEmpty(data))
            {
                object jsonNode = MiniJSON.jsonDecode(data);
                MultiplayerBattleData result = MultiplayerBattleData.FromJson(jsonNode);
                // FromJson can return null here; the check keeps the revenge flag from being set
                // on a null result.
                if (result != null)
                {
                    result.revenge = true;
                }
                return result;
            }
        }

        return null;
    }
}
