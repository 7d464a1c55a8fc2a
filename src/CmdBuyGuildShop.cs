/*
 * Buys a guild shop entry. The constructor sends the entry id with the server time and keeps both;
 * the response handler decodes any prize list and passes entry, time and prizes to
 * PlayerData.BuyGuildShop, returning its result.
 */
using System.Collections.Generic;

public class CmdBuyGuildShop : GuildCommand
	{
		private GuildShopEntry shopEntry;
		private int serverTime;

		public CmdBuyGuildShop(GuildShopEntry shopEntry, int serverTime) : base("guild_shop_buy")
		{
			Parameters.Add("id", shopEntry.Id);
			Parameters.Add("serverTime", serverTime);
			this.shopEntry = shopEntry;
			this.serverTime = serverTime;
			registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.AfterHandle;
		}

		protected override object OnResponseGuildCommandOk(Dictionary<string, object> responseParameters)
		{
			// Stays an empty array when prize is absent or empty, so BuyGuildShop receives no
			// prizes rather than null.
			PrizeData[] prize = new PrizeData[0];
			if (responseParameters.ContainsKey("prize"))
			{
				string prizeJson = (string)responseParameters["prize"];
				if (!string.IsNullOrEmpty(prizeJson))
				{
					object responseMissionProgressJson = MiniJSON.jsonDecode(prizeJson);
					prize = PrizeData.FromJsonArray(responseMissionProgressJson).ToArray();
				}
			}
			return GameData.Instance.PlayerData.BuyGuildShop(shopEntry, serverTime, prize);
		}
	}
