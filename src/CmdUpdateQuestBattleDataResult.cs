/// <summary>
/// Reports a quest battle result by adding the battle id and encoded deploy squad to the base
/// request; player data updates come from the inherited reply handling.
/// </summary>
public class CmdUpdateQuestBattleDataResult : CmdUpdateBattleDataResult
{
    public CmdUpdateQuestBattleDataResult(QuestBattleData battleData, int serverTime)
        : base(battleData, serverTime, "quest_data_update_result")
    {
        Parameters.Add("battleId", battleData.battleId);
        Parameters.Add("deploySquad", battleData.playerSquadData.EncodeDeploySquadData());
    }
}
