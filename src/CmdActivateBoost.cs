/*
 * Requests activation of a boost and applies it locally at once. The boost becomes active at
 * serverTime, leaves the inventory, and Stats.up is incremented.
 */
using UnityEngine;

public class CmdActivateBoost : GameServerCommand {
    public CmdActivateBoost(BoostEntry boost, int serverTime) : base("boost_activate") {
        Parameters.Add("boostId", boost.Id);
        Parameters.Add("serverTime", serverTime);

        GameData.Instance.PlayerData.ActiveBoosts.ActivateBoost(boost, serverTime);
        GameData.Instance.PlayerData.Inventory.RemoveBoost(boost);

        GameData.Instance.PlayerData.Stats.up++;
    }
}
