/*
 * Extends the base entry with a name, description and price read from JSON. Missing keys give
 * empty strings and zero gold and gem prices.
 */
using System.Collections;
using UnityEngine;

public class MasterListEntryComplex : MasterListEntry
{
	public string Name;
	public string Description;
	public PriceData Price;

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson (ht);

		this.Name = MiniJSONUtils.GetString (ht, "Name", string.Empty);
		this.Description = MiniJSONUtils.GetString (ht, "Description", string.Empty);
		this.Price.Gold = MiniJSONUtils.GetInt32 (ht, "GoldPrice", 0);
		this.Price.Gems = MiniJSONUtils.GetInt32 (ht, "GemsPrice", 0);
	}
}
