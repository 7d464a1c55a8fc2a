// Stands in for the game's servers: what they keep in memory while they run.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// Accounts and battles, shared by the account, game and chat servers. Callers lock Sync
	/// while they read or change it.
	/// </summary>
	public class ServerState
	{
		public readonly object Sync = new object();
		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public readonly Dictionary<string, Battle> Battles = new Dictionary<string, Battle>();
		/// <summary>
		/// Every player's notifications (the client's PlayerNotificationData keys, "playerId" the
		/// player's), kept until the player processes them.
		/// </summary>
		public readonly List<JsonObject> Notifications = new List<JsonObject>();
		public readonly PvpState Pvp = new PvpState();
		public readonly GuildState Guilds = new GuildState();
		public readonly FriendState Friends = new FriendState();
		public readonly Random Random = new Random();

		private int nextPlayerNumber = 1;
		private int nextBattleNumber = 1;
		private int nextNotificationNumber = 1;

		public Account FindAccount(string playerId)
		{
			Account account;
			if (playerId == null || !Accounts.TryGetValue(playerId, out account))
				return null;
			return account;
		}

		public Account FindAccountByAlias(string aliasType, string aliasId)
		{
			foreach (Account account in Accounts.Values)
			{
				if (account.AliasType == aliasType && account.AliasId == aliasId)
					return account;
			}
			return null;
		}

		public string NewPlayerId()
		{
			return "p" + (nextPlayerNumber++);
		}

		public string NewBattleId()
		{
			return "b" + (nextBattleNumber++);
		}

		public string NewNotificationId()
		{
			return "n" + (nextNotificationNumber++);
		}

		/// <summary>
		/// A random hexadecimal secret for tokens and session cookies.
		/// </summary>
		public static string NewSecret()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		}

		public static int Now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
