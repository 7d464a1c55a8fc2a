/*
 * Abstract base for a battle's recorded setup and outcome: the seed, the time, the player's squad
 * and buff, the user events taken, the drops from killed enemies and the result. Subclasses supply
 * the enemy through the three abstract properties. SetBattleDataFromJson fills only the shared
 * fields, so each subclass must set up its enemy side itself.
 */
using System.Collections.Generic;

public abstract class BattleData
{
    public abstract string EnemyName { get; }
    public abstract string EnemyPlayerId { get; }
    public abstract SquadData EnemySquadData { get; }

    public string battleId;
    public int seed;
    public int battleTime;
    public string playerPartyBuff;
    public SquadData playerSquadData = new SquadData();
    public List<BattleUserEventData> userEvents = new List<BattleUserEventData>();
    public List<BattleKilledEnemyPrizeData> dropByKilledEnemy = new List<BattleKilledEnemyPrizeData>();
    public BattleResultData result = new BattleResultData();

    /// <summary>
    /// A linear scan over the recorded events that returns false when there are none.
    /// </summary>
    public bool HasUserEventsOfType(BattleUserEventType type)
    {
        for (int i = 0; i < userEvents.Count; i++)
        {
            if (userEvents[i].type == type)
                return true;
        }
        return false;
    }

    public static void SetBattleDataFromJson(BattleData battleConfig, System.Collections.Hashtable ht)
    {
        battleConfig.battleId = MiniJSONUtils.GetString(ht, "battleId", string.Empty);
        battleConfig.seed = MiniJSONUtils.GetInt32(ht, "seed", 0);
        battleConfig.battleTime = MiniJSONUtils.GetInt32(ht, "battleTime", 0);
        battleConfig.playerPartyBuff = MiniJSONUtils.GetString(ht, "playerPartyBuff", string.Empty);
        // Missing nested objects and arrays are replaced by empty ones, so the result and both
        // event lists parse to empty values rather than null.
        battleConfig.playerSquadData = SquadData.FromJson(MiniJSONUtils.GetJson(ht, "playerSquadData", new System.Collections.Hashtable()));
        battleConfig.result = BattleResultData.FromJson(MiniJSONUtils.GetJson(ht, "result", new System.Collections.Hashtable()));
        battleConfig.userEvents = BattleUserEventData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "userEvents", new System.Collections.ArrayList()));
        battleConfig.dropByKilledEnemy = BattleKilledEnemyPrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "dropByKilledEnemy", new System.Collections.ArrayList()));
    }
}
