/*
 * Pairs an item id with a count and reads it from parsed JSON; InventoryData keeps lists of these
 * for each item category. FromJson returns null for anything that is not a Hashtable, and
 * FromJsonArray skips those nulls, returning null only when the input itself is not an ArrayList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryAmountData
{
    public string Id;
    public int Amount;

    public InventoryAmountData()
    {
    }
    public InventoryAmountData(string id, int amount)
    {
        this.Id = id;
        this.Amount = amount;
    }

    public static InventoryAmountData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        // Absent keys give an empty Id and an Amount of 0.
        InventoryAmountData data = new InventoryAmountData
        {
            Id = MiniJSONUtils.GetString(json, "Id", string.Empty),
            Amount = MiniJSONUtils.GetInt32(json, "Amount", 0),
        };

        return data;
    }

    public static List<InventoryAmountData> FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList))
            return null;

        ArrayList array = (ArrayList)jsonObj;
        List<InventoryAmountData> response = new List<InventoryAmountData>();
        for (int i = 0; i < array.Count; i++)
        {
            InventoryAmountData data = InventoryAmountData.FromJson(array[i]);
            if (data != null)
            {
                response.Add(data);
            }
        }

        return response;
    }
}
