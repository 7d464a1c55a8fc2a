/*
 * Indexes shop market entries by platform id and then by shop id in OnInit, so finding one entry
 * takes two dictionary checks. Per-platform lists come from a scan of Entries instead of that
 * index.
 */
using System.Collections.Generic;

public class ShopMarketMasterList : MasterList<ShopMarketMasterList, ShopMarketEntry>
{
    private Dictionary<string, Dictionary<string, ShopMarketEntry>> entriesByPlatformAndId;

    public ShopMarketMasterList()
        : base("shopMarket")
    {
    }
	
    protected override void OnInit()
    {
        entriesByPlatformAndId = new Dictionary<string, Dictionary<string, ShopMarketEntry>>();
        foreach (ShopMarketEntry entry in Entries)
        {
            if (!entriesByPlatformAndId.ContainsKey(entry.PlatformId))
                entriesByPlatformAndId.Add(entry.PlatformId, new Dictionary<string, ShopMarketEntry>());
            
            // Add throws when a platform repeats a shop id; the same shop id on different
            // platforms is allowed.
            entriesByPlatformAndId[entry.PlatformId].Add(entry.ShopId, entry);
        }
    }
	
    public ShopMarketEntry GetEntryByPlatformIdAndShopId(string platformId, string shopId)
    {
        if (!entriesByPlatformAndId.ContainsKey(platformId))
            return null;
        
        if (!entriesByPlatformAndId[platformId].ContainsKey(shopId))
            return null;
        
        return entriesByPlatformAndId[platformId][shopId];
    }
    
    public ShopMarketEntry[] GetEntriesByPlatformId(string platformId)
    {
        // Returns a new array in Entries order on each call, empty for an unknown platform.
        return Entries.FindAll(x => x.PlatformId == platformId).ToArray();
    }
}
