/*
 * Holds a quest template read from parsed JSON and answers three questions about it: which enemy
 * heroes it fields, which bonus it grants, and whether a squad meets its requirements.
 * FromJsonAndQuestType reads QuestType and hands the table to the Arena or Crusade subclass
 * parser, while SetQuestTemplateDataFromJson fills the fields that every template shares. The wave
 * methods are virtual and their base versions yield no waves, so GetEnemies returns an empty list
 * unless IncrementWavesDifficulty is overridden. Each of the two requirement slots is checked by
 * ValidateRequirement, which uses ValidateFilterNumber for level and count checks and
 * ValidateFilterList for id and tag checks; DescribeRequirement turns the same slot into text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TurnBattleSimulation;
using UnityEngine;

public class QuestTemplateData {
    public string Id;
    public string Name;
    public string Description;
    public QuestType QuestType;
    public string Icon;
    public string IconGroup;
    public QuestUseEnergyType UseEnegyType;
    public int PlayerHeroes;
    public string BonusAttributeModifierAvatarId;
    public string BonusAttributeModifierId;
    public int BonusAttributeModifierPercent;
    public int BonusGearDropChance;
    public int BonusBoostDropChance;
    public int BonusGemDropChance;
    /// <summary>
    /// First of two requirement slots. A slot's type, filter, id list and amount are always passed
    /// together to ValidateRequirement and DescribeRequirement.
    /// </summary>
    public QuestRequirementType RequirementType1;
    public QuestRequirementFilterType RequirementFilter1;
    public string RequirementId1;
    public int RequirementAmount1;
    public string RequirementDescription1;
    public QuestRequirementType RequirementType2;
    public QuestRequirementFilterType RequirementFilter2;
    public string RequirementId2;
    public int RequirementAmount2;
    public string RequirementDescription2;

    /// <summary>
    /// The base template returns 0; subclasses may override this virtual method.
    /// </summary>
    virtual public int GetMaxWonCount() {
        return 0;
    }

    /// <summary>
    /// Concatenates the heroes of each wave returned by IncrementWavesDifficulty, first wave first.
    /// With the base IncrementWavesDifficulty there are no waves, so the list comes back empty.
    /// </summary>
    public List<HeroData> GetEnemies(int wonPlayCount, QuestDifficultyType difficulty) {
        List<HeroData> heroDataList = new List<HeroData>();
        EnemiesWave[] wavesData = IncrementWavesDifficulty(wonPlayCount, difficulty);
        for (int i = 0; i < wavesData.Length; i++) {
            heroDataList.AddRange(wavesData[i].GetHeroes());
        }
        return heroDataList;
    }

    virtual public int GetWavesCount(int wonCount) {
        return 1;
    }

    /// <summary>
    /// The base version returns an empty array rather than null, so GetEnemies can loop over it
    /// without a null check.
    /// </summary>
    virtual public EnemiesWave [] IncrementWavesDifficulty(int wonCount, QuestDifficultyType difficulty) {
        return new EnemiesWave[0];
    }

    /// <summary>
    /// Each key falls back to the default passed here (the empty string or 0) when it is missing.
    /// Integers are cast straight to the enum types, so a number with no matching enum member
    /// becomes an undefined enum value rather than an error.
    /// </summary>
    protected static void SetQuestTemplateDataFromJson(QuestTemplateData templateData, Hashtable ht) {
        templateData.Id = MiniJSONUtils.GetString(ht, "Id", string.Empty);
        templateData.Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
        templateData.Description = MiniJSONUtils.GetString(ht, "Description", string.Empty);
        templateData.QuestType = (QuestType)MiniJSONUtils.GetInt32(ht, "QuestType", 0);
        templateData.Icon = MiniJSONUtils.GetString(ht, "Icon", string.Empty);
        templateData.IconGroup = MiniJSONUtils.GetString(ht, "IconGroup", string.Empty);
        templateData.UseEnegyType = (QuestUseEnergyType)MiniJSONUtils.GetInt32(ht, "UseEnegyType", 0);
        templateData.PlayerHeroes = MiniJSONUtils.GetInt32(ht, "PlayerHeroes", 0);
        templateData.RequirementType1 = (QuestRequirementType)MiniJSONUtils.GetInt32(ht, "RequirementType1", 0);
        templateData.RequirementFilter1 = (QuestRequirementFilterType)MiniJSONUtils.GetInt32(ht, "RequirementFilter1", 0);
        templateData.RequirementId1 = MiniJSONUtils.GetString(ht, "RequirementId1", string.Empty);
        templateData.RequirementAmount1 = MiniJSONUtils.GetInt32(ht, "RequirementAmount1", 0);
        templateData.RequirementDescription1 = MiniJSONUtils.GetString(ht, "RequirementDescription1", string.Empty);
        templateData.RequirementType2 = (QuestRequirementType)MiniJSONUtils.GetInt32(ht, "RequirementType2", 0);
        templateData.RequirementFilter2 = (QuestRequirementFilterType)MiniJSONUtils.GetInt32(ht, "RequirementFilter2", 0);
        templateData.RequirementId2 = MiniJSONUtils.GetString(ht, "RequirementId2", string.Empty);
        templateData.RequirementAmount2 = MiniJSONUtils.GetInt32(ht, "RequirementAmount2", 0);
        templateData.RequirementDescription2 = MiniJSONUtils.GetString(ht, "RequirementDescription2", string.Empty);
        templateData.BonusAttributeModifierAvatarId = MiniJSONUtils.GetString(ht, "BonusAttributeModifierAvatarId", string.Empty);
        templateData.BonusAttributeModifierId = MiniJSONUtils.GetString(ht, "BonusAttributeModifierId", string.Empty);
        templateData.BonusAttributeModifierPercent = MiniJSONUtils.GetInt32(ht, "BonusAttributeModifierPercent", 0);
        templateData.BonusBoostDropChance = MiniJSONUtils.GetInt32(ht, "BonusBoostDropChance", 0);
        templateData.BonusGearDropChance = MiniJSONUtils.GetInt32(ht, "BonusGearDropChance", 0);
        templateData.BonusGemDropChance = MiniJSONUtils.GetInt32(ht, "BonusGemDropChance", 0);
    }

    /// <summary>
    /// Reads QuestType once here to choose the parser; the subclass parser receives the same
    /// object. A non-Hashtable input, or any QuestType other than Arena or Crusade, yields null.
    /// </summary>
    public static QuestTemplateData FromJsonAndQuestType(object jsonObj) {
        if (!(jsonObj is Hashtable)) {
            return null;
        }
        Hashtable ht = (Hashtable) jsonObj;
        QuestType questType = (QuestType)MiniJSONUtils.GetInt32(ht, "QuestType", 0);
        switch (questType) {
            case QuestType.Arena: {
                return QuestTemplateArenaData.FromJson(jsonObj);
            }
            case QuestType.Crusade: {
                return QuestTemplateCrusadeData.FromJson(jsonObj);
            }
            default: {
                return null;
            }
        }
    }

    /// <summary>
    /// Only Arena and Crusade have a screen transition. Any other QuestType does nothing here.
    /// </summary>
    public void GoQuestScreen(BattleResultDataType lastResult = BattleResultDataType.None, int lastWonCount = 0) {
        switch (QuestType) {
            case QuestType.Arena:
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoQuestArena", true);
                break;
            case QuestType.Crusade:
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoQuestCrusade", true);
                break;
        }
    }

    /// <summary>
    /// Only the first matching bonus is described, in this order: boost, gear, gem, then attribute.
    /// For example, BonusBoostDropChance 10 with BonusGemDropChance 5 gives "Boost drop chance
    /// +10%" and the gem bonus is not mentioned.
    /// </summary>
    public string GetBonusDescription() {
        string shortDescription = string.Empty;
        if (BonusBoostDropChance > 0) {
            shortDescription = "Boost drop chance +" + BonusBoostDropChance + "%";
        } else if (BonusGearDropChance > 0) {
            shortDescription = "Gear drop chance +" + BonusGearDropChance + "%";
        } else if (BonusGemDropChance > 0) {
            shortDescription = "Gem drop chance +" + BonusGemDropChance + "%";
        } else if (String.IsNullOrEmpty(BonusAttributeModifierAvatarId) && !String.IsNullOrEmpty(BonusAttributeModifierId) && BonusAttributeModifierPercent > 0) {
            shortDescription = AttributeMasterList.GetAttributeDescription(BonusAttributeModifierId) + " +" + BonusAttributeModifierPercent + "%";
        } else if (!String.IsNullOrEmpty(BonusAttributeModifierAvatarId) && !String.IsNullOrEmpty(BonusAttributeModifierId) && BonusAttributeModifierPercent > 0) {
            // If the avatar id is not found, this branch falls through and the method returns the
            // empty string, not the general attribute text.
            var entry = AvatarMasterList.Instance.GetEntryById(BonusAttributeModifierAvatarId);
            if (entry != null) {
                return entry.Name + " " + AttributeMasterList.GetAttributeDescription(BonusAttributeModifierId) + " +" + BonusAttributeModifierPercent + "%";
            }
        }
        return shortDescription;
    }

    public bool HasAttributeModifierForHero(HeroData hero) {
        return false;
    }

    public AttributeModifier GetAttributeModifer() {
        return null;
    }

    /// <summary>
    /// Both slots must pass. The &amp;&amp; stops early, so the second slot is not checked when the
    /// first one fails. A slot whose type ValidateRequirement does not handle counts as passing.
    /// </summary>
    public bool ValidateRequirements(PlayerData playerData, SquadData squadData) {
        return ValidateRequirement(RequirementType1, RequirementFilter1, RequirementId1, RequirementAmount1, playerData, squadData) &&
               ValidateRequirement(RequirementType2, RequirementFilter2, RequirementId2, RequirementAmount2, playerData, squadData);
    }

    /// <summary>
    /// Level and count requirements read as a comparison. For example, HeroesLevel with AboveEqual
    /// and 10 gives "Heroes Level &gt;= 10". Ids and tags read as a minimum for Include and a
    /// maximum for Exclude.
    /// </summary>
    public static string DescribeRequirement(QuestRequirementType reqType, QuestRequirementFilterType reqFilterType, string reqId, int reqAmount) {
        switch (reqType) {
            case QuestRequirementType.HeroesLevel: {
                return "Heroes Level " + DescribeFilter(reqFilterType) + " " + reqAmount;
            }
            case QuestRequirementType.HeroesCount: {
                return "Heroes Count " + DescribeFilter(reqFilterType) + " " + reqAmount;
            }
            case QuestRequirementType.HeoresIds: {
                if (reqFilterType == QuestRequirementFilterType.Include) {
                    return "Must have at least " + reqAmount + " of " + DescribeHeroesIds(reqId);
                } else if (reqFilterType == QuestRequirementFilterType.Exclude) {
                    return "Can't have more than " + reqAmount + " of " + DescribeHeroesIds(reqId);
                } else {
                    // Ids and tags accept only Include or Exclude. Any other filter logs an error,
                    // and the method returns the empty string after the switch.
                    Debug.LogError("FilterType must be Include / Exclude for HeroesIds");
                }
                break;
            }
            case QuestRequirementType.HeroesTags: {
                if (reqFilterType == QuestRequirementFilterType.Include) {
                    return "Must have at least " + reqAmount + " of " + DescribeHeroesTags(reqId);
                } else if (reqFilterType == QuestRequirementFilterType.Exclude) {
                    return "Can't have more than " + reqAmount + " of " + DescribeHeroesTags(reqId);
                } else {
                    Debug.LogError("FilterType must be Include / Exclude for HeroesTags");
                }
                break;
            }
            default: {
                return string.Empty;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Splits on ';', trims each piece, drops blank pieces and joins the rest with ", ". For
    /// example, " fire; ;water" gives "fire, water".
    /// </summary>
    public static string DescribeHeroesTags(string reqId) {
        string str = string.Empty;
        string[] tags = reqId.Split(new char[] {';'});
        for (int i = 0; i < tags.Length; i++) {
            string tag = tags[i].Trim();
            if (tag.Length > 0) {
                if (str.Length > 0) {
                    str += ", ";
                }
                str += tag;
            }
        }
        return str;
    }

    /// <summary>
    /// Each trimmed id is turned into its avatar name. Unknown ids are logged and left out of the
    /// text, so the list can come out shorter than reqId, or empty.
    /// </summary>
    public static string DescribeHeroesIds(string reqId) {
        string str = string.Empty;
        string[] ids = reqId.Split(new char[] {';'});
        for (int i = 0; i < ids.Length; i++) {
            string id = ids[i].Trim();
            if (id.Length > 0) {
                AvatarEntry avatarEntry = AvatarMasterList.Instance.GetEntryById(id);
                if (avatarEntry != null) {
                    if (str.Length > 0) {
                        str += ", ";
                    }
                    str += avatarEntry.Name;
                } else {
                    Debug.LogError("Unknown hero id " + id + " in requirement");
                }
            }
        }
        return str;
    }

    /// <summary>
    /// Include and Exclude have no symbol here and give the empty string, as does any value not
    /// listed.
    /// </summary>
    public static string DescribeFilter(QuestRequirementFilterType reqFilterType) {
        switch (reqFilterType) {
            case QuestRequirementFilterType.Equal: {
                return "=";
            }
            case QuestRequirementFilterType.NotEqual: {
                return "<>";
            }
            case QuestRequirementFilterType.Above: {
                return ">";
            }
            case QuestRequirementFilterType.AboveEqual: {
                return ">=";
            }
            case QuestRequirementFilterType.Below: {
                return "<";
            }
            case QuestRequirementFilterType.BelowEqual: {
                return "<=";
            }
            default: {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// HeroesLevel needs every hero to pass, so an empty squad passes. For ids and tags, a negative
    /// amount means every hero must match. A zero or positive amount means at least that many must
    /// match (with Exclude, at most that many may carry the listed ids or tags). For example, with
    /// amount 2 and 3 heroes of which 2 match, the check passes.
    /// </summary>
    public static bool ValidateRequirement(QuestRequirementType reqType, QuestRequirementFilterType reqFilterType, string reqId, int reqAmount, PlayerData playerData, SquadData squadData) {
        // For HeroesLevel, the first hero whose level fails the comparison returns false at once.
        // Otherwise the break falls through to the final true.
        switch (reqType) {
            case QuestRequirementType.HeroesLevel: {
                List<HeroData> heroes = squadData.Heroes;
                for (int i = 0; i < heroes.Count; i++) {
                    if (!ValidateFilterNumber(reqFilterType, heroes[i].Level, reqAmount)) {
                        return false;
                    }
                }
            } break;
            // Compares the squad size itself. For example, Below with amount 5 passes for a squad
            // of 4 heroes and fails for 5.
            case QuestRequirementType.HeroesCount: {
                List<HeroData> heroes = squadData.Heroes;
                if (!ValidateFilterNumber(reqFilterType, heroes.Count, reqAmount)) {
                    return false;
                }
            } break;
            case QuestRequirementType.HeoresIds: {
                List<HeroData> heroes = squadData.Heroes;
                // Worked cases with reqId "a;b" and a squad of avatars a, c, b. Include with
                // amount 2: count is 2, so the check passes. Exclude with amount 1: count (heroes
                // not in the list) is 1, so 3 - 1 = 2 listed heroes exceed 1 and the check fails.
                int count = 0;
                for (int i = 0; i < heroes.Count; i++) {
                    if (ValidateFilterList(reqFilterType, heroes[i].AvatarId, reqId)) {
                        ++count;
                    }
                }
                // Exclude counts heroes who are not in the list; as DescribeRequirement shows, at
                // most reqAmount heroes of the list may be in the squad.
                return (reqAmount < 0 && count == heroes.Count) || (reqAmount >= 0 && (reqFilterType == QuestRequirementFilterType.Exclude ? heroes.Count - count <= reqAmount : count >= reqAmount));
            }
            case QuestRequirementType.HeroesTags: {
                List<HeroData> heroes = squadData.Heroes;
                int count = 0;
                // With Include, a hero counts only if it carries every listed tag, not just one of
                // them. With Exclude, a hero counts only if it carries none of them. For example,
                // with tags "x;y" a hero tagged only x does not count under Include.
                for (int i = 0; i < heroes.Count; i++) {
                    if (ValidateFilterList(reqFilterType, heroes[i].Parameters.Tags, reqId)) {
                        ++count;
                    }
                }
                return (reqAmount < 0 && count == heroes.Count) || (reqAmount >= 0 && (reqFilterType == QuestRequirementFilterType.Exclude ? heroes.Count - count <= reqAmount : count >= reqAmount));
            }
        }
        // Requirement types with no case here pass unconditionally.
        return true;
    }

    /// <summary>
    /// The split drops empty entries but does not trim, so spaces around ';' become part of an id
    /// and it will not equal the avatar id. Matching is exact and case-sensitive. Filters other
    /// than Include and Exclude return false.
    /// </summary>
    private static bool ValidateFilterList(QuestRequirementFilterType reqFilterType, string val, string compareStr) {
        string[] values = compareStr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        switch (reqFilterType) {
            case QuestRequirementFilterType.Include: {
                return (Array.IndexOf(values, val) >= 0);
            }
            case QuestRequirementFilterType.Exclude: {
                return (Array.IndexOf(values, val) < 0);
            }
        }
        return false;
    }

    /// <summary>
    /// An empty compare list passes for both Include and Exclude, because the loops never run.
    /// Unlike the single-value overload, filters other than Include and Exclude return true.
    /// </summary>
    private static bool ValidateFilterList(QuestRequirementFilterType reqFilterType, string [] vals, string compareStr) {
        string[] values = compareStr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        switch (reqFilterType) {
            case QuestRequirementFilterType.Include: {
                for (int i = 0; i < values.Length; i++) {
                    if (Array.IndexOf(vals, values[i]) < 0) {
                        return false;
                    }
                }
                break;
            }
            case QuestRequirementFilterType.Exclude: {
                for (int i = 0; i < values.Length; i++) {
                    if (Array.IndexOf(vals, values[i]) >= 0) {
                        return false;
                    }
                }
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// Include, Exclude and any other non-numeric filter fall through and count as passing.
    /// </summary>
    private static bool ValidateFilterNumber(QuestRequirementFilterType reqFilterType, int val, int compare) {
        switch (reqFilterType) {
            case QuestRequirementFilterType.Equal: {
                return (val == compare);
            }
            case QuestRequirementFilterType.NotEqual: {
                return (val != compare);
            }
            case QuestRequirementFilterType.Above: {
                return (val > compare);
            }
            case QuestRequirementFilterType.AboveEqual: {
                return (val >= compare);
            }
            case QuestRequirementFilterType.Below: {
                return (val < compare);
            }
            case QuestRequirementFilterType.BelowEqual: {
                return (val <= compare);
            }
        }
        return true;
    }
}
