/*
 * Describes a market prize with its id, prize contents, and gold and gem cost, parsed from JSON;
 * FromJsonArray keeps only the elements that parse to a non-null result.
 */
using System.Collections;
using System.Collections.Generic;

public class MarketPrizeData
{
    public string Id;
    public PrizeData PrizeData;
    public PriceData price;

    public static MarketPrizeData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
        {
            return null;
        }

        Hashtable hash = (Hashtable)jsonObj;

        return new MarketPrizeData
        {
            PrizeData = global::PrizeData.FromJson(MiniJSONUtils.GetJson(hash, "PrizeData", new Hashtable())),
            price = new PriceData(MiniJSONUtils.GetInt32(hash, "GoldCost", 0), 
                                  MiniJSONUtils.GetInt32(hash, "GemCost", 0)),
            Id = MiniJSONUtils.GetString(hash, "Id", string.Empty)
        };
    }

    public static List<MarketPrizeData> FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList))
            return null;

        ArrayList array = (ArrayList)jsonObj;
        List<MarketPrizeData> response = new List<MarketPrizeData>();
        for (int i = 0; i < array.Count; i++)
        {
            MarketPrizeData data = MarketPrizeData.FromJson(array[i]);
            if (data != null)
            {
                response.Add(data);
            }
        }

        return response;
    }
}
