/// <summary>
/// Title shown by the rewards-claimed popup.
/// </summary>
public enum RewardsClaimedType
{
	Normal,
	Arena
}
