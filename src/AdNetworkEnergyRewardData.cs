/// <summary>
/// Supplies the free-energy ad reward's limits from GameConstants: the lifetime cap, the per-day
/// and per-week caps, and the cooldown between uses. All counting is done by the base class.
/// </summary>
public class AdNetworkEnergyRewardData : AdNetworkRewardData
{
    #region Overrides

    protected override int GetMaxTotalUses()
    {
        return GameConstants.AdNetworkFreeEnergyMaxUses;
    }

    protected override int GetMaxTotalUsesLast24hs()
    {
        return GameConstants.AdNetworkFreeEnergyMaxUses24hs;
    }

    protected override int GetMaxTotalUsesLastWeek()
    {
        return GameConstants.AdNetworkFreeEnergyMaxUsesWeek;
    }

    protected override int GetMinTimeBetweenUses()
    {
        return GameConstants.AdNetworkFreeEnergyMinTimeBetweenUses;
    }

    #endregion
}
