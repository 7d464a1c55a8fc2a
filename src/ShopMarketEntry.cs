/*
 * Reads one shop market row. The row links a shop id to a platform id and a market id, with a
 * market cost and prefix and suffix strings. Strings default to empty and the cost defaults to
 * zero.
 */
using System.Collections;

using Extensions;

public class ShopMarketEntry : MasterListEntry
{
	public string ShopId;
	public string PlatformId;
	public string MarketId;
	public int CostMarket;
	public string CostMarketPrefix;
	public string CostMarketSuffix;

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);

		this.ShopId = MiniJSONUtils.GetString(ht, "ShopId", string.Empty);
		this.PlatformId = MiniJSONUtils.GetString(ht, "PlatformId", string.Empty);
		this.MarketId = MiniJSONUtils.GetString(ht, "MarketId", string.Empty);
		this.CostMarket = MiniJSONUtils.GetInt32(ht, "CostMarket", 0);
		this.CostMarketPrefix = MiniJSONUtils.GetString(ht, "CostMarketPrefix", string.Empty);
		this.CostMarketSuffix = MiniJSONUtils.GetString(ht, "CostMarketSuffix", string.Empty);
	}
}
