/*
 * Holds one crusade reward: the difficulty it belongs to and a prize read from the same Hashtable.
 * FromJsonArray returns null for input that is not an ArrayList, and otherwise keeps only the
 * elements FromJson could parse as Hashtables.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class QuestTemplateCrusadeRewardData
{
    public string Id;
    public string QuestTemplateId;

    public QuestDifficultyType Difficulty;
    public ServerPrizeData ServerPrize;

    public QuestTemplateCrusadeRewardData() { }


    public static List<QuestTemplateCrusadeRewardData> FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList)) { return null; }
        ArrayList jsonArray = (ArrayList)jsonObj;
        List<QuestTemplateCrusadeRewardData> result = new List<QuestTemplateCrusadeRewardData>();
        for (int i = 0; i < jsonArray.Count; i++)
        {
            QuestTemplateCrusadeRewardData instance = FromJson(jsonArray[i]);
            if (instance != null) { result.Add(instance); }
        }
        return result;
    }

    public static QuestTemplateCrusadeRewardData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) { return null; }
        Hashtable ht = (Hashtable)jsonObj;
        // Difficulty is read as an integer and cast to the enum, so a missing key gives enum value
        // 0 and an out-of-range number passes through unchecked.
        return new QuestTemplateCrusadeRewardData {
            Id = MiniJSONUtils.GetString(ht, "Id", string.Empty),
            QuestTemplateId = MiniJSONUtils.GetString(ht, "QuestTemplateId", string.Empty),
            Difficulty = (QuestDifficultyType)MiniJSONUtils.GetInt32(ht, "Difficulty", 0),
            ServerPrize = ServerPrizeData.FromJson(ht)
        };
    }

}
