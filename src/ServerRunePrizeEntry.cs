/*
 * Holds a rune prize definition: rarity and quality ranges plus a list of allowed set ids. It is
 * read from JSON and written back by ToJson under the same keys.
 */
using System.Collections;

using Extensions;

public class ServerRunePrizeEntry : MasterListEntry
{
	public int MinRarity;
	public int MaxRarity;
	public int PrizeMinQuality;
	public int PrizeMaxQuality;
	public string[] PossibleSets;

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);

		this.MinRarity = MiniJSONUtils.GetInt32(ht, "MinRarity", 0);
		this.MaxRarity = MiniJSONUtils.GetInt32(ht, "MaxRarity", 0);
		this.PrizeMinQuality = MiniJSONUtils.GetInt32(ht, "PrizeMinQuality", 0);
		this.PrizeMaxQuality = MiniJSONUtils.GetInt32(ht, "PrizeMaxQuality", 0);
		// PossibleSets is stored as a single string split on ';', so "a;b" gives two set ids.
		this.PossibleSets = StringUtil.SplitStringArray(MiniJSONUtils.GetString(ht, "PossibleSets", string.Empty), ';');
	}

	public Hashtable ToJson()
	{
		Hashtable ht = new Hashtable();

		MiniJSONUtils.SetInt32(ht, "MinRarity", this.MinRarity);
		MiniJSONUtils.SetInt32(ht, "MaxRarity", this.MaxRarity);
		MiniJSONUtils.SetInt32(ht, "PrizeMinQuality", this.PrizeMinQuality);
		MiniJSONUtils.SetInt32(ht, "PrizeMaxQuality", this.PrizeMaxQuality);
		// Joining with ';' restores the single-string form that InitFromJson reads.
		MiniJSONUtils.SetString(ht, "PossibleSets", string.Join(";", this.PossibleSets));

		return ht;
	}
}
