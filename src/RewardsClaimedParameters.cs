/// <summary>
/// Popup parameters carrying a claim type plus client-side and server-side prize arrays.
/// </summary>
public class RewardsClaimedParameters : GUI3DPopupParameters {
    public RewardsClaimedType claimType;
    public PrizeData[] prizeData;
    public ServerPrizeData[] serverPrizeData;
}
