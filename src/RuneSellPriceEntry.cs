/*
 * Reads one rune sell price row from a JSON hashtable. The row gives a price for one combination
 * of initial rarity, current rarity and quality; any missing field reads as zero.
 */
using System.Collections;

using Extensions;

public class RuneSellPriceEntry : MasterListEntry
{
	public int InitialRarity;
	public int CurrentRarity;
	public int Quality;
	public int SellPrice;

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);

		this.InitialRarity = MiniJSONUtils.GetInt32(ht, "InitialRarity", 0);
		this.CurrentRarity = MiniJSONUtils.GetInt32(ht, "CurrentRarity", 0);
		this.Quality = MiniJSONUtils.GetInt32(ht, "Quality", 0);
		this.SellPrice = MiniJSONUtils.GetInt32(ht, "SellPrice", 0);
	}
}
