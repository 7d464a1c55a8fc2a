/// <summary>
/// Reports a single-player battle result by adding the battle id and encoded deploy squad to the
/// base request; the inherited reply handling updates player data.
/// </summary>
public class CmdUpdateSinglePlayerBattleDataResult : CmdUpdateBattleDataResult
{
    public CmdUpdateSinglePlayerBattleDataResult(SinglePlayerBattleData battleData, int serverTime)
        : base(battleData, serverTime, "battle_data_update_single_player_result")
    {
        Parameters.Add("battleId", battleData.battleId);
        Parameters.Add("deploySquad", battleData.playerSquadData.EncodeDeploySquadData());
    }
}
