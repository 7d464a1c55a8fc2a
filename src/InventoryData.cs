/*
 * Tracks counted inventory items in four separate lists (boosts, resources, scrolls and lucky
 * stones), each holding InventoryAmountData entries keyed by id. The public per-category methods
 * only pick a list and forward to shared private static helpers that add, subtract, look up, total
 * or list ids, so every category follows the same rules. Add merges into an existing entry, Remove
 * drops an entry once its count falls to zero or below, and lookups on a missing id report 0.
 * FromJson rebuilds all four lists from a parsed JSON Hashtable.
 */
using System.Collections.Generic;
using UnityEngine;
using GameDataConfig;

public class InventoryData
{
    public List<InventoryAmountData> Boosts = new List<InventoryAmountData>();
    public List<InventoryAmountData> Resources = new List<InventoryAmountData>();
    public List<InventoryAmountData> Scrolls = new List<InventoryAmountData>();
    public List<InventoryAmountData> LuckyStones = new List<InventoryAmountData>();

    public InventoryData()
    {
    }

    // Boosts in inventory data
    public void AddBoost(BoostEntry boost)
    {
        // Boosts are counted one unit at a time under the entry's Id, so adding the same boost
        // twice gives an amount of 2.
        InventoryData.Add(this.Boosts, boost.Id, 1);
    }

    public void RemoveBoost(BoostEntry boost)
    {
        // Takes away one unit; when the last unit goes, the entry itself is removed from the list.
        InventoryData.Remove(this.Boosts, boost.Id, 1);
    }

    public void RemoveAllBoosts()
    {
        InventoryData.RemoveAll(this.Boosts);
    }

    public bool HasBoost(string boostId)
    {
        // True when at least one unit of this id is held.
        return InventoryData.Has(this.Boosts, boostId, 1);
    }

    public int GetBoostAmount(string boostId)
    {
        return InventoryData.Amount(this.Boosts, boostId);
    }

    /** Gets the amount total over all ids (boost types) */
    public int GetBoostAmount()
    {
        return InventoryData.Amount(this.Boosts);
    }

    public List<string> GetBoostIds(List<string> outList = null)
    {
        return InventoryData.Ids(this.Boosts, outList);
    }

    // Resources
    public void AddResources(string resourceId, int amount)
    {
        InventoryData.Add(this.Resources, resourceId, amount);
    }

    public void RemoveResources(string resourceId, int amount)
    {
        InventoryData.Remove(this.Resources, resourceId, amount);
    }

    public void RemoveAllResources()
    {
        InventoryData.RemoveAll(this.Resources);
    }

    public bool HasResources(string resourceId, int amount)
    {
        return InventoryData.Has(this.Resources, resourceId, amount);
    }

    public int GetResourcesAmount(string resourceId)
    {
        return InventoryData.Amount(this.Resources, resourceId);
    }

    /** Gets the amount total over all ids (resource types) */
    public int GetResourcesAmount()
    {
        return InventoryData.Amount(this.Resources);
    }

    public bool HasScroll(string scrollId)
    {
        return InventoryData.Has(this.Scrolls, scrollId, 1);
    }

    public void AddScroll(string scrollId, int amount)
    {
        InventoryData.Add(this.Scrolls, scrollId, amount);
    }

    public void RemoveScroll(string scrollId, int amount)
    {
        InventoryData.Remove(this.Scrolls, scrollId, amount);
    }

    public int GetScrollsAmount(string scrollId)
    {
        return InventoryData.Amount(this.Scrolls, scrollId);
    }

    public void RemoveAllScrolls()
    {
        InventoryData.RemoveAll(this.Scrolls);
    }

    public bool HasLuckyStone(string luckyStoneId)
    {
        return InventoryData.Has(this.LuckyStones, luckyStoneId, 1);
    }

    public void AddLuckyStone(string luckyStoneId, int amount)
    {
        InventoryData.Add(this.LuckyStones, luckyStoneId, amount);
    }

