/*
 * Describes one crusade battle: its number, whether it grants a reward, and up to ten enemy waves.
 * FromJsonArray turns each Hashtable element into a battle through FromJson and skips the others,
 * returning null when the input is not an ArrayList. FromJson reads the scalar fields with
 * defaults and calls BuildWaves, which collects waves from the keys Wave1 to Wave10.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class QuestTemplateCrusadeBattleData
{
    public string Id;
    public string QuestTemplateId;

    public int BattleNumber;
    public EnemiesWave[] Waves { get; protected set; }
    public bool HasReward;

    public QuestTemplateCrusadeBattleData() { }


    public static List<QuestTemplateCrusadeBattleData> FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList)) { return null; }
        ArrayList jsonArray = (ArrayList)jsonObj;
        List<QuestTemplateCrusadeBattleData> result = new List<QuestTemplateCrusadeBattleData>();
        for (int i = 0; i < jsonArray.Count; i++)
        {
            QuestTemplateCrusadeBattleData instance = FromJson(jsonArray[i]);
            if (instance != null) { result.Add(instance); }
        }
        return result;
    }

    public static QuestTemplateCrusadeBattleData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) { return null; }
        Hashtable ht = (Hashtable)jsonObj;
        return new QuestTemplateCrusadeBattleData {
            Id = MiniJSONUtils.GetString(ht, "Id", string.Empty),
            QuestTemplateId = MiniJSONUtils.GetString(ht, "QuestTemplateId", string.Empty),
            BattleNumber = MiniJSONUtils.GetInt32(ht, "BattleNumber", 0),
            HasReward = MiniJSONUtils.GetBool(ht, "HasReward", false),
            Waves = BuildWaves(ht)
        };
    }

    /// <summary>
    /// Keys whose parsed collection has no values are skipped. Each kept wave is built with the
    /// count of waves kept so far, so Wave1 and Wave3 alone give waves built with 0 and 1.
    /// </summary>
    private static EnemiesWave[] BuildWaves(Hashtable ht)
    {
        List<EnemiesWave> waves = new List<EnemiesWave>();
        for (int i = 1; i <= 10; i++)
        {
            KeyValueCollection kvcWave = KeyValueCollection.FromString(MiniJSONUtils.GetString(ht, "Wave" + i.ToString(), string.Empty));
            if (kvcWave.Values.Count > 0)
            {
                EnemiesWave wave = new EnemiesWave(waves.Count, kvcWave);
                waves.Add(wave);
            }
        }
        return waves.ToArray();
    }

}
