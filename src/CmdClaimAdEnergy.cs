/// <summary>
/// Claims the ad-reward energy. The constructor adds GameConstants.AdNetworkFreeEnergyAmount
/// single-player energy locally and spends the free-energy ad use at serverTime.
/// </summary>
public class CmdClaimAdEnergy : GameServerCommand
{
    public CmdClaimAdEnergy(int serverTime) : base("ad_claim_energy")
    {
        Parameters.Add("serverTime", serverTime);

        GameData.Instance.PlayerData.AddSinglePlayerEnergy(GameConstants.AdNetworkFreeEnergyAmount, serverTime);
        GameData.Instance.PlayerData.AdNetworkData.freeEnergy.Use(serverTime);
    }
}
