using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Данные вопроса/задания на определённую игровую механику.
/// Привязывает шаблон и указывает тайминги взять/сдать задание.
/// </summary>
public class QuestData
{
    /// <summary>
    /// Seconds the client treats a quest as over before the server's EndTime, so a battle is not
    /// started on a quest the server is about to close.
    /// </summary>
    public const int CLIENT_EXPIRATION_AHEAD_OF_SERVER_TIME = 600; // 10 min

    public string Id;
    public string QuestTemplateId;

    public int StartTime;
    public int EndTime;

    public QuestTemplateData Template;


    public QuestData() { }

    public bool IsActive(int serverTime)
    {
        // Window is half-open: active from StartTime inclusive up to EndTime minus the 600 s
        // margin, exclusive.
        return serverTime >= this.StartTime && serverTime < (this.EndTime - CLIENT_EXPIRATION_AHEAD_OF_SERVER_TIME);
    }

    public int GetRemainingTime(int serverTime)
    {
        // Counts down to the early client cutoff, not to EndTime, and never goes below zero; with
        // EndTime 10000 and serverTime 9000 it returns 400.
        return Math.Max(this.EndTime - CLIENT_EXPIRATION_AHEAD_OF_SERVER_TIME - serverTime, 0);
    }


    /// <summary>
    /// Создаёт объект из json-объекта.
    /// </summary>
    /// <param name="jsonObj"> json-объект, содержащий параметры задания </param>
    /// <returns> объект с параметрами задания, преобразованный из json-объекта </returns>
    public static QuestData FromJson(object jsonObj)
    {
        // Anything other than a JSON object yields null rather than a partly filled quest.
        if (!(jsonObj is Hashtable)) { return null; }
        Hashtable ht = (Hashtable)jsonObj;
        return new QuestData {
            Id = MiniJSONUtils.GetString(ht, "Id", string.Empty),
            QuestTemplateId = MiniJSONUtils.GetString(ht, "QuestTemplateId", string.Empty),
            StartTime = MiniJSONUtils.GetInt32(ht, "StartTime", 0),
            EndTime = MiniJSONUtils.GetInt32(ht, "EndTime", 0),
            Template = QuestTemplateData.FromJsonAndQuestType(MiniJSONUtils.GetJson(ht, "Template", new Hashtable())),
        };
    }
}
