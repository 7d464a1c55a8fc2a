/*
 * Parses limited-time sale events from JSON. Each sale carries the shared EventData fields plus a
 * shop entry id, a price discount and an amount increase, both given in percent. FromJsonArray
 * returns null for non-array input and otherwise keeps only the elements that are JSON objects.
 */
using System.Collections;
using System.Collections.Generic;

public class ActiveLimitedTimeSaleData : EventData
{
    public string ShopEntryId;
    public int PriceDiscountPercent;
    public int AmountIncreasePercent;

    public static ActiveLimitedTimeSaleData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable ht = (Hashtable)jsonObj;

        ActiveLimitedTimeSaleData saleData = new ActiveLimitedTimeSaleData();
        // Base event fields are read before the sale fields. Missing sale keys fall back to an
        // empty id and 0 percent.
        saleData.InitFromJson(ht);

        saleData.ShopEntryId = MiniJSONUtils.GetString(ht, "ShopEntryId", string.Empty);
        saleData.PriceDiscountPercent = MiniJSONUtils.GetInt32(ht, "PriceDiscountPercent", 0);
        saleData.AmountIncreasePercent = MiniJSONUtils.GetInt32(ht, "AmountIncreasePercent", 0);

        return saleData;
    }

    public static ActiveLimitedTimeSaleData[] FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList))
            return null;

        ArrayList jsonArray = (ArrayList)jsonObj;

        List<ActiveLimitedTimeSaleData> list = new List<ActiveLimitedTimeSaleData>();
        for (int i = 0; i < jsonArray.Count; i++)
        {
            ActiveLimitedTimeSaleData saleData = FromJson(jsonArray[i]);
            if (saleData != null)
            {
                list.Add(saleData);
            }
        }

        return list.ToArray();
    }
}
