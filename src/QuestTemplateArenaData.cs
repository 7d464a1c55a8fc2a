/*
 * Parses an arena quest template from a Hashtable and builds scaled enemy waves for a given win
 * count. FromJson fills the shared template fields, reads up to ten wave strings through
 * BuildWaves, sums their enemy entries into ArenaWavesTotalEnemies and reads the tier list.
 * IncrementWavesDifficulty uses the last tier's WinAmount as the win cap. With more wins it takes
 * more enemies, growing from the first wave's size toward the total and trimming the last wave
 * taken, and it spreads extra enemy levels across the enemies taken.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class QuestTemplateArenaData : QuestTemplateData
{
    public int ArenaEnemyLevelPoints { get; protected set; }
    /// <summary>
    /// Sum of enemy entries over all ArenaWaves, computed in FromJson; it is the enemy count aimed
    /// at when wins reach the cap.
    /// </summary>
    public int ArenaWavesTotalEnemies;
    public EnemiesWave[] ArenaWaves { get; protected set; }
    public QuestTemplateArenaTierData[] Tiers;
    public HeroData[] ArenaEnemiesHeroes;

    public QuestTemplateArenaData() { }


    /// <summary>
    /// Returns the count of all parsed waves whatever wonCount is, while IncrementWavesDifficulty
    /// may return fewer waves for low win counts.
    /// </summary>
    public override int GetWavesCount(int wonCount)
    {
        return this.ArenaWaves.Length;
    }

    /// <summary>
    /// Returns the first tier in array order whose WinAmount is at least wonCount, so tiers are
    /// expected in ascending WinAmount. With WinAmount 3, 6 and 10, a wonCount of 7 or of 12 both
    /// give the third tier. An empty Tiers reaches index -1 and throws.
    /// </summary>
    public QuestTemplateArenaTierData GetArenaTierFromWonCount(int wonCount)
    {
        for (int i = 0; i < this.Tiers.Length; i++)
        {
            if (wonCount <= this.Tiers[i].WinAmount) { return this.Tiers[i]; }
        }
        return this.Tiers[this.Tiers.Length - 1];
    }

    /// <summary>
    /// Tiers are matched by reference, so only an object taken from this template's Tiers is found;
    /// the first tier or an unknown object gives null.
    /// </summary>
    public QuestTemplateArenaTierData GetPrevArenaTier(QuestTemplateArenaTierData tier)
    {
        for (int i = 0; i < this.Tiers.Length; i++)
        {
            if (tier == this.Tiers[i])
            {
                return i > 0 ? this.Tiers[i - 1] : null;
            }
        }
        return null;
    }

    public override int GetMaxWonCount()
    {
        // This value is both the clamp and the divisor in IncrementWavesDifficulty; 0 with no
        // tiers turns the scaling there off.
        return this.Tiers.Length > 0 ? this.Tiers[this.Tiers.Length - 1].WinAmount : 0;
    }

    public override EnemiesWave[] IncrementWavesDifficulty(int wonCount, QuestDifficultyType difficulty)
    {
        int enemyLevelInc = 0;
        int maxWonCount = this.GetMaxWonCount();
        int totalWaveEnemiesCount = this.ArenaWavesTotalEnemies;
        int addedEnemiesCount = 0;

        if (maxWonCount > 0)
        {
            // The level bonus grows linearly with wins, clamped at the cap and truncated. With
            // ArenaEnemyLevelPoints 20, cap 10 and wonCount 4, it is 4*20/10 = 8.
            enemyLevelInc = Math.Min(wonCount, maxWonCount) * this.ArenaEnemyLevelPoints / maxWonCount;
            if (this.ArenaWaves.Length > 0)
            {
                // The target count interpolates from the first wave's size toward the total. With
                // a first wave of 3, a total of 15, a cap of 10 and wonCount 4, it is 3 +
                // (60-3)/10 = 8. With wonCount 0, the result (-3)/10 truncates to 0, so it is 3.
                // With maxWonCount 0, the target stays at the full total.
                totalWaveEnemiesCount = this.ArenaWaves[0].Enemies.Values.Count + (Math.Min(wonCount, maxWonCount) * this.ArenaWavesTotalEnemies - this.ArenaWaves[0].Enemies.Values.Count) / maxWonCount;
            }
        }

        List<EnemiesWave> waves = new List<EnemiesWave>();

        if (this.ArenaWaves.Length > 0)
        {
            // The first wave is always taken whole, as a clone, whatever the target.
            waves.Add(this.ArenaWaves[0].Clone());
            addedEnemiesCount += this.ArenaWaves[0].Enemies.Values.Count;

            if (addedEnemiesCount < totalWaveEnemiesCount)
            {
                for (int i = 1; i < this.ArenaWaves.Length; i++)
                {
                    EnemiesWave wave = this.ArenaWaves[i].Clone();

                    // A wave that would overshoot loses trailing entries so the running total
                    // lands on the target. With 3 enemies added, a target of 8 and a next wave of
                    // 7, two entries are removed and 5 are kept.
                    if (addedEnemiesCount + wave.Enemies.Values.Count > totalWaveEnemiesCount)
                    {
                        int enemiesToRemove = addedEnemiesCount + wave.Enemies.Values.Count - totalWaveEnemiesCount;
                        for (int j = 0; j < enemiesToRemove; j++)
                        {
                            wave.Enemies.Values.RemoveAt(wave.Enemies.Values.Count - 1);
                        }
                    }

                    waves.Add(wave);
                    addedEnemiesCount += wave.Enemies.Values.Count;

                    // Once the target is met, later waves are left out of the result.
                    if (addedEnemiesCount >= totalWaveEnemiesCount)
                    {
                        break;
                    }
                }
            }
        }

        if (enemyLevelInc > 0 && addedEnemiesCount > 0)
        {
            int[] incArr = new int[addedEnemiesCount];
            // The bonus is split evenly and the remainder goes one level each to the first
            // enemies. 8 levels over 3 enemies give 3, 3 and 2.
            int inc = enemyLevelInc / addedEnemiesCount;
            for (int i = 0; i < addedEnemiesCount; i++)
            {
                incArr[i] = inc;
            }
            for (int i = 0; i < enemyLevelInc % addedEnemiesCount; i++)
            {
                incArr[i] += 1;
            }

            // Every raised level is capped at the Quality1 maximum from the level master list.
            int maxLevel = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(HeroQuality.Quality1);
            int incArrIndex = 0;
            // Enemies are walked in the same wave and entry order they were counted in, so
            // incArrIndex runs from 0 to addedEnemiesCount-1. Each entry is read, changed and
            // written back into the list.
            for (int i = 0; i < waves.Count; i++)
            {
                for (int j = 0; j < waves[i].Enemies.Values.Count; j++)
                {
                    KeyValue keyVal = waves[i].Enemies.Values[j];
                    keyVal.Value += incArr[incArrIndex];
                    keyVal.Value = Math.Min(keyVal.Value, maxLevel);
                    waves[i].Enemies.Values[j] = keyVal;
                    incArrIndex++;
                }
            }
        }

        return waves.ToArray();
    }


    /// <summary>
    /// Создаёт объект из json-объекта.
    /// </summary>
    /// <param name="jsonObj"> json-объект, содержащий параметры шаблона задания </param>
    /// <returns> объект с параметрами шаблона задания, преобразованный из json-объекта </returns>
    public static QuestTemplateArenaData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) { return null; }
        Hashtable ht = (Hashtable)jsonObj;

        QuestTemplateArenaData result = new QuestTemplateArenaData();

        QuestTemplateData.SetQuestTemplateDataFromJson(result, ht);

        result.ArenaEnemyLevelPoints = MiniJSONUtils.GetInt32(ht, "ArenaEnemyLevelPoints", 0);
        result.ArenaWaves = BuildWaves(ht);
        result.ArenaWavesTotalEnemies = 0;
        // Counted after BuildWaves, so only waves that yielded entries contribute.
        for (int i = 0; i < result.ArenaWaves.Length; i++)
        {
            result.ArenaWavesTotalEnemies += result.ArenaWaves[i].Enemies.Values.Count;
        }
        result.Tiers = QuestTemplateArenaTierData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "Tiers", new ArrayList())).ToArray();

        return result;
    }

    /// <summary>
    /// Reads the keys ArenaWave1 to ArenaWave10 and skips those whose parsed collection has no
    /// values. Each kept wave is built with the count of waves kept so far, so ArenaWave1 and
    /// ArenaWave3 alone give 0 and 1.
    /// </summary>
    private static EnemiesWave[] BuildWaves(Hashtable ht)
    {
        List<EnemiesWave> waves = new List<EnemiesWave>();
        for (int i = 1; i <= 10; i++)
        {
            KeyValueCollection kvcWave = KeyValueCollection.FromString(MiniJSONUtils.GetString(ht, "ArenaWave" + i.ToString(), string.Empty));
            if (kvcWave.Values.Count > 0)
            {
                EnemiesWave wave = new EnemiesWave(waves.Count, kvcWave);
                waves.Add(wave);
            }
        }
        return waves.ToArray();
    }

}
