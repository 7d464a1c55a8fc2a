/*
 * Describes one summon option read from JSON: the hero prize id, a gold and a gem summon cost, a
 * name and description, and three icon names. Missing strings become empty and missing costs
 * become 0.
 */
using System.Collections;
using UnityEngine;

public class SummonScrollsEntry : MasterListEntry
{
    public string HeroPrizeId;
    public PriceData price;
    public bool NeedScroll;
    public string Description;
    public string Name;
    public string ScrollIcon;
    public string PrizeIcon;
    public string SummonIcon;

    /// <summary>
    /// These ids are static fields rather than constants, so any code can reassign them at runtime.
    /// </summary>
    public static string GEM_SUMMON_ID = "gem-scroll";
    public static string FIRST_GEM_SUMMON_ID = "first-gem-scroll";

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        HeroPrizeId = MiniJSONUtils.GetString(ht, "HeroPrizeId", string.Empty);
        
        this.price = new PriceData(
			MiniJSONUtils.GetInt32(ht, "GoldSummonCost", 0),
			MiniJSONUtils.GetInt32(ht, "GemSummonCost", 0)
		);

        Description = MiniJSONUtils.GetString(ht, "Description", string.Empty);
        Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
        // Unlike the other fields, NeedScroll defaults to true, so a row without this key is
        // treated as needing a scroll.
        NeedScroll = MiniJSONUtils.GetBool(ht, "NeedScroll", true);
        ScrollIcon = MiniJSONUtils.GetString(ht, "ScrollIcon", string.Empty);
        PrizeIcon = MiniJSONUtils.GetString(ht, "PrizeIcon", string.Empty);
        SummonIcon = MiniJSONUtils.GetString(ht, "SummonIcon", string.Empty);
    }
}
