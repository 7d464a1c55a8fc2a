/*
 * Extends a shop entry with a ShopLevel number, read from JSON after all the ShopEntry fields.
 */
using System.Collections;

public class GuildShopEntry : ShopEntry
{
    public int ShopLevel;
    
    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        ShopLevel = MiniJSONUtils.GetInt32(ht, "ShopLevel", 0);
    }
}
