/*
 * Reports a multiplayer battle result with its battle id. Before the shared reply handling, it
 * invalidates the cached battle log and leaderboard position.
 */
using System.Collections.Generic;

public class CmdUpdateMultiplayerBattleDataResult : CmdUpdateBattleDataResult
{
    public CmdUpdateMultiplayerBattleDataResult(MultiplayerBattleData battleData, int serverTime)
        : base(battleData, serverTime, "battle_data_update_result")
    {
        Parameters.Add("battleId", battleData.battleId);
    }

    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
      // Invalidation runs first and unconditionally, so both caches are marked stale even when the
      // reply carries no usable response.
      GameData.Instance.MultiplayerBattleLogData.Invalidate();
      GameData.Instance.PvpLeaderboardMyPosition.Invalidate();

      return base.OnResponseOk(responseParameters);
    }
}
