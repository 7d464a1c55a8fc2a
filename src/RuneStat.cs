/*
 * Describes one rune stat whose entryId points into one of three master lists, chosen by type:
 * main, prefix or secondary. StatId, ModifierType and GetValue each repeat that lookup.
 * GetAttributeModifier combines them into a RuneAttributeModifier for RuneData. An entry that
 * cannot be found logs an error and falls back to the empty string, Value or 0.
 */
using System.Collections;
using System.Collections.Generic;
using TurnBattleSimulation;
using UnityEngine;

public class RuneStat {
    public RuneStatType type;
    public string entryId;
    public int basePercentageValue;
    public bool isUpgraded;
    public int upgradePercentageValue;

    /// <summary>
    /// The stat id comes from whichever master list matches type. An unknown entry or an unhandled
    /// type logs an error and gives the empty string, which GetAttributeModifier treats as "no
    /// modifier".
    /// </summary>
    public string StatId {
        get {
            switch (type) {
                case RuneStatType.Main: {
                    RuneMainStatEntry mainStat = RuneMainStatsMasterList.Instance.GetEntryById(entryId);
                    if (mainStat != null) {
                        return mainStat.StatId;
                    }
                    break;
                }
                case RuneStatType.Prefix: {
                    RunePrefixStatEntry prefix = RunePrefixStatMasterList.Instance.GetEntryById(entryId);
                    if (prefix != null) {
                        return prefix.StatId;
                    }
                    break;
                }
                case RuneStatType.Secondary: {
                    RuneSecondaryStatEntry secondary = RuneSecondaryStatMasterList.Instance.GetEntryById(entryId);
                    if (secondary != null) {
                        return secondary.StatId;
                    }
                    break;
                }
            }
            Debug.LogError("Invalid rune stat id of entry " + entryId);
            return string.Empty;
        }
    }

    /// <summary>
    /// Falls back to Value, after logging, when the entry cannot be found.
    /// </summary>
    public RuneStatModifierType ModifierType {
        get {
            switch (type) {
                case RuneStatType.Main: {
                    RuneMainStatEntry mainStat = RuneMainStatsMasterList.Instance.GetEntryById(entryId);
                    if (mainStat != null) {
                        return mainStat.ModifierType;
                    }
                    break;
                }
                case RuneStatType.Prefix: {
                    RunePrefixStatEntry prefix = RunePrefixStatMasterList.Instance.GetEntryById(entryId);
                    if (prefix != null) {
                        return prefix.ModifierType;
                    }
                    break;
                }
                case RuneStatType.Secondary: {
                    RuneSecondaryStatEntry secondary = RuneSecondaryStatMasterList.Instance.GetEntryById(entryId);
                    if (secondary != null) {
                        return secondary.ModifierType;
                    }
                    break;
                }
            }
            Debug.LogError("Invalid rune modifier type of entry " + entryId);
            return RuneStatModifierType.Value;
        }
    }

    /// <summary>
    /// Only main stats depend on the rune level. Prefixes scale by basePercentageValue alone, and
    /// secondaries also use upgradePercentageValue when isUpgraded is set. A lookup failure logs an
    /// error and gives 0.
    /// </summary>
    public int GetValue(int runeLevel) {
        switch (type) {
            case RuneStatType.Main: {
                RuneMainStatEntry mainStat = RuneMainStatsMasterList.Instance.GetEntryById(entryId);
                if (mainStat != null) {
                    return mainStat.GetValueByLevel(runeLevel);
                }
                break;
            }
            case RuneStatType.Prefix: {
                RunePrefixStatEntry prefix = RunePrefixStatMasterList.Instance.GetEntryById(entryId);
                if (prefix != null) {
                    return prefix.GetValue(basePercentageValue);
                }
                break;
            }
            case RuneStatType.Secondary: {
                RuneSecondaryStatEntry secondary = RuneSecondaryStatMasterList.Instance.GetEntryById(entryId);
                if (secondary != null) {
                    return secondary.GetValue(basePercentageValue, upgradePercentageValue, isUpgraded);
                }
                break;
            }
        }
        Debug.LogError("Invalid rune value of entry " + entryId);
        return 0;
    }

    /// <summary>
    /// StatId is read twice, so its lookup runs twice. The modifier type is converted by its
    /// underlying number, so the two enums must keep matching values.
    /// </summary>
    public RuneAttributeModifier GetAttributeModifier(int runeLevel) {
        if (string.IsNullOrEmpty(StatId)) {
            return null;
        }
        return new RuneAttributeModifier(StatId, GetValue(runeLevel), (AttributeModifierType) ModifierType);
    }

    /// <summary>
    /// Missing keys fall back to the defaults given here. Type is cast from an integer without a
    /// range check.
    /// </summary>
    public static RuneStat FromJson(object jsonObject) {
        if (!(jsonObject is Hashtable)) {
            return null;
        }
        Hashtable ht = (Hashtable) jsonObject;
        RuneStat stat = new RuneStat();
        stat.type = (RuneStatType)MiniJSONUtils.GetInt32(ht, "Type", 0);
        stat.entryId = MiniJSONUtils.GetString(ht, "EntryId", string.Empty);
        stat.basePercentageValue = MiniJSONUtils.GetInt32(ht, "BasePercentageValue", 0);
        stat.isUpgraded = MiniJSONUtils.GetBool(ht, "IsUpgraded", false);
        stat.upgradePercentageValue = MiniJSONUtils.GetInt32(ht, "UpgradePercentageValue", 0);
        return stat;
    }

    /// <summary>
    /// Returns null for anything but an ArrayList. Elements that are not Hashtables are dropped.
    /// </summary>
    public static List<RuneStat> FromJsonArray(object jsonObj) {
        if (!(jsonObj is ArrayList)) {
            return null;
        }
        ArrayList ht = (ArrayList) jsonObj;
        List<RuneStat> stats = new List<RuneStat>();
        for (int i = 0; i < ht.Count; i++) {
            RuneStat entry = FromJson(ht[i]);
            if (entry != null) {
                stats.Add(entry);
            }
        }
        return stats;
    }
}
