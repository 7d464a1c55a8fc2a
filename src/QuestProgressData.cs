using System.Collections;
using UnityEngine;

/// <summary>
/// Данные прогресса игрока в текущем квесте.
/// </summary>
public class QuestProgressData
{
    /// <summary>
    /// Holds progress for one quest and one difficulty only; a different pair resets it.
    /// </summary>
    private string Id;
    private int WonCount;

    private QuestDifficultyType Difficulty;

    public QuestProgressData() { }

    public string DebugId { get { return this.Id; } }
    public int DebugWonCount { get { return this.WonCount; } }


    public void IncrementWonCount(string questId, QuestDifficultyType difficulty, int val)
    {
        // Wins accumulate only while both quest id and difficulty match; otherwise progress
        // restarts at val for the new pair.
        if (this.Id == questId && this.Difficulty == difficulty)
        {
            this.WonCount += val;
        }
        else
        {
            this.Id = questId;
            this.Difficulty = difficulty;
            this.WonCount = val;
        }
    }

    /// <summary>
    /// Stores the quest id, difficulty and win count, so a later lookup with the same pair matches.
    /// </summary>
    public void SetWonCount(string questId, QuestDifficultyType difficulty, int val)
    {
        this.Id = questId;
        this.Difficulty = difficulty;
        this.WonCount = val;
    }

    public int GetWonCount(string questId, QuestDifficultyType difficulty)
    {
        if (this.Id == questId && this.Difficulty == difficulty)
        {
            return this.WonCount;
        }
        // Progress belongs to another quest or difficulty, so it counts as no wins.
        return 0;
    }

    public QuestDifficultyType GetDifficulty(string questId)
    {
        if (this.Id == questId)
        {
            return Difficulty;
        }
        // Unknown quests default to the easiest difficulty.
        return QuestDifficultyType.Easy;
    }


    /// <summary>
    /// Создаёт объект из json-объекта.
    /// </summary>
    /// <param name="jsonObj"> json-объект, содержащий прогресс задания </param>
    /// <returns> объект с прогрессом задания, преобразованный из json-объекта </returns>
    public static QuestProgressData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) { return null; }
        Hashtable ht = (Hashtable)jsonObj;
        return new QuestProgressData
        {
            Id = MiniJSONUtils.GetString(ht, "Id", "0"),
            WonCount = MiniJSONUtils.GetInt32(ht, "WonCount", 0),
            Difficulty = (QuestDifficultyType)MiniJSONUtils.GetInt32(ht, "Difficulty", 0)
        };
    }

}
