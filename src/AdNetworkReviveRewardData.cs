/// <summary>
/// Supplies the free-revive ad reward's limits from GameConstants: the lifetime cap, the per-day
/// and per-week caps, and the cooldown between uses. All counting is done by the base class.
/// </summary>
public class AdNetworkReviveRewardData : AdNetworkRewardData
{
    #region Overrides

    protected override int GetMaxTotalUses()
    {
        return GameConstants.AdNetworkFreeReviveMaxUses;
    }

    protected override int GetMaxTotalUsesLast24hs()
    {
        return GameConstants.AdNetworkFreeReviveMaxUses24hs;
    }

    protected override int GetMaxTotalUsesLastWeek()
    {
        return GameConstants.AdNetworkFreeReviveMaxUsesWeek;
    }

    protected override int GetMinTimeBetweenUses()
    {
        return GameConstants.AdNetworkFreeReviveMinTimeBetweenUses;
    }

    #endregion
}
