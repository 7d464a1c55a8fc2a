/*
 * Wraps the attribute rows. OnInit turns each row into a battle-simulation attribute carrying its
 * id, minimum, maximum and default values, and stores them all as one definitions object. Static
 * helpers convert between HeroStat values and attribute id strings, and read descriptions and
 * icons through the singleton instance.
 */
using System;
using System.Collections.Generic;
using TurnBattleSimulation;

public class AttributeMasterList : MasterList<AttributeMasterList, AttributeEntry>
{
	public AttributeDefinitions attributeDefinitions;

	public AttributeMasterList() : base("attributes")
	{
	}

	protected override void OnInit()
	{
		List<TurnBattleSimulation.Attribute> attributesTypes = new List<TurnBattleSimulation.Attribute>();

		foreach (AttributeEntry entry in this.Entries)
		{
			attributesTypes.Add(new TurnBattleSimulation.Attribute(entry.Id, entry.MinValue, entry.MaxValue, entry.DefaultValue));
		}
		this.attributeDefinitions = new AttributeDefinitions(attributesTypes);
	}


    /// <summary>
    /// Speed is looked up under the "actionPointsRecoveryPerTurn" id. A stat with no case here
    /// returns null, as does an id that is absent from the list.
    /// </summary>
    public AttributeEntry GetEntryByStatType(HeroStat stat)
    {
        switch (stat)
        {
            case HeroStat.Health:
                return GetEntryById("health");
            case HeroStat.Damage:
                return GetEntryById("damage");
            case HeroStat.Defense:
                return GetEntryById("defense");
            case HeroStat.Speed:
                return GetEntryById("actionPointsRecoveryPerTurn");
            case HeroStat.CriticalChance:
                return GetEntryById("criticalChance");
            case HeroStat.CriticalDamage:
                return GetEntryById("criticalDamage");
        }
        return null;
    }

	public static bool IsAttributeIdAHeroStat( string attributeId )
	{
		switch( attributeId )
		{
			case "damage":
			case "maxHealth":
			case "actionPointsRecoveryPerTurn":
			case "defense":
			case "criticalChance":
			case "criticalDamage":
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// An unrecognised id falls back to Damage, so the result alone cannot tell "damage" apart from
	/// an unknown id. IsAttributeIdAHeroStat accepts exactly the same six ids and can be used to
	/// tell them apart.
	/// </summary>
	public static HeroStat GetHeroStatFromAttributeId( string attributeId )
	{
		switch( attributeId )
		{
			case "damage": 						return HeroStat.Damage;
			case "maxHealth": 					return HeroStat.Health;
			case "actionPointsRecoveryPerTurn": return HeroStat.Speed;
			case "defense": 					return HeroStat.Defense;
			case "criticalChance":				return HeroStat.CriticalChance;
			case "criticalDamage":				return HeroStat.CriticalDamage;
		}

		return HeroStat.Damage;
	}

    /// <summary>
    /// Falls back to the raw id when no entry exists, so callers always get some text back. The
    /// icon helper below returns null instead.
    /// </summary>
    public static string GetAttributeDescription(string id)
    {
        AttributeEntry attributeEntry = MasterList<AttributeMasterList, AttributeEntry>.Instance.GetEntryById(id);
        if (attributeEntry != null)
            return attributeEntry.Description;
        return id;
    }

    public static string GetAttributeIcon(string id)
    {
        AttributeEntry attributeEntry = MasterList<AttributeMasterList, AttributeEntry>.Instance.GetEntryById(id);
        if (attributeEntry != null)
            return attributeEntry.Icon;
        return null;
    }

    public static AttributeEntry GetAttributeEntry(string id)
    {
        return MasterList<AttributeMasterList, AttributeEntry>.Instance.GetEntryById(id);
    }
}
