/*
 * Pairs a bag id with a ServerPrizeData parsed from the same JSON hashtable as the rest of the
 * entry.
 */
using System.Collections;

public class DropEntry : MasterListEntry
{
    public string BagId;
    public ServerPrizeData ServerPrize;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        this.BagId = MiniJSONUtils.GetString(ht, "BagId", string.Empty);
        this.ServerPrize = ServerPrizeData.FromJson(ht);
    }
}
