/*
 * Describes one dungeon stage as parsed from JSON, with its enemies in waves, map, costs and prize
 * sets, and works out its position and availability at runtime. The position is the stage's index
 * in its dungeon's Stages array, found by reference, so Dungeon must already be linked by
 * DungeonData.FromJson. Availability combines the dungeon's event window and use limit, the
 * player's recorded progress in DungeonProgressData, and the Repeatable flag. The two small prize
 * classes parse nested arrays: a stage has prize sets, and each set has a list of prizes that each
 * wrap a server prize.
 */
using System.Collections;
using System.Collections.Generic;

public class DungeonStageData
{
    public string Id;
    public string Name;
    public int RecommendedPowerRating;
    public int EnergyRequirement;
    public int PlayerHeroes;
    public string MapId;
    /// <summary>
    /// The outer list holds the waves in order; each inner list holds the heroes of one wave.
    /// </summary>
    public List<List<HeroData>> Waves;
    public string MiniBossAvatarId;
    public string MiniBossAttributeModifiers;
    public DungeonStageDataPrizesType PrizesType;
    public DungeonStagePrizeSetData[] PrizeSets;
    public bool Repeatable;

    /// <summary>
    /// Back-reference to the owning dungeon, set by DungeonData.FromJson rather than read from
    /// JSON.
    /// </summary>
    public DungeonData Dungeon;

    public int StageNumber
    {
        get
        {
            DungeonStageData[] stages = Dungeon.Stages;
            // IndexOf compares references, so this is the position of this exact instance. A stage
            // missing from the array gives -1, and a null array gives 0.
            return stages != null ? System.Array.IndexOf(stages, this) : 0;
        }
    }

    public bool Unlocked
    {
        get 
        {
            int now = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
            if (!Dungeon.CanBeUsed(now))
                return false;

            // Stage 0 needs no earlier win. Stage 3, for example, stays locked until progress
            // marks stage 2 as won, which means StagesWon is at least 3.
            if (StageNumber > 0 && !GameData.Instance.PlayerData.DungeonProgressData.GetStageWon(Dungeon.Id, StageNumber - 1))
                return false;

			// A stage that cannot be repeated locks again once it has been won.
			if(!Repeatable && Won)
				return false;

            return true;
        }
    }

    public bool Won
    {
        get {
            return GameData.Instance.PlayerData.DungeonProgressData.GetStageWon(Dungeon.Id, StageNumber);
        }
    }

    public DungeonStageData NextDungeonStageData
    {
        get
        {
            DungeonStageData[] stages = Dungeon.Stages;
            if (stages == null)
                return null;

            int i = System.Array.IndexOf(stages, this);
            // Returns null for the last stage or for a stage not found in the array; with four
            // stages, stage 3 has no next stage.
            if (i < 0 || i + 1 >= stages.Length)
                return null;

            return stages[i + 1];
        }
    }

    public static DungeonStageData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;

        DungeonStageData data = new DungeonStageData();
        data.Id = MiniJSONUtils.GetString(ht, "Id", string.Empty);
        data.Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
        data.RecommendedPowerRating = MiniJSONUtils.GetInt32(ht, "RecommendedPowerRating", 0);
        data.EnergyRequirement = MiniJSONUtils.GetInt32(ht, "EnergyRequirement", 0);
        data.PlayerHeroes = MiniJSONUtils.GetInt32(ht, "PlayerHeroes", 0);
        data.MapId = MiniJSONUtils.GetString(ht, "MapId", string.Empty);

        ArrayList waves = MiniJSONUtils.GetArrayList(ht, "Waves", new ArrayList());
        data.Waves = new List<List<HeroData>>();
        for (int i = 0; i < waves.Count; i++)
            data.Waves.Add(new List<HeroData>(HeroData.FromJsonArray(waves[i])));
        data.MiniBossAvatarId = MiniJSONUtils.GetString(ht, "MiniBossAvatarId", string.Empty);
        data.MiniBossAttributeModifiers = MiniJSONUtils.GetString(ht, "MiniBossAttributeModifiers", string.Empty);
        // The cast keeps any integer, whether or not it matches a named member of the enum.
        data.PrizesType = (DungeonStageDataPrizesType)MiniJSONUtils.GetInt32(ht, "PrizesType", 0);
        data.PrizeSets = DungeonStagePrizeSetData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "PrizeSets", new ArrayList()));
        data.Repeatable = MiniJSONUtils.GetBool(ht, "Repeatable", false);
        return data;
    }

    public static DungeonStageData[] FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList)) return null;

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<DungeonStageData> dataList = new List<DungeonStageData>();
        for (int i = 0; i < jsonArray.Count; ++i)
        {
            DungeonStageData data = FromJson(jsonArray[i]);
            if (data != null)
                dataList.Add(data);
        }

        return dataList.ToArray();
    }
}

public class DungeonStagePrizeData
{
    public ServerPrizeData Prize;

    public static DungeonStagePrizeData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;
        // A missing Prize key passes null to ServerPrizeData.FromJson.
        return new DungeonStagePrizeData() { Prize = ServerPrizeData.FromJson(MiniJSONUtils.GetJson(ht, "Prize", null)) };
    }

    public static DungeonStagePrizeData[] FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList)) return null;

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<DungeonStagePrizeData> dataList = new List<DungeonStagePrizeData>();
        for (int i = 0; i < jsonArray.Count; ++i)
        {
            DungeonStagePrizeData data = FromJson(jsonArray[i]);
            if (data != null)
                dataList.Add(data);
        }

        return dataList.ToArray();
    }
}

public class DungeonStagePrizeSetData
{
    public DungeonStagePrizeData[] Prizes;

    public static DungeonStagePrizeSetData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;
        // Prizes that are not hashtables are dropped from the set.
        return new DungeonStagePrizeSetData() { Prizes = DungeonStagePrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "Prizes", new ArrayList())) };
    }

    public static DungeonStagePrizeSetData[] FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList)) return null;

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<DungeonStagePrizeSetData> dataList = new List<DungeonStagePrizeSetData>();
        for (int i = 0; i < jsonArray.Count; ++i)
        {
            DungeonStagePrizeSetData data = FromJson(jsonArray[i]);
            if (data != null)
                dataList.Add(data);
        }

        return dataList.ToArray();
    }
}
