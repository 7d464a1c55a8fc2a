/*
 * Holds one rune's stored state and derives its display and price values by looking up master
 * lists by set, level, rarity and quality. All stats live in one runeStats list tagged by type;
 * MainStat, PrefixStat and SecondaryStats filter that list on each read. A rune comes from JSON
 * through FromJson and InitFromJson, from a main-stat entry through CreateRune, or from a template
 * string through BuildRunesTemplate. Clone produces a copy through CopyValues, and the level-up
 * queries compare the rarity table against the current rarity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TurnBattleSimulation;
using UnityEngine;

public class RuneData {
    /// <summary>
    /// Changed only by InitFromJson, CopyValues and SetId. A rune built by CreateRune keeps the
    /// default 0 until SetId is called.
    /// </summary>
    private int id;
    public int slot;
    public string runeSet; // id of RuneSet entity
    public int level;
    public int quality;
    public int initialRarity; // rarity when the rune was obtained
    public int rarity; // current rarity (may have increases after leveling up)
    /// <summary>
    /// InitFromJson replaces this list. RuneStat.FromJsonArray returns null for anything but an
    /// ArrayList, so a missing stats array leaves runeStats null.
    /// </summary>
    public List<RuneStat> runeStats = new List<RuneStat>();

    //----- Getters --------------------------------------------------------------------------------
    public int Id { get { return id; } }

    public RuneSetEntry SetParameters {
        get { return RuneSetMasterList.Instance.GetEntryById(runeSet); }
    }
    public RuneLevelEntry RuneLevelParameters {
        get { return RuneLevelsMasterList.Instance.GetEntryByLevel(level); }
    }
    /// <summary>
    /// A rune is at max level when the level table has no entry for level + 1.
    /// </summary>
    public bool IsMaxLevel {
        get { return RuneLevelsMasterList.Instance.GetEntryByLevel(level + 1) == null; }
    }
    public bool HasPrefix {
        get { return PrefixStat != null; }
    }
    public bool HasSecondaryStats {
        get { return SecondaryStats.Count > 0; }
    }

    /// <summary>
    /// Returns the first Main stat in list order, or null if there is none.
    /// </summary>
    public RuneStat MainStat {
        get {
            for (int i = 0; i < runeStats.Count; i++) {
                if (runeStats[i].type == RuneStatType.Main) {
                    return runeStats[i];
                }
            }
            return null;
        }
    }

    public RuneStat PrefixStat {
        get {
            for (int i = 0; i < runeStats.Count; i++) {
                if (runeStats[i].type == RuneStatType.Prefix) {
                    return runeStats[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Builds a new list on every read. Adding to or removing from it does not change the rune, but
    /// the RuneStat objects inside are the rune's own.
    /// </summary>
    public List<RuneStat> SecondaryStats {
        get {
            List<RuneStat> statsList = new List<RuneStat>();
            for (int i = 0; i < runeStats.Count; i++) {
                if (runeStats[i].type == RuneStatType.Secondary) {
                    statsList.Add(runeStats[i]);
                }
            }
            return statsList;
        }
    }
    public int SellPrice {
        get {
            RuneSellPriceEntry priceEntry = RuneSellPricesMasterList.Instance.GetEntryByRaritiesAndQuality(initialRarity, rarity, quality);
            if (priceEntry != null) {
                return priceEntry.SellPrice;
            }
            return 0;
        }
    }
    /// <summary>
    /// Scales the level's UnequipCost by a percent taken from GameConstants by quality, keeping 100
    /// when quality is past the table. Integer division truncates: cost 250 at 150 gives 375, while
    /// cost 5 at 30 gives 150 / 100 = 1.
    /// </summary>
    public int UnequipPrice {
        get {
            RuneLevelEntry levelParams = RuneLevelParameters;
            int percentAdjustment = 100;
            if (quality < GameConstants.RuneUnequipMultiplierByQuality.Length) {
                percentAdjustment = GameConstants.RuneUnequipMultiplierByQuality[quality];
            }
            if (levelParams != null) {
                return levelParams.UnequipCost * percentAdjustment / 100;
            }
            return 0;
        }
    }

    public void InitFromJson(Hashtable ht) {
        // Id falls back to -1 when the key is missing; the other integers fall back to 0.
        id = MiniJSONUtils.GetInt32(ht, "Id", -1);
        slot = MiniJSONUtils.GetInt32(ht, "Slot", 0);
        runeSet = MiniJSONUtils.GetString(ht, "RuneSet", string.Empty);
        level = MiniJSONUtils.GetInt32(ht, "Level", 0);
        quality = MiniJSONUtils.GetInt32(ht, "Quality", 0);
        runeStats = RuneStat.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "RuneStats", null));
        rarity = MiniJSONUtils.GetInt32(ht, "Rarity", 0);
        initialRarity = MiniJSONUtils.GetInt32(ht, "InitialRarity", 0);
    }

    public static RuneData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable)) {
            return null;
        }
        Hashtable ht = (Hashtable) jsonObj;
        RuneData returnRune = new RuneData();
        returnRune.InitFromJson(ht);
        return returnRune;
    }

    /// <summary>
    /// Elements that are not Hashtables are skipped. A non-array input gives null rather than an
    /// empty array.
    /// </summary>
    public static RuneData[] FromJsonArray(object jsonObj) {
        if (!(jsonObj is ArrayList)) {
            return null;
        }
        ArrayList ht = (ArrayList) jsonObj;
        List<RuneData> runes = new List<RuneData>();
        for (int i = 0; i < ht.Count; i++) {
            RuneData entry = FromJson(ht[i]);
            if (entry != null) {
                runes.Add(entry);
            }
        }
        return runes.ToArray();
    }

    /// <summary>
    /// The new rune keeps the field defaults for id, level and rarity (all 0). It gets one Main
    /// stat at a base percentage of 100.
    /// </summary>
    public static RuneData CreateRune(RuneMainStatEntry entry, string runeSet) {
        RuneData rune = new RuneData();
        rune.slot = entry.Slot;
        rune.quality = entry.Quality;
        rune.runeSet = runeSet;
        RuneStat stat = new RuneStat();
        stat.type = RuneStatType.Main;
        stat.entryId = entry.Id;
        stat.basePercentageValue = 100;
        rune.runeStats.Add(stat);
        return rune;
    }

    public RuneData Clone() {
        RuneData other = new RuneData();
        other.CopyValues(this);
        return other;
    }

    /// <summary>
    /// Stats are added as fresh RuneStat copies, so the two runes share no stat objects. Entries
    /// already in this rune's runeStats are kept, so calling this on a rune that already has stats
    /// makes the list longer.
    /// </summary>
    public void CopyValues(RuneData other) {
        id = other.Id;
        slot = other.slot;
        runeSet = other.runeSet;
        level = other.level;
        quality = other.quality;
        rarity = other.rarity;
        initialRarity = other.initialRarity;
        for (int i = 0; i < other.runeStats.Count; i++) {
            AddStat(other.runeStats[i]);
        }
    }

    public void SetId(int id) {
        this.id = id;
    }

    /// <summary>
    /// Only points the existing main stat at the new entry. A rune without a main stat is left
    /// unchanged.
    /// </summary>
    public void SetMainStat(RuneMainStatEntry entry) {
        RuneStat mainStat = MainStat;
        if (mainStat != null) {
            mainStat.entryId = entry.Id;
        }
    }

    /// <summary>
    /// Every stat is evaluated at this rune's level. Stats whose StatId resolves to empty give null
    /// and are left out.
    /// </summary>
    public List<RuneAttributeModifier> GetAllAttributesModifiers() {
        List<RuneAttributeModifier> attributeModifiers = new List<RuneAttributeModifier>();
        for (int i = 0; i < runeStats.Count; i++) {
            RuneAttributeModifier attrModifier = runeStats[i].GetAttributeModifier(level);
            if (attrModifier != null) {
                attributeModifiers.Add(attrModifier);
            }
        }
        return attributeModifiers;
    }

    /// <summary>
    /// Entries are separated by ';' and each has the form set_quality_cost. For example, "S_Q_2"
    /// looks up a level-0 main stat for cost 2 and quality "Q" in set "S". Each entry needs three
    /// '_' parts with a numeric third part, or the parsing throws. One unknown combination discards
    /// the whole template and returns an empty array.
    /// </summary>
    public static RuneData[] BuildRunesTemplate(string runesValuesString) {
        string[] strSlots = StringUtil.SplitStringArray(runesValuesString, ';');
        RuneData [] templateRunes = new RuneData[strSlots.Length];
        for (int i = 0; i < strSlots.Length; i++) {
            string s = strSlots[i];
            string [] split = s.Split(new char[] {'_'});
            string setId = split[0];
            string qualityStr = split[1];
            int cost = Convert.ToInt32(split[2]);
            int level = 0;
            RuneMainStatEntry templateMainStat = RuneMainStatsMasterList.Instance.GetEntryByParameters(cost, level, qualityStr);
            if (templateMainStat == null) {
                Debug.LogError("Invalid rune string " + s);
                return new RuneData[0];
            }
            RuneData entry = CreateRune(templateMainStat, setId);
            templateRunes[i] = entry;
        }
        return templateRunes;
    }

    private void AddStat(RuneStatType type, string entryId, int baseValue, bool isUpgraded, int upgradeValue) {
        RuneStat stat = new RuneStat();
        stat.type = type;
        stat.entryId = entryId;
        stat.basePercentageValue = baseValue;
        stat.isUpgraded = isUpgraded;
        stat.upgradePercentageValue = upgradeValue;
        runeStats.Add(stat);
    }

    private void AddStat(RuneStat stat) {
        AddStat(stat.type, stat.entryId, stat.basePercentageValue, stat.isUpgraded, stat.upgradePercentageValue);
    }

    /// <summary>
    /// Main stats always upgrade and prefixes never do. A secondary stat upgrades only if the next
    /// level has a rarity entry that does not raise rarity and the stat is one of this rune's own
    /// non-upgraded secondaries. That check compares by reference, so a stat taken from a clone
    /// never matches.
    /// </summary>
    public bool WillRuneStatUpgradeOnNextLevel(RuneStat stat) {
        if (stat.type == RuneStatType.Main) {
            return true;
        } else if (stat.type == RuneStatType.Prefix) {
            return false;
        } else if (stat.type == RuneStatType.Secondary) {
            RuneRarityEntry rarityAtNextLevel = RuneRarityMasterList.Instance.GetEntryByLevel(level + 1);
            if (rarityAtNextLevel == null) {
                return false;
            }
            if (rarityAtNextLevel.Rarity > rarity) {
                return false;
            }
            List<RuneStat> secStats = SecondaryStats;
            for (int i = 0; i < secStats.Count; i++) {
                if (!secStats[i].isUpgraded && System.Object.ReferenceEquals(secStats[i], stat)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The parameter hides the level field. For example, with rarity 2, a table rarity of 3 at the
    /// given level returns true; a missing entry returns false.
    /// </summary>
    public bool WillGainNewStatAtLevel(int level) {
        RuneRarityEntry rarityAtLevel = RuneRarityMasterList.Instance.GetEntryByLevel(level);
        if (rarityAtLevel == null) {
            return false;
        }
        return rarityAtLevel.Rarity > rarity;
    }
}

public class RuneAttributeModifier {
    public string attributeId;
    public int value;
    public AttributeModifierType modifierType;

    public RuneAttributeModifier(string attributeId, int value, AttributeModifierType modifierType) {
        this.attributeId = attributeId;
        this.value = value;
        this.modifierType = modifierType;
    }
}
