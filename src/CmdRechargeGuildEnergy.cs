/// <summary>
/// Sends a guild energy recharge with the server time and applies it locally at once through
/// RechargeGuildEnergyWithGems.
/// </summary>
public class CmdRechargeGuildEnergy : GameServerCommand
	{
		public CmdRechargeGuildEnergy(int serverTime) : base("energy_guild_recharge")
		{
			Parameters.Add("serverTime", serverTime);
			GameData.Instance.PlayerData.RechargeGuildEnergyWithGems(serverTime);
		}
	}
