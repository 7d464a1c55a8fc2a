/*
 * Builds dungeon definitions from parsed JSON. Each dungeon carries the shared event fields (id,
 * time window, use limit) plus a name, an icon and an ordered array of stages. After the stages
 * are parsed, each one gets a reference back to its dungeon, which the stage's number, won and
 * unlocked checks depend on.
 */
using System.Collections;
using System.Collections.Generic;

public class DungeonData : EventData
{
    public string DungeonName;
    public string DungeonIcon;
    public DungeonStageData[] Stages;

    public static DungeonData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;

        DungeonData data = new DungeonData();
        data.InitFromJson(ht);
        data.DungeonName = MiniJSONUtils.GetString(ht, "DungeonName", string.Empty);
        data.DungeonIcon = MiniJSONUtils.GetString(ht, "DungeonIcon", string.Empty);
        data.Stages = DungeonStageData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "Stages", new ArrayList()));
        // This back-link has to be set here, because the stage getters dereference Dungeon and
        // would throw without it.
        foreach (DungeonStageData stage in data.Stages)
            stage.Dungeon = data;
        return data;
    }

    public static DungeonData[] FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList)) return null;

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<DungeonData> dataList = new List<DungeonData>();
        for (int i = 0; i < jsonArray.Count; ++i)
        {
            // Non-hashtable entries are dropped, so indices in the result need not match indices
            // in the JSON.
            DungeonData data = FromJson(jsonArray[i]);
            if (data != null)
                dataList.Add(data);
        }

        return dataList.ToArray();
    }
}
