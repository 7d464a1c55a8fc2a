/*
 * Reads one squad capacity row: its level number, the capacity it grants, and the gold and gem
 * cost to level up. Each value defaults to 0 when its key is missing.
 */
using System.Collections;
using UnityEngine;

public class SquadCapacityLevelEntry : MasterListEntry
{
    public PriceData price;

    /// <summary>
    /// Protected setters mean only this class and its subclasses can change the level and capacity
    /// after loading.
    /// </summary>
    public int CapacityLevel { get; protected set; }
    public int Capacity { get; protected set; }

    #region IMasterListEntry implementation

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        this.CapacityLevel = MiniJSONUtils.GetInt32(ht, "CapacityLevel", 0);
        this.Capacity = MiniJSONUtils.GetInt32(ht, "Capacity", 0);

        this.price = new PriceData(
			MiniJSONUtils.GetInt32(ht, "LevelUpCostGold", 0),
			MiniJSONUtils.GetInt32(ht, "LevelUpCostGems", 0)
		);
    }

    #endregion
}
