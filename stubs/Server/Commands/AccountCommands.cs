// Stands in for the game server: linking the account to a platform account, switching to the account a platform account already has, and moving to another shard.
using System;
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// A platform account (alias: its type and id, as the client's PlatformLoginData gives them)
	/// belongs to one account at most. A client that is not signed in sends the type "none" and an
	/// empty id, which links nothing.
	/// </summary>
	public static class AccountCommands
	{
		// SyncAccountResponseStatus: Ok; any other status leaves the account as it is.
		private const int SyncOk = 0;
		private const int SyncNotSignedIn = 1;

		// LoginStatus
		private const int LoginOk = 0;
		private const int LoginError = 1;

		public static void Register(CommandRegistry commands)
		{
			commands.Add("login_validate_sync_account", ValidateSyncAccount);
			commands.Add("login_sync_account", SyncAccount);
			commands.Add("login_switch_shard", SwitchShard);
		}

		/// <summary>
		/// Tells whether another account has the platform account, and if so who it is (the
		/// client shows it before switching to it).
		/// </summary>
		private static void ValidateSyncAccount(CommandContext context)
		{
			if (!HasAlias(context))
			{
				context.Reply["status"] = SyncNotSignedIn;
				context.Reply["existingAccount"] = false;
				return;
			}
			Account other = OtherAccount(context);
			context.Reply["status"] = SyncOk;
			context.Reply["existingAccount"] = other != null;
			if (other != null)
			{
				context.Reply["shardId"] = other.ShardId;
				context.Reply["playerId"] = other.PlayerId;
				context.Reply["playerName"] = other.Name;
				context.Reply["playerPortraitId"] = other.PortraitId;
				context.Reply["playerLevel"] = Json.GetInt(other.Player, "level", 0);
				context.Reply["playerGems"] = Json.GetInt(other.Player, "gems", 0);
				context.Reply["playerGold"] = Json.GetInt(other.Player, "gold", 0);
			}
		}

		/// <summary>
		/// Links the platform account to this account (and renames the squad to "name" when one is
		/// given), or, when another account has it, answers that account's id and token for the
		/// client to log into.
		/// </summary>
		private static void SyncAccount(CommandContext context)
		{
			Account account = context.Account;
			context.Reply["existingAccount"] = false;
			context.Reply["playerId"] = account.PlayerId;
			context.Reply["playerToken"] = account.AccountToken;
			if (!HasAlias(context))
			{
				context.Reply["status"] = SyncNotSignedIn;
				return;
			}

			context.Reply["status"] = SyncOk;
			Account other = OtherAccount(context);
			if (other != null)
			{
				context.Reply["existingAccount"] = true;
				context.Reply["playerId"] = other.PlayerId;
				context.Reply["playerToken"] = other.AccountToken;
				return;
			}
			account.AliasType = context.GetString("accountAliasType");
			account.AliasId = context.GetString("accountAliasId");
			string name = context.GetString("name").Replace(';', ' ');
			if (name.Trim().Length > 0)
				account.Squad["name"] = name;
		}

		/// <summary>
		/// "shardId" must be one the account server lists; the account's next login is into it.
		/// </summary>
		private static void SwitchShard(CommandContext context)
		{
			string shardId = context.GetString("shardId");
			if (Array.IndexOf(context.Server.Settings.ShardIds, shardId) < 0)
			{
				context.Reply["status"] = LoginError;
				return;
			}
			context.Account.ShardId = shardId;
			context.Reply["status"] = LoginOk;
		}

		private static bool HasAlias(CommandContext context)
		{
			string aliasType = context.GetString("accountAliasType");
			return aliasType.Length > 0 && aliasType != "none" && context.GetString("accountAliasId").Length > 0;
		}

		/// <summary>
		/// The account that has the request's platform account, when it is not the player's own.
		/// </summary>
		private static Account OtherAccount(CommandContext context)
		{
			Account owner = context.State.FindAccountByAlias(context.GetString("accountAliasType"), context.GetString("accountAliasId"));
			return owner == context.Account ? null : owner;
		}
	}
}
