/*
 * Holds a lucky stone's name, icon and AdditionalChance percentage from JSON, and builds a
 * localized description from that percentage.
 */
using System;
using System.Collections;

public class LuckyStoneEntry : MasterListEntry
{
	public int AdditionalChance
	{
		get;
		protected set;
	}

	public string Icon
	{
		get;
		protected set;
	}

	public string Name
	{
		get;
		protected set;
	}

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        AdditionalChance = MiniJSONUtils.GetInt32(ht, "AdditionalChance", 0);
        Icon = MiniJSONUtils.GetString(ht, "Icon", string.Empty);
        Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
    }

    public string GetNiceDescription()
    {
        string descriptionText = GUI3DLocalization.Instance.GetText("Prizes", "LUCKYSTONES_DESCRIPTION", "Used to increase the chances of upgrading your gear by {0}%");
        // Only the literal "{0}" is replaced, without string.Format, so a chance of 15 gives
        // "...by 15%" and any other braces in a translation are left alone.
        descriptionText = descriptionText.Replace("{0}", AdditionalChance.ToString());
        return descriptionText;
    }
}
