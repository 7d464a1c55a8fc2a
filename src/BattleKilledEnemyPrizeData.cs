/*
 * Describes a prize dropped by a killed enemy: the PrizeData fields plus the enemy hero's id.
 * FromJson maps each key with a default of 0, empty or false. FromJsonArray returns null for
 * non-array input, and otherwise returns a list that skips elements that are not JSON objects.
 */
using System.Collections;
using System.Collections.Generic;

public class BattleKilledEnemyPrizeData : PrizeData
{
    public int EnemyHeroId;

    #region JSON
    public static BattleKilledEnemyPrizeData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable ht = (Hashtable)jsonObj;

        // The prize type is stored as an integer and cast back, so a missing key gives the enum
        // value 0.
        return new BattleKilledEnemyPrizeData
        {
            PrizeType = (PrizeType)MiniJSONUtils.GetInt32(ht, "PrizeType", 0),
            PrizeId = MiniJSONUtils.GetString(ht, "PrizeId", string.Empty),
            Amount = MiniJSONUtils.GetInt32(ht, "Amount", 0),
            FromRandom = MiniJSONUtils.GetBool(ht, "FromRandom", false),
            EnemyHeroId = MiniJSONUtils.GetInt32(ht, "EnemyHeroId", 0),
        };
    }

    public static List<BattleKilledEnemyPrizeData> FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList))
            return null;

        ArrayList jsonArray = (ArrayList)jsonObj;

        List<BattleKilledEnemyPrizeData> list = new List<BattleKilledEnemyPrizeData>();
        for (int i = 0; i < jsonArray.Count; i++)
        {
            BattleKilledEnemyPrizeData prize = FromJson(jsonArray[i]);
            if (prize != null)
            {
                list.Add(prize);
            }
        }

        return list;
    }
    #endregion
}
