/*
 * Claims a pending prize. The request is queued in every case, but the prize is marked as not
 * pending and added locally only when the player has capacity for it.
 */
using UnityEngine;

public class CmdClaimPendingPrize : GameServerCommand {
	public CmdClaimPendingPrize(PrizeData prize, int serverTime) : base("claim_pending_prize") {
		Parameters.Add("pendingId", prize.PendingId);
		Parameters.Add("serverTime", serverTime);
		if(!prize.Pending) {
			Debug.LogError("Prize isn't pending in CmdClaimPendingPrize");
		}
		if(GameData.Instance.PlayerData.validatePrizeCapacity(prize)) {
			prize.Pending = false;
			GameData.Instance.PlayerData.AddPrize(prize, serverTime);
		}
	}
}
