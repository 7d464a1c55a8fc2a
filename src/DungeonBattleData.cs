/*
 * Holds the data for a battle against a dungeon stage, and how many stages of each dungeon the
 * player has won, both read from parsed JSON hashtables. DungeonBattleData.FromJson fills the
 * shared battle fields first, then the dungeon id and stage number. The stage object is not read
 * from JSON and has to be assigned before EnemySquadData is first read. DungeonBattleProgressData
 * records one dungeon's progress as a count of leading stages won, and DungeonProgressData loads
 * its entries through this array parser.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class DungeonBattleData : BattleData
{
    public int dungeonId;
    public int stageNumber;
    public DungeonStageData stage;
    /// <summary>
    /// Built lazily by EnemySquadData and then cached; it stays null until that getter first runs.
    /// </summary>
    private SquadData squad;

    public override string EnemyName
    {
        get
        {
            return "Dungeon Enemy";
        }
    }

    public override string EnemyPlayerId
    {
        get
        {
            return String.Empty;
        }
    }

    public override SquadData EnemySquadData
    {
        get
        {
            // Built only once, so later changes to stage or its waves do not reach a squad that
            // already exists. Every hero of every wave goes into one squad, wave by wave in order:
            // two waves of three heroes give six heroes.
            if (squad == null)
            {
                squad = new SquadData();
                squad.PlayerId = stage.Name;
                squad.Name = stage.Name;
                foreach (List<HeroData> wave in stage.Waves)
                {
                    foreach (HeroData hd in wave)
                        squad.AddHero(hd, false, String.Empty);
                }
            }
            return squad;
        }
    }

    public static DungeonBattleData FromJson(object jsonObj)
    {
        // Anything other than a Hashtable, null included, gives null rather than an exception.
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;

        DungeonBattleData battleData = new DungeonBattleData();
        BattleData.SetBattleDataFromJson(battleData, ht);

        battleData.dungeonId = MiniJSONUtils.GetInt32(ht, "dungeonId", 0);
        battleData.stageNumber = MiniJSONUtils.GetInt32(ht, "stageNumber", 0);
        return battleData;
    }
}

public class DungeonBattleProgressData
{
    public int DungeonId = 0;
    /// <summary>
    /// Number of stages won counting up from stage 0; DungeonProgressData treats stage n as won
    /// when this is greater than n.
    /// </summary>
    public int StagesWon = 0;

    public static DungeonBattleProgressData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;

        DungeonBattleProgressData battleProgressData = new DungeonBattleProgressData();
        battleProgressData.DungeonId = MiniJSONUtils.GetInt32(ht, "DungeonId", 0);
        battleProgressData.StagesWon = MiniJSONUtils.GetInt32(ht, "StagesWon", 0);
        return battleProgressData;
    }

    public static List<DungeonBattleProgressData> FromJsonArray(ArrayList jsonArray)
    {
        List<DungeonBattleProgressData> dataArray = new List<DungeonBattleProgressData>();
        // Entries that are not hashtables are skipped, so the result can be shorter than the
        // input.
        foreach (object jsonValue in jsonArray)
        {
            DungeonBattleProgressData data = FromJson(jsonValue);
            if (data != null)
                dataArray.Add(data);
        }
        return dataArray;
    }
}
