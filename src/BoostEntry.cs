/*
 * Describes a timed boost read from JSON: display text, duration, level, sell price, the attribute
 * it raises and by how much, and an optional list of avatar ids it is limited to. CanBeAppliedTo
 * checks a hero against that list, and GetValueDescription formats the bonus for display.
 */
using System;
using System.Collections;

public class BoostEntry : MasterListEntry
{
    public string Name
    {
        get;
        protected set;
    }

    public string Description
    {
        get;
        protected set;
    }

    public string Icon
    {
        get;
        protected set;
    }

    public int Duration
    {
        get;
		protected set;
    }

    public string[] AvatarIdsFilter
    {
        get;
		protected set;
    }

    public string AttributeId
    {
        get;
		protected set;
    }

    public BoostType BoostType
    {
        get;
		protected set;
    }

    public int AttributePercent
    {
        get;
		protected set;
    }

    public int AttributeAmount
    {
        get;
		protected set;
    }

    public int SellPriceGold
    {
        get;
		protected set;
    }
    
    public int Level
    {
        get;
		protected set;
    }

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        this.Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
        this.Description = MiniJSONUtils.GetString(ht, "Description", string.Empty);
        this.Icon = MiniJSONUtils.GetString(ht, "Icon", string.Empty);
        this.Duration = MiniJSONUtils.GetInt32(ht, "Duration", 0);
        this.Level = MiniJSONUtils.GetInt32(ht, "Level", 0);
        // A semicolon list such as "a;b" becomes ["a","b"]. A missing or empty value splits into a
        // single empty string, which the next check replaces with an empty array meaning no
        // restriction.
        this.AvatarIdsFilter = MiniJSONUtils.GetString(ht, "AvatarIdsFilter", string.Empty).Split(';');
        if (AvatarIdsFilter.Length == 1 && string.IsNullOrEmpty(AvatarIdsFilter[0]))
        {
            AvatarIdsFilter = new string[0];
        }
        this.AttributeId = MiniJSONUtils.GetString(ht, "AttributeId", string.Empty);
        this.AttributePercent = MiniJSONUtils.GetInt32(ht, "AttributePercent", 0);
        this.AttributeAmount = MiniJSONUtils.GetInt32(ht, "AttributeAmount", 0);
        this.SellPriceGold = MiniJSONUtils.GetInt32(ht, "SellPriceGold", 0);
        this.BoostType = (BoostType)MiniJSONUtils.GetInt32(ht, "BoostType", 0);
    }

    public bool CanBeAppliedTo(HeroData hero)
    {
        // An empty filter admits every hero; otherwise the hero's AvatarId must match one entry
        // exactly.
        if (AvatarIdsFilter.Length > 0
            && Array.IndexOf(AvatarIdsFilter, hero.AvatarId) < 0)
        {
            return false;
        }

        return true;
    }

    public string GetValueDescription()
    {
        // A positive flat amount takes precedence and gives "+5"; otherwise the percent is shown,
        // so when both are 0 the result is "+0%".
        if (AttributeAmount > 0)
        {
            return "+" + AttributeAmount;
        }

        return "+" + AttributePercent + "%";
    }
}
