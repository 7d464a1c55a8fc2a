/*
 * Holds a battle's outcome and the ids killed on each side, filled either from the simulation's
 * end stats or from JSON. ToJson and FromJson use the same three keys and store the outcome as its
 * integer value, so a result survives a round trip.
 */
using System.Collections.Generic;
using TurnBattleSimulation;

public class BattleResultData
{
    public BattleResultDataType result;
    public List<int> killedPlayerIds = new List<int>();
    public List<int> killedEnemiesIds = new List<int>();
    
    #region methods
    public void UpdateFromBattleEndStats(SimulationEndStats endStats)
    {
        // Appends rather than replaces, so ids already in the list stay. killedPlayerIds is not
        // touched here.
        killedEnemiesIds.AddRange(endStats.PlayerStats.KilledEnemiesId);

        switch (endStats.WinningTeam)
        {
            case EntityTeam.Player: result = BattleResultDataType.PlayerWon; break;
            case EntityTeam.Enemy: result = BattleResultDataType.EnemyWon; break;
            // Any winning team other than Player or Enemy counts as a tie.
            default: result = BattleResultDataType.Tie; break;
        }
    }

    #endregion
    #region JSON
    public static BattleResultData FromJson(object jsonObj)
    {
        if (!(jsonObj is System.Collections.Hashtable))
            return null;

        System.Collections.Hashtable ht = (System.Collections.Hashtable)jsonObj;

        BattleResultData data = new BattleResultData();
        {
            data.result = (BattleResultDataType)MiniJSONUtils.GetInt32(ht, "result", 0);
            data.killedPlayerIds = MiniJSONUtils.GetListInt32(ht, "killedPlayerIds", new List<int>());
            data.killedEnemiesIds = MiniJSONUtils.GetListInt32(ht, "killedEnemiesIds", new List<int>());
        }

        return data;
    }

    public System.Collections.Hashtable ToJson()
    {
        System.Collections.Hashtable ht = new System.Collections.Hashtable();
        {
            MiniJSONUtils.SetInt32(ht, "result", (int)result);
            MiniJSONUtils.SetListInt32(ht, "killedPlayerIds", killedPlayerIds);
            MiniJSONUtils.SetListInt32(ht, "killedEnemiesIds", killedEnemiesIds);
        }

        return ht;
    }
    #endregion
}
