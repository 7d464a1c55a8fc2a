/*
 * Parses a crusade quest template and produces the enemy waves of the battle chosen by a win
 * count, raised by a per-difficulty level bonus. FromJson fills the shared template fields, then
 * three level bonuses, four reward lists and the battle list. The win count indexes Battles
 * directly, so GetMaxWonCount is the battle count and GetBattle clamps to the last battle.
 * IncrementWavesDifficulty clones that battle's waves, rewrites each enemy key into the id_quality
 * form and adds the bonus, capped at the Quality1 maximum level.
 */
using UnityEngine;
using System;
using System.Collections;

public class QuestTemplateCrusadeData : QuestTemplateData
{
    public int EnemyLevelsNormal, EnemyLevelsHard, EnemyLevelsNightmare;
    public QuestTemplateCrusadeRewardData[] RewardsEasy, RewardsNormal, RewardsHard, RewardsNightmare;
    public QuestTemplateCrusadeBattleData[] Battles;

    public QuestTemplateCrusadeData() { }


    public override int GetMaxWonCount()
    {
        return this.Battles.Length;
    }

    public override int GetWavesCount(int wonCount)
    {
        // Goes through GetBattle, so a wonCount past the last battle reports the last battle's
        // waves. An empty Battles throws.
        return this.GetBattle(wonCount).Waves.Length;
    }

    public override EnemiesWave[] IncrementWavesDifficulty(int wonCount, QuestDifficultyType difficulty)
    {
        int incrementEnemyLevel = this.GetEnemyLevelsIncrease(difficulty);
        int maxLevel = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(HeroQuality.Quality1);

        EnemiesWave[] battleWaves = this.GetBattle(wonCount).Waves;
        EnemiesWave[] result = new EnemiesWave[battleWaves.Length];

        for (int i = 0; i < battleWaves.Length; i++)
        {
            result[i] = battleWaves[i].Clone();
            KeyValueCollection enemies = result[i].Enemies;

            for (int j = 0; j < enemies.Values.Count; j++)
            {
                string heroId = enemies.Values[j].Key;
                int level = enemies.Values[j].Value;
                HeroQuality quality = HeroQuality.Quality1;

                // A key such as hero_2 is split into an id and a quality. A key with no
                // underscore, or one starting with it, keeps Quality1. int.Parse throws if the
                // part after the first underscore is not a number, and any part after a second
                // underscore is dropped.
                if (heroId.IndexOf('_') > 0)
                {
                    string[] heroIdSplitted = heroId.Split('_');
                    heroId = heroIdSplitted[0];
                    quality = (HeroQuality)int.Parse(heroIdSplitted[1]);
                }

                // With level 30, a Hard bonus of 5 and a max level of 60, the result is 35; level
                // 58 would be capped to 60.
                level += incrementEnemyLevel;
                level = Math.Min(level, maxLevel);

                KeyValue keyVal = enemies.Values[j];
                // Keys are always rewritten as id, underscore and the integer quality, so a plain
                // key gains the Quality1 suffix.
                keyVal.Key = heroId + "_" + (int)quality;
                keyVal.Value = level;
                enemies.Values[j] = keyVal;
            }
        }

        return result;
    }

    /// <summary>
    /// Easy and any unlisted difficulty add no levels.
    /// </summary>
    public int GetEnemyLevelsIncrease(QuestDifficultyType difficulty)
    {
        switch (difficulty)
        {
            case QuestDifficultyType.Easy: return 0;
            case QuestDifficultyType.Normal: return this.EnemyLevelsNormal;
            case QuestDifficultyType.Hard: return this.EnemyLevelsHard;
            case QuestDifficultyType.Nightmare: return this.EnemyLevelsNightmare;
            default: return 0;
        }
    }

    public QuestTemplateCrusadeBattleData GetBattle(int wonCount)
    {
        // A wonCount of 0 picks the first battle, and a wonCount at or past the battle count picks
        // the last. A negative wonCount or an empty Battles throws.
        return wonCount < this.Battles.Length ? this.Battles[wonCount] : this.Battles[this.Battles.Length - 1];
    }

    /// <summary>
    /// Battles are matched by reference, so the first battle or an object not in Battles gives
    /// null.
    /// </summary>
    public QuestTemplateCrusadeBattleData GetPrevBattle(QuestTemplateCrusadeBattleData battle)
    {
        for (int i = 0; i < this.Battles.Length; i++)
        {
            if (battle == this.Battles[i])
            {
                return i > 0 ? this.Battles[i - 1] : null;
            }
        }
        return null;
    }

    public QuestTemplateCrusadeRewardData[] GetRewards(QuestDifficultyType difficulty)
    {
        switch (difficulty)
        {
            case QuestDifficultyType.Easy: return this.RewardsEasy;
            case QuestDifficultyType.Normal: return this.RewardsNormal;
            case QuestDifficultyType.Hard: return this.RewardsHard;
            case QuestDifficultyType.Nightmare: return this.RewardsNightmare;
        }
        // Unlisted difficulties get a new empty array, not null.
        return new QuestTemplateCrusadeRewardData[0];
    }

    /// <summary>
    /// Создаёт объект из json-объекта.
    /// </summary>
    /// <param name="jsonObj"> json-объект, содержащий параметры шаблона задания </param>
    /// <returns> объект с параметрами шаблона задания, преобразованный из json-объекта </returns>
    public static QuestTemplateCrusadeData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) { return null; }
        Hashtable ht = (Hashtable)jsonObj;

        QuestTemplateCrusadeData result = new QuestTemplateCrusadeData();

        QuestTemplateData.SetQuestTemplateDataFromJson(result, ht);

        result.EnemyLevelsNormal = MiniJSONUtils.GetInt32(ht, "EnemyLevelsNormal", 0);
        result.EnemyLevelsHard = MiniJSONUtils.GetInt32(ht, "EnemyLevelsHard", 0);
        result.EnemyLevelsNightmare = MiniJSONUtils.GetInt32(ht, "EnemyLevelsNightmare", 0);
        // Missing keys default to empty ArrayLists, so these arrays come out empty rather than
        // null.
        result.RewardsEasy = QuestTemplateCrusadeRewardData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "RewardsEasy", new ArrayList())).ToArray();
        result.RewardsNormal = QuestTemplateCrusadeRewardData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "RewardsNormal", new ArrayList())).ToArray();
        result.RewardsHard = QuestTemplateCrusadeRewardData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "RewardsHard", new ArrayList())).ToArray();
        result.RewardsNightmare = QuestTemplateCrusadeRewardData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "RewardsNightmare", new ArrayList())).ToArray();
        result.Battles = QuestTemplateCrusadeBattleData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "Battles", new ArrayList())).ToArray();

        return result;
    }

}
