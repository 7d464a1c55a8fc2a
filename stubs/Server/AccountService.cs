// Stands in for the game's account server: the form POST with op=login or op=list_shards.
using System.Collections.Specialized;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public class AccountService
	{
		// AccountLoginResponseLoginStatus
		private const int StatusOk = 0;
		private const int StatusError = 1;
		private const int StatusInvalidUser = 3;

		private readonly Server server;

		public AccountService(Server server)
		{
			this.server = server;
		}

		public string Handle(NameValueCollection form)
		{
			switch (form["op"])
			{
			case "login":
				return Login(Json.Parse(form["data"]) as JsonObject).ToJsonString();
			case "list_shards":
				return ListShards().ToJsonString();
			default:
				JsonObject error = new JsonObject();
				error["status"] = StatusError;
				error["errorDescription"] = "Unknown op " + form["op"];
				return error.ToJsonString();
			}
		}

		/// <summary>
		/// An empty player id makes a new account, unless the alias (a signed-in platform account)
		/// already has one; a known player id must come with its token. The account is synchronized
		/// in the platform when it is linked to the alias the request names. Each shard has its own
		/// game server URL (the one game server, with the shard in its query).
		/// </summary>
		private JsonObject Login(JsonObject data)
		{
			JsonObject reply = new JsonObject();
			if (data == null)
			{
				reply["status"] = StatusError;
				reply["errorDescription"] = "Missing login data";
				return reply;
			}

			string playerId = Json.GetString(data, "playerId", string.Empty);
			string token = Json.GetString(data, "token", string.Empty);
			string aliasType = Json.GetString(data, "accountAliasType", string.Empty);
			string aliasId = Json.GetString(data, "accountAliasId", string.Empty);
			bool hasAlias = aliasId.Length > 0 && aliasType.Length > 0 && aliasType != "none";

			ServerState state = server.State;
			lock (state.Sync)
			{
				Account account;
				if (playerId.Length == 0)
				{
					account = hasAlias ? state.FindAccountByAlias(aliasType, aliasId) : null;
					if (account == null)
					{
						account = CreateAccount(state);
						if (hasAlias)
						{
							account.AliasType = aliasType;
							account.AliasId = aliasId;
						}
					}
				}
				else
				{
					account = state.FindAccount(playerId);
					if (account == null || account.AccountToken != token)
					{
						reply["status"] = StatusInvalidUser;
						reply["errorDescription"] = "Unknown player or wrong token";
						return reply;
					}
				}

				account.GameServerToken = ServerState.NewSecret();

				reply["status"] = StatusOk;
				reply["errorDescription"] = string.Empty;
				reply["shardId"] = account.ShardId;
				reply["gameServerUrl"] = server.GameServerUrl + "?shard=" + account.ShardId;
				reply["chatServerUrl"] = server.ChatServerUrl;
				reply["playerId"] = account.PlayerId;
				reply["accountServerToken"] = account.AccountToken;
				reply["gameServerToken"] = account.GameServerToken;
				reply["synchronizedInCurrentPlatform"] = hasAlias && account.AliasType == aliasType && account.AliasId == aliasId;
				reply["retryInTime"] = 0;
				return reply;
			}
		}

		private Account CreateAccount(ServerState state)
		{
			Account account = new Account();
			account.PlayerId = state.NewPlayerId();
			account.AccountToken = ServerState.NewSecret();
			account.ShardId = server.Settings.ShardId;
			account.Player = server.MasterData.NewPlayer();
			account.Player["playerId"] = account.PlayerId;
			account.Squad["playerId"] = account.PlayerId;
			account.Squad["name"] = "Player " + account.PlayerId;
			state.Accounts[account.PlayerId] = account;
			return account;
		}

		private JsonArray ListShards()
		{
			JsonArray shards = new JsonArray();
			foreach (string shardId in server.Settings.ShardIds)
			{
				JsonObject shard = new JsonObject();
				shard["shardId"] = shardId;
				shard["name"] = "Shard " + shardId;
				shard["description"] = "The stand-in servers on this machine";
				shards.Add(shard);
			}
			return shards;
		}
	}
}