    public void RemoveLuckyStone(string luckyStoneId, int amount)
    {
        InventoryData.Remove(this.LuckyStones, luckyStoneId, amount);
    }

    public int GetLuckyStonesAmount(string luckyStoneId)
    {
        return InventoryData.Amount(this.LuckyStones, luckyStoneId);
    }

    public void RemoveAllLuckyStones()
    {
        InventoryData.RemoveAll(this.LuckyStones);
    }

    // All items
    private static void Add(List<InventoryAmountData> container, string id, int amount)
    {
        // Linear search by exact string match; the first entry with the id absorbs the amount, and
        // a new entry is appended only when none matches, which keeps one entry per id.
        for (int i = 0; i < container.Count; i ++)
        {
            if (container[i].Id == id)
            {
                container[i].Amount += amount;
                return;
            }
        }

        container.Add(new InventoryAmountData(id, amount));
    }

    private static void Remove(List<InventoryAmountData> container, string id, int amount)
    {
        for (int i = 0; i < container.Count; i ++)
        {
            if (container[i].Id == id)
            {
                // Example: an Amount of 3 minus 5 gives -2, which is at or below zero, so the
                // entry is dropped rather than kept with a negative count; an id not in the list
                // is left untouched.
                container[i].Amount -= amount;
                if (container[i].Amount <= 0)
                {
                    container.RemoveAt(i);
                }
                // Returning right after the match stops the loop before it can step past an index
                // that RemoveAt has just shifted.
                return;
            }
        }
    }

    private static void RemoveAll(List<InventoryAmountData> container)
    {
        container.Clear();
    }

    private static bool Has(List<InventoryAmountData> container, string id, int amount)
    {
        // A missing id counts as 0, so asking for an amount of 0 is true even when the id is
        // absent.
        return InventoryData.Amount(container, id) >= amount;
    }

    private static int Amount(List<InventoryAmountData> container, string id)
    {
        for (int i = 0; i < container.Count; i ++)
        {
            if (container[i].Id == id)
            {
                return container[i].Amount;
            }
        }

        return 0;
    }

    private static int Amount(List<InventoryAmountData> container)
    {
        // Sums the counts across every id in the list; an empty list gives 0.
        int sum = 0;

        for (int i = 0; i < container.Count; i ++)
        {
            sum += container[i].Amount;
        }

        return sum;
    }

    // Gets all the ids
    private static List<string> Ids(List<InventoryAmountData> container, List<string> outList)
    {
        // A supplied list is cleared and reused so callers can avoid a new allocation; the ids
        // come out in the container's order.
        if (outList == null) outList = new List<string>();
        else                 outList.Clear();

        for (int i = 0; i < container.Count; i ++)
        {
            outList.Add(container[i].Id);
        }

        return outList;
    }

    // JSON functions
    public static InventoryData FromJson(object jsonObj)
    {
        if (!(jsonObj is System.Collections.Hashtable))
        {
            return null;
        }

        System.Collections.Hashtable hash = (System.Collections.Hashtable)jsonObj;
        // Each category is parsed through InventoryAmountData.FromJsonArray with an empty
        // ArrayList as the fallback for a missing key, and the results replace the empty lists
        // created by the field initializers.
        return new InventoryData
        {
            Boosts       = InventoryAmountData.FromJsonArray(MiniJSONUtils.GetArrayList(hash, "Boosts", new System.Collections.ArrayList())),
            Resources    = InventoryAmountData.FromJsonArray(MiniJSONUtils.GetArrayList(hash, "Resources", new System.Collections.ArrayList())),
            Scrolls      = InventoryAmountData.FromJsonArray(MiniJSONUtils.GetArrayList(hash, "Scrolls", new System.Collections.ArrayList())),
            LuckyStones  = InventoryAmountData.FromJsonArray(MiniJSONUtils.GetArrayList(hash, "LuckyStones", new System.Collections.ArrayList())),
        };
    }
}
