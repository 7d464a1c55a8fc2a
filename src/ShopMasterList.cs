/*
 * Shop entries, with the enabled subset cached in OnInit and filtered on each call for entries
 * that have a limited-time sale at the given server time.
 */
using System.Collections.Generic;

public class ShopMasterList : MasterList<ShopMasterList, ShopEntry>
{
    public List<ShopEntry> EnabledEntries = new List<ShopEntry>();

    public ShopMasterList()
        : base("shop")
    {
    }

    protected override void OnInit()
    {
        EnabledEntries = Entries.FindAll(x => x.Enabled);
    }

    public List<ShopEntry> GetEntriesWithSales(int serverTime)
    {
        return EnabledEntries.FindAll(x => x.GetLimitedTimeSale(serverTime) != null);
    }
}
