/*
 * Indexes guild upgrade entries two ways in one pass of OnInit: by upgrade type and by upgrade id,
 * with each bucket keeping Entries order. The per-id lists double as level tables, where a level
 * is a position in the list. Every lookup reads these maps, so OnInit must run first; an unknown
 * key returns null.
 */
using System;
using System.Collections.Generic;

public class GuildUpgradeMasterList : MasterList<GuildUpgradeMasterList, GuildUpgradeEntry>
{
    private Dictionary<GuildUpgradeType, List<GuildUpgradeEntry>> entriesByUpgradeType;
    private Dictionary<string, List<GuildUpgradeEntry>> entriesByUpgradeId;

    /// <summary>
    /// Exposes the live map itself, so changes made by callers alter later lookups; it stays null
    /// until OnInit runs.
    /// </summary>
    public Dictionary<string, List<GuildUpgradeEntry>> EntriesByUpgradeId
    {
        get { return entriesByUpgradeId; }
    }

    public GuildUpgradeMasterList()
        : base("guildUpgrades")
    {
    }

    protected override void OnInit()
    {
        entriesByUpgradeType = new Dictionary<GuildUpgradeType, List<GuildUpgradeEntry>>();
        entriesByUpgradeId = new Dictionary<string, List<GuildUpgradeEntry>>();
        foreach (GuildUpgradeEntry entry in Entries)
        {
            if (!entriesByUpgradeType.ContainsKey(entry.Type))
            {
                entriesByUpgradeType.Add(entry.Type, new List<GuildUpgradeEntry>());
            }

            entriesByUpgradeType[entry.Type].Add(entry);

            if (!entriesByUpgradeId.ContainsKey(entry.UpgradeId))
            {
                entriesByUpgradeId.Add(entry.UpgradeId, new List<GuildUpgradeEntry>());
            }

            entriesByUpgradeId[entry.UpgradeId].Add(entry);
        }
    }

    public List<GuildUpgradeEntry> GetEntriesByUpgradeType(GuildUpgradeType type)
    {
        if (entriesByUpgradeType.ContainsKey(type))
        {
            return entriesByUpgradeType[type];
        }

        return null;
    }

    public List<GuildUpgradeEntry> GetEntriesByUpgradeId(string upgradeId)
    {
        if (entriesByUpgradeId.ContainsKey(upgradeId))
        {
            return entriesByUpgradeId[upgradeId];
        }

        return null;
    }

    /// <summary>
    /// The level is a zero-based position in the id's list; for example, an id with three entries
    /// accepts levels 0 to 2 and returns null for 3 or -1.
    /// </summary>
    public GuildUpgradeEntry GetEntryByUpgradeIdAndLevel(string upgradeId, int upgradeLevel)
    {
        if (entriesByUpgradeId.ContainsKey(upgradeId))
        {
            List<GuildUpgradeEntry> entries = entriesByUpgradeId[upgradeId];
            if (upgradeLevel >= 0 && upgradeLevel < entries.Count)
            {
                return entries[upgradeLevel];
            }
        }

        return null;
    }
}
