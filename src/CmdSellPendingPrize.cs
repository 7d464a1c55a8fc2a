/*
 * Sells a pending prize locally and queues the request. A prize that is not flagged as pending
 * logs an error and returns early, leaving the parameters empty.
 */
using UnityEngine;

public class CmdSellPendingPrize : GameServerCommand {
	public CmdSellPendingPrize(PrizeData prize, int serverTime) : base("sell_pending_prize") {
		if(!prize.Pending) {
			Debug.LogError("Prize isn't pending in CmdSellPendingPrize");
			return;
		}
		Parameters.Add("pendingId", prize.PendingId);
		GameData.Instance.PlayerData.SellPrize(prize);
	}
}
