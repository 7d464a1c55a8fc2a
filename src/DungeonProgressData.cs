/*
 * Tracks, per dungeon id, how many stages the player has won, counting wins as an unbroken run
 * from stage 0. Entries come from the Battles array in FromJson or are created by SetStageWon.
 * Reads return false or 0 for dungeons with no entry.
 */
using System.Collections;
using System.Collections.Generic;

public class DungeonProgressData
{
    private Dictionary<int, DungeonBattleProgressData> BattlesDict = new Dictionary<int, DungeonBattleProgressData>();

    public bool GetStageWon(int dungeonId, int stageNumber)
    {
        DungeonBattleProgressData dungeonProgressData;
        if (BattlesDict.TryGetValue(dungeonId, out dungeonProgressData))
            return dungeonProgressData.StagesWon > stageNumber;
        return false;
    }

    public void SetStageWon(int dungeonId, int stageNumber)
    {
        DungeonBattleProgressData dungeonData = null;

        if(BattlesDict.ContainsKey(dungeonId))
            dungeonData = BattlesDict[dungeonId];

        if (dungeonData == null)
        {
            dungeonData = new DungeonBattleProgressData();
			dungeonData.DungeonId = dungeonId;
			dungeonData.StagesWon = stageNumber + 1;
			BattlesDict.Add(dungeonData.DungeonId, dungeonData);
        }

        // The count only ever grows. Winning stage 1 when StagesWon is 3 leaves it at 3, while
        // winning stage 4 raises it to 5, which also marks stage 3 as won. A newly created entry
        // already passes this test, so it is not changed again.
        if (!GetStageWon(dungeonId, stageNumber)) 
		   dungeonData.StagesWon = stageNumber + 1;
    }

    public int GetWonStages(int dungeonId)
    {
        if(BattlesDict.ContainsKey(dungeonId))
            return BattlesDict[dungeonId].StagesWon;

        return 0;
    }

    public void Clear()
    {
        BattlesDict.Clear();
    }

    public static DungeonProgressData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;
        DungeonProgressData data = new DungeonProgressData();

        List<DungeonBattleProgressData> battles = DungeonBattleProgressData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "Battles", new ArrayList()));
        foreach (DungeonBattleProgressData battle in battles)
        {
            // A repeated DungeonId in the array makes Dictionary.Add throw ArgumentException.
            data.BattlesDict.Add(battle.DungeonId, battle);
        }
        return data;
    }
}
