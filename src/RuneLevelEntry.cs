/*
 * Holds the per-level rune powerup costs, unequip cost and powerup chance, read from JSON.
 */
using System.Collections;

public class RuneLevelEntry : MasterListEntry
{
    public int Level;
    public int CostGold;
    public int CostGems;
    public int UnequipCost;
    public int PowerupChance;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        Level = MiniJSONUtils.GetInt32(ht, "Level", 0);
        // The JSON keys are PowerupCostGold and PowerupCostGems while the fields are CostGold and
        // CostGems; if a key does not match, the field just gets 0.
        CostGold = MiniJSONUtils.GetInt32(ht, "PowerupCostGold", 0);
        CostGems = MiniJSONUtils.GetInt32(ht, "PowerupCostGems", 0);
        UnequipCost = MiniJSONUtils.GetInt32(ht, "UnequipCost", 0);
        PowerupChance = MiniJSONUtils.GetInt32(ht, "PowerupChance", 0);
    }
}
