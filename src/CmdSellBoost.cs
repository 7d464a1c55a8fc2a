/*
 * Requests a boost sale and immediately applies it locally through PlayerData.SellBoost.
 */
using UnityEngine;

public class CmdSellBoost : GameServerCommand {
    public CmdSellBoost(BoostEntry boost) : base("boost_sell") {
        Parameters.Add("boostId", boost.Id);
        GameData.Instance.PlayerData.SellBoost(boost);
    }
}
