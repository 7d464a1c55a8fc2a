/*
 * Creates a single-player battle for the given entry by sending its id. On reply it spends the
 * entry's EnergyCost in single-player energy at battleTime and returns the decoded
 * SinglePlayerBattleData, or null when data is absent or empty.
 */
using System.Collections.Generic;

public class CmdCreateSinglePlayerBattleData : CmdCreateBattleData
{
    private SinglePlayerEntry singlePlayerEntry;

    public CmdCreateSinglePlayerBattleData(SinglePlayerEntry singlePlayerEntry, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, int battleTime)
        : base(playerHeroes, friendHero, useGuildHelpHero, battleTime, "battle_data_create_single_player")
    {
        this.singlePlayerEntry = singlePlayerEntry;
        Parameters.Add("singlePlayerId", singlePlayerEntry.Id);
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        base.OnResponseOk(responseParameters);

        // The cost comes from the entry, so an entry with EnergyCost 3 removes 3 energy. This runs
        // after the base bookkeeping and before the data is checked.
        GameData.Instance.PlayerData.ConsumeSinglePlayerEnergy(singlePlayerEntry.EnergyCost, battleTime);

        if (responseParameters.ContainsKey("data"))
        {
            string data = (string)responseParameters["data"];
            if (!string.IsNullOrEmpty(data))
            {
                object jsonNode = MiniJSON.jsonDecode(data);
                return SinglePlayerBattleData.FromJson(jsonNode);
            }
        }

        return null;
    }
}
