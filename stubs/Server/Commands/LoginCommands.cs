// Stands in for the game server: the game login that opens a session and sends the player's data.
using System;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public static class LoginCommands
	{
		// LoginStatus
		private const int LoginOk = 0;
		private const int LoginInvalidUser = 4;

		// PlayerType
		private const int PlayerNormal = 0;
		private const int PlayerDeveloper = 1;

		public const string ServerVersion = "1";

		public static void Register(CommandRegistry commands)
		{
			commands.Add("login", Login, false);
		}

		/// <summary>
		/// The player id and game server token come from the account server's login; a good pair
		/// gets a new session cookie, the server's time and the player's data, each structured value
		/// as JSON text.
		/// </summary>
		private static void Login(CommandContext context)
		{
			Account account = context.State.FindAccount(context.GetString("playerId"));
			if (account == null || account.GameServerToken == null || account.GameServerToken != context.GetString("token"))
			{
				context.Reply["status"] = LoginInvalidUser;
				context.Reply["statusDescription"] = "Unknown player or wrong token";
				return;
			}

			account.Cookie = ServerState.NewSecret();
			DateTime now = DateTimeOffset.FromUnixTimeSeconds(context.Now).UtcDateTime;

			JsonObject reply = context.Reply;
			reply["status"] = LoginOk;
			reply["statusDescription"] = string.Empty;
			reply["cookie"] = account.Cookie;
			reply["serverTime"] = context.Now;
			reply["serverDayStartTime"] = (int)new DateTimeOffset(now.Date, TimeSpan.Zero).ToUnixTimeSeconds();
			reply["serverDayOfWeek"] = ServerDayOfWeek(now.DayOfWeek);
			reply["serverVersion"] = ServerVersion;
			context.Account = account;
			ShopCommands.AddLoginData(context);
			GuildCommands.AddLoginData(context);
			FriendCommands.AddLoginData(context);
			BattleCommands.AddLoginData(context);
			// The week first: a week that ended resets honor in the player data.
			reply["activePvpWeeklyData"] = Json.Text(PvpCommands.CurrentWeek(context));
			account.Player["playerType"] = CheatCommands.IsDeveloper(context.Server, account) ? PlayerDeveloper : PlayerNormal;
			reply["playerData"] = Json.Text(account.Player);
			reply["newBattles"] = "[]";
			reply["newBattlesRevengeOpponentIds"] = "[]";
			reply["activeLimitedTimeSales"] = "[]";
			reply["activeNotifications"] = Json.Text(NotificationCommands.PlayerNotifications(context));
			reply["platform"] = context.GetString("platformId");
		}

		/// <summary>
		/// The client's ServerDayOfWeek: Any = 0, then Monday = 1 to Sunday = 7.
		/// </summary>
		private static int ServerDayOfWeek(DayOfWeek day)
		{
			return day == DayOfWeek.Sunday ? 7 : (int)day;
		}
	}
}
