/*
 * Extends EventData with a pack's gold cost, gem cost and prize list, all parsed from a JSON
 * Hashtable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDataConfig;

public class PackOfferData : EventData
{      
    public int OfferCostGold;
    public int OfferCostGems;
    public ServerPrizeData[] Prizes;
    
    public static PackOfferData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        PackOfferData data = new PackOfferData();

        // The base EventData fields are filled first through InitFromJson, then the pack-specific
        // keys; costs default to 0 and Prizes uses an empty ArrayList fallback.
        data.InitFromJson(json);
        data.OfferCostGold = MiniJSONUtils.GetInt32(json, "OfferCostGold", 0);
        data.OfferCostGems = MiniJSONUtils.GetInt32(json, "OfferCostGems", 0);               
        data.Prizes = ServerPrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "Prizes", new ArrayList()));

        return data;
    }
    
    public static PackOfferData[] FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList))
            return null;

        ArrayList array = (ArrayList)jsonObj;
        List<PackOfferData> response = new List<PackOfferData>();
        for (int i = 0; i < array.Count; i++)
        {
            PackOfferData data = PackOfferData.FromJson(array[i]);
            if (data != null)
            {
                response.Add(data);
            }
        }

        // Elements that fail to parse are skipped, so the array can be shorter than the input.
        return response.ToArray();
    }
}
