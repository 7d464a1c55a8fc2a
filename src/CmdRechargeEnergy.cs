/// <summary>
/// Sends an energy recharge with the server time and applies it locally at once through
/// RechargeEnergyWithGems.
/// </summary>
public class CmdRechargeEnergy : GameServerCommand
	{
		public CmdRechargeEnergy(int serverTime) : base("energy_recharge")
		{
			Parameters.Add("serverTime", serverTime);
			GameData.Instance.PlayerData.RechargeEnergyWithGems(serverTime);
		}
	}
