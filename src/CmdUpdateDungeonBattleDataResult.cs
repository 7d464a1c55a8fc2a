/// <summary>
/// Reports a dungeon battle result by adding the battle id and the player's encoded deploy squad to
/// the base request; reply handling is inherited.
/// </summary>
public class CmdUpdateDungeonBattleDataResult : CmdUpdateBattleDataResult
{
    public CmdUpdateDungeonBattleDataResult(DungeonBattleData battleData, int serverTime)
        : base(battleData, serverTime, "battle_data_update_dungeon_result")
    {
        Parameters.Add("battleId", battleData.battleId);
        Parameters.Add("deploySquad", battleData.playerSquadData.EncodeDeploySquadData());
    }
}
