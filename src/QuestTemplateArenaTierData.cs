/*
 * Holds one arena tier: the win count it covers and a prize read from the same Hashtable.
 * FromJsonArray returns null for input that is not an ArrayList, and otherwise keeps only the
 * elements FromJson could parse as Hashtables.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class QuestTemplateArenaTierData
{
    public string Id;
    public string QuestTemplateId;

    public int WinAmount;
    public ServerPrizeData ServerPrize;

    public QuestTemplateArenaTierData() { }


    public static List<QuestTemplateArenaTierData> FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList)) { return null; }
        ArrayList jsonArray = (ArrayList)jsonObj;
        List<QuestTemplateArenaTierData> result = new List<QuestTemplateArenaTierData>();
        for (int i = 0; i < jsonArray.Count; i++)
        {
            QuestTemplateArenaTierData instance = FromJson(jsonArray[i]);
            if (instance != null) { result.Add(instance); }
        }
        return result;
    }

    public static QuestTemplateArenaTierData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) { return null; }
        Hashtable ht = (Hashtable)jsonObj;
        // The prize is parsed from the tier object itself, not from a nested key, so its fields
        // sit beside Id and WinAmount.
        return new QuestTemplateArenaTierData {
            Id = MiniJSONUtils.GetString(ht, "Id", string.Empty),
            QuestTemplateId = MiniJSONUtils.GetString(ht, "QuestTemplateId", string.Empty),
            WinAmount = MiniJSONUtils.GetInt32(ht, "WinAmount", 0),
            ServerPrize = ServerPrizeData.FromJson(ht)
        };
    }

}
