/*
 * A BattleData for a quest battle, adding quest id, win count, difficulty and template, with fixed
 * values for the enemy id and squad.
 */
using System;
using System.Collections;

[Serializable]
public class QuestBattleData : BattleData {
    /// <summary>
    /// The new modifier hides a base member with the same name, so code holding a BattleData
    /// reference sees the base member, not this field.
    /// </summary>
    public new string questId;
    public int wonPlayCount;
    public QuestDifficultyType difficulty;
    public QuestTemplateData template;

    public QuestBattleData() {
    }

    public override string EnemyName {
        get {
            if (template != null)
                return template.Name;
            else
                return "Quest Enemy";
        }
    }
    public override string EnemyPlayerId {
        get {
            return string.Empty;
        }
    }
    public override SquadData EnemySquadData {
        get {
            // Returns a fresh empty squad on every call, so changes made to it are not kept.
            return new SquadData();
        }
    }

    #region Serialization
    public static QuestBattleData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        QuestBattleData data = new QuestBattleData();
        // Base fields are filled first. template is not read from JSON, so it stays null here and
        // EnemyName returns "Quest Enemy" until it is set.
        BattleData.SetBattleDataFromJson(data, json);
        data.questId = MiniJSONUtils.GetString(json, "questId", string.Empty);
        data.wonPlayCount = MiniJSONUtils.GetInt32(json, "wonPlayCount");
        data.difficulty = (QuestDifficultyType)MiniJSONUtils.GetInt32(json, "difficulty");
        return data;
    }
    #endregion
}
