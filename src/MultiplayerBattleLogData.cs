/*
 * Holds a battle log as arrays of battles, new battle ids and revenge opponent ids, built from
 * JSON and then searched or grown in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class MultiplayerBattleLogData
{
    public MultiplayerBattleData[] battles;
    public string[] newBattleIds;
    public string[] revengeOpponentIds;

    // Add a battle object and resize the results array automatically.
    public void AddNewBattle(MultiplayerBattleData battleData)
    {
        // The array grows by one slot per call, copying the existing entries, and the new battle
        // goes into the last slot.
        Array.Resize<MultiplayerBattleData>(ref battles, battles.Length + 1);
        battles[battles.Length - 1] = battleData;
    }

    public static MultiplayerBattleLogData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        MultiplayerBattleLogData data = new MultiplayerBattleLogData
        {
            battles = MultiplayerBattleData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "battles", new ArrayList())),
            newBattleIds = MiniJSONUtils.GetListString(json, "newBattleIds", new List<string>()).ToArray(),
            revengeOpponentIds = MiniJSONUtils.GetListString(json, "revengeOpponentIds", new List<string>()).ToArray(),
        };

        return data;
    }

    public bool HasRevengeOpponentId(string opponentId)
    {
        // Linear scan with exact string comparison.
        for (int i = 0; i < revengeOpponentIds.Length; i++)
        {
            if (revengeOpponentIds[i] == opponentId)
            {
                return true;
            }
        }

        return false;
    }
}
