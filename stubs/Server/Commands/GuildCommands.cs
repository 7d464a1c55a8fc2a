// Stands in for the game server: guilds (search, create, edit, join, join requests, leave, kick, help requests, leaderboard) and the guild-war reads.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// A player's guild is the player data's "guildId"; the guilds are kept in GuildState with the
	/// client's GuildData keys. Every change moves the guild's LastUpdateTime on, and a guild
	/// command (one that sends "guildLastUpdateTime") is answered with the whole guild in
	/// "guildData" when the player's copy is older, or with "null" when the player is no longer in
	/// a guild. No guild war is ever started (guild_war_start has no caller).
	/// </summary>
	public static class GuildCommands
	{
		// GuildMode
		private const int ModeOpen = 0;
		private const int ModeInvitationOnly = 1;
		private const int ModeClosed = 2;

		// GuildMemberType
		private const int MemberNormal = 0;
		private const int MemberAdmin = 1;
		private const int MemberOwner = 2;

		// GuildJoinStatus
		private const int JoinNone = 0;
		private const int JoinAccepted = 1;
		private const int JoinRejected = 2;
		private const int JoinInvalidMode = 3;
		private const int JoinGuildDestroyed = 4;

		// PlayerNotificationType
		public const int HelpResponseNotification = 12;

		// GuildData.MAX_PENDING_REQUESTS
		private const int MaxPendingRequests = 20;

		// The stand-in's own: how long a join request waits for an answer, how often the members'
		// power ratings are summed again, how long a leaderboard holds, how many guilds a search
		// lists.
		private const int JoinRequestSeconds = 24 * 3600;
		private const int PowerRatingSeconds = 600;
		private const int LeaderboardSeconds = 300;
		private const int LeaderboardSize = 100;
		private const int ListSize = 50;

		public static void Register(CommandRegistry commands)
		{
			commands.Add("guild_list", ListGuilds);
			commands.Add("guild_read", ReadGuild);
			commands.Add("guild_create", CreateGuild);
			commands.Add("guild_update", UpdateGuild);
			commands.Add("guild_join", JoinGuild);
			commands.Add("guild_request_join", RequestJoinGuild);
			commands.Add("guild_cancel_request_join", CancelRequestJoinGuild);
			commands.Add("guild_read_pending_join_guild_update", ReadPendingJoinGuildUpdate);
			commands.Add("guild_accept_reject_request_join", AcceptRejectJoinRequests);
			commands.Add("guild_leave", LeaveGuild);
			commands.Add("guild_kick", KickFromGuild);
			commands.Add("guild_read_update", AddGuildData);
			commands.Add("guild_update_state", UpdateGuildState);
			commands.Add("guild_send_help_request", SendHelpRequest);
			commands.Add("guild_respond_help_request", RespondHelpRequest);
			commands.Add("guild_leaderboard_query", QueryLeaderboard);
			commands.Add("guild_war_read", ReadGuildWar);
			commands.Add("guild_war_read_update", AddGuildData);
			commands.Add("guild_war_update_state", AddGuildData);
			commands.Add("guild_war_season_update_read", ReadWarSeasonUpdate);
		}

		/// <summary>
		/// The login keys of the player's guild: "guild", and the answer to a join request the
		/// player has not read yet.
		/// </summary>
		public static void AddLoginData(CommandContext context)
		{
			JsonObject guild = PlayerGuild(context);
			if (guild != null)
				context.Reply["guild"] = Json.Text(Send(context, guild));
			JsonObject answer;
			if (context.State.Guilds.JoinAnswers.TryGetValue(context.Account.PlayerId, out answer))
			{
				context.State.Guilds.JoinAnswers.Remove(context.Account.PlayerId);
				context.Reply["joinGuildRequestStatus"] = Json.GetInt(answer, "joinGuildRequestStatus", JoinNone);
				context.Reply["joinGuildRequestStatusGuildId"] = Json.GetString(answer, "joinGuildRequestStatusGuildId", string.Empty);
			}
		}

		/// <summary>
		/// "searchText" -> "guilds": the guilds whose name holds the text (any case), all of them
		/// for an empty text, closed guilds left out.
		/// </summary>
		private static void ListGuilds(CommandContext context)
		{
			string searchText = context.GetString("searchText").Trim();
			JsonArray guilds = new JsonArray();
			foreach (JsonObject guild in context.State.Guilds.Guilds.Values)
			{
				if (guilds.Count == ListSize)
					break;
				if (Json.GetInt(guild, "Mode", ModeOpen) != ModeClosed && Json.GetString(guild, "Name", string.Empty).IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
					guilds.Add(Send(context, guild));
			}
			context.Reply["guilds"] = Json.Text(guilds);
		}

		/// <summary>
		/// "id" -> "data": the guild, or "" when there is no such guild (any more).
		/// </summary>
		private static void ReadGuild(CommandContext context)
		{
			JsonObject guild = FindGuild(context.State, context.GetString("id"));
			context.Reply["data"] = guild == null ? string.Empty : Json.Text(Send(context, guild));
		}

		/// <summary>
		/// A new guild (name, description, logo, country, mode, minimumPowerRating) with the player
		/// as its owner, for createGuildCostGold gold; a player in a guild or a name already taken
		/// is refused.
		/// </summary>
		private static void CreateGuild(CommandContext context)
		{
			if (PlayerGuild(context) != null)
				CommandContext.Refuse("Already in a guild");
			string name = context.GetString("name").Trim();
			if (name.Length == 0)
				CommandContext.Refuse("Empty guild name");
			foreach (JsonObject other in context.State.Guilds.Guilds.Values)
			{
				if (string.Equals(Json.GetString(other, "Name", string.Empty), name, StringComparison.OrdinalIgnoreCase))
					CommandContext.Refuse("Guild name " + name + " is taken");
			}
			SquadCommands.Pay(context.Account.Player, SquadCommands.Constant(context.Data, "createGuildCostGold", 1000), 0);

			JsonObject guild = new JsonObject();
			guild["Id"] = context.State.Guilds.NewGuildId();
			guild["Name"] = name;
			guild["Description"] = context.GetString("description");
			guild["Logo"] = context.GetString("logo");
			guild["Country"] = context.GetString("country");
			guild["Mode"] = context.GetInt("mode", ModeOpen);
			guild["MinimumPowerRating"] = Math.Max(context.GetInt("minimumPowerRating", 0), 0);
			guild["AveragePowerRating"] = 0;
			guild["TotalPowerRating"] = 0;
			guild["BoughtUpgrades"] = new JsonArray();
			guild["WarsWon"] = 0;
			guild["WarsLost"] = 0;
			guild["Currency"] = 0;
			guild["LastUpdateTime"] = 0;
			guild["MembersPowerRatingNUT"] = context.Now + PowerRatingSeconds;
			guild["Members"] = new JsonArray();
			guild["PendingJoinGuildRequests"] = new JsonArray();
			guild["PendingInviteGuildRequests"] = new JsonArray();
			guild["LastHelpRequestId"] = 0;
			guild["HelpRequests"] = new JsonArray();
			context.State.Guilds.Guilds[Json.GetString(guild, "Id", string.Empty)] = guild;

			AddMember(context, guild, context.Account, MemberOwner);
			AddGuildData(context);
		}

		/// <summary>
		/// An admin or the owner sets the guild's description, logo, country, mode and minimum power
		/// rating (the name stays).
		/// </summary>
		private static void UpdateGuild(CommandContext context)
		{
			JsonObject guild = PlayerGuild(context);
			if (guild == null || !IsAdminOrOwner(guild, context.Account.PlayerId))
				CommandContext.Refuse("Only a guild's admins edit it");
			guild["Description"] = context.GetString("description");
			guild["Logo"] = context.GetString("logo");
			guild["Country"] = context.GetString("country");
			guild["Mode"] = context.GetInt("mode", ModeOpen);
			guild["MinimumPowerRating"] = Math.Max(context.GetInt("minimumPowerRating", 0), 0);
			Touch(guild, context.Now);
			AddGuildData(context);
		}

		/// <summary>
		/// "id" -> "joinStatus" and, when Accepted, the guild in "data". Only an open guild takes
		/// players at once; a full one, or one whose minimum power rating is above the player's, or
		/// a player still in the join cooldown, is Rejected.
		/// </summary>
		private static void JoinGuild(CommandContext context)
		{
			if (PlayerGuild(context) != null)
				CommandContext.Refuse("Already in a guild");
			JsonObject guild = FindGuild(context.State, context.GetString("id"));
			int status = JoinAccepted;
			if (guild == null)
				status = JoinGuildDestroyed;
			else if (Json.GetInt(guild, "Mode", ModeOpen) != ModeOpen)
				status = JoinInvalidMode;
			else if (InJoinCooldown(context) || !CanTake(context, guild, context.Account))
				status = JoinRejected;

			context.Reply["joinStatus"] = status;
			if (status == JoinAccepted)
			{
				AddMember(context, guild, context.Account, MemberNormal);
				context.Account.Player["lastJoinGuildTime"] = context.Now;
				context.Reply["data"] = Json.Text(Send(context, guild));
			}
		}

		/// <summary>
		/// "id", "message" -> "joinStatus" and, when Accepted, the pending request in "data". Only
		/// an invitation-only guild takes requests; a player has one request at a time.
		/// </summary>
		private static void RequestJoinGuild(CommandContext context)
		{
			if (PlayerGuild(context) != null)
				CommandContext.Refuse("Already in a guild");
			JsonObject guild = FindGuild(context.State, context.GetString("id"));
			int status = JoinAccepted;
			if (guild == null)
				status = JoinGuildDestroyed;
			else if (Json.GetInt(guild, "Mode", ModeOpen) != ModeInvitationOnly)
				status = JoinInvalidMode;
			else if (InJoinCooldown(context) || !CanTake(context, guild, context.Account) || List(guild, "PendingJoinGuildRequests").Count >= MaxPendingRequests)
				status = JoinRejected;

			context.Reply["joinStatus"] = status;
			if (status != JoinAccepted)
				return;

			CancelPendingRequest(context, context.Account);
			context.State.Guilds.JoinAnswers.Remove(context.Account.PlayerId);
			JsonObject request = new JsonObject();
			request["guildId"] = Json.GetString(guild, "Id", string.Empty);
			request["playerId"] = context.Account.PlayerId;
			request["playerName"] = context.Account.Name;
			request["playerPortraitId"] = context.Account.PortraitId;
			request["playerPowerRating"] = PowerRating(context.Data, context.Account);
			request["message"] = context.GetString("message");
			request["expirationTime"] = context.Now + JoinRequestSeconds;
			List(guild, "PendingJoinGuildRequests").Add(request.DeepClone());
			context.Account.Player["pendingJoinGuildRequest"] = request.DeepClone();
			Touch(guild, context.Now);
			context.Reply["data"] = Json.Text(request);
		}

		private static void CancelRequestJoinGuild(CommandContext context)
		{
			CancelPendingRequest(context, context.Account);
		}

		/// <summary>
		/// "data": {guild, joinGuildRequestStatus, joinGuildRequestStatusGuildId}, the answer to the
		/// player's join request once there is one (an expired request is Rejected, a request to a
		/// guild that is gone GuildDestroyed), None while it waits.
		/// </summary>
		private static void ReadPendingJoinGuildUpdate(CommandContext context)
		{
			JsonObject player = context.Account.Player;
			JsonObject pending = Json.GetObject(player, "pendingJoinGuildRequest");
			if (pending != null)
			{
				string guildId = Json.GetString(pending, "guildId", string.Empty);
				if (FindGuild(context.State, guildId) == null)
					Answer(context, context.Account, JoinGuildDestroyed, guildId);
				else if (context.Now >= Json.GetInt(pending, "expirationTime", 0))
					Answer(context, context.Account, JoinRejected, guildId);
			}

			JsonObject data = new JsonObject();
			data["joinGuildRequestStatus"] = JoinNone;
			data["joinGuildRequestStatusGuildId"] = string.Empty;
			JsonObject answer;
			if (context.State.Guilds.JoinAnswers.TryGetValue(context.Account.PlayerId, out answer))
			{
				context.State.Guilds.JoinAnswers.Remove(context.Account.PlayerId);
				JsonObject guild = PlayerGuild(context);
				int status = Json.GetInt(answer, "joinGuildRequestStatus", JoinNone);
				if (status == JoinAccepted && guild == null)
					status = JoinGuildDestroyed;
				data["joinGuildRequestStatus"] = status;
				data["joinGuildRequestStatusGuildId"] = Json.GetString(answer, "joinGuildRequestStatusGuildId", string.Empty);
				if (status == JoinAccepted)
					data["guild"] = Send(context, guild);
			}
			context.Reply["data"] = Json.Text(data);
		}

		/// <summary>
		/// An admin or the owner answers join requests ("acceptPlayerIds", "rejectPlayerIds", comma
		/// separated): an accepted player who is still free joins while there is room, and the new
		/// members come back in "acceptedMembers".
		/// </summary>
		private static void AcceptRejectJoinRequests(CommandContext context)
		{
			JsonObject guild = PlayerGuild(context);
			if (guild == null || !IsAdminOrOwner(guild, context.Account.PlayerId))
				CommandContext.Refuse("Only a guild's admins answer join requests");
			string guildId = Json.GetString(guild, "Id", string.Empty);

			JsonArray accepted = new JsonArray();
			foreach (string playerId in context.GetString("acceptPlayerIds").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				Account account = context.State.FindAccount(playerId);
				JsonObject request = PendingRequest(guild, playerId);
				if (account == null || request == null)
					continue;
				if (context.Now >= Json.GetInt(request, "expirationTime", 0) || FindGuild(context.State, Json.GetString(account.Player, "guildId", null)) != null || !CanTake(context, guild, account))
				{
					Answer(context, account, JoinRejected, guildId);
					continue;
				}
				accepted.Add(AddMember(context, guild, account, MemberNormal).DeepClone());
				account.Player["lastJoinGuildTime"] = context.Now;
				Answer(context, account, JoinAccepted, guildId);
			}
			foreach (string playerId in context.GetString("rejectPlayerIds").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				Account account = context.State.FindAccount(playerId);
				if (account != null && PendingRequest(guild, playerId) != null)
					Answer(context, account, JoinRejected, guildId);
			}
			context.Reply["acceptedMembers"] = Json.Text(accepted);
			AddGuildData(context);
		}

		private static void LeaveGuild(CommandContext context)
		{
			JsonObject guild = PlayerGuild(context);
			if (guild != null)
				RemoveMember(context, guild, context.Account.PlayerId);
		}

		/// <summary>
		/// "playerIdToKick": the owner puts out any other member, an admin a normal member.
		/// </summary>
		private static void KickFromGuild(CommandContext context)
		{
			JsonObject guild = PlayerGuild(context);
			string playerId = context.GetString("playerIdToKick");
			JsonObject kicker = guild == null ? null : Member(guild, context.Account.PlayerId);
			JsonObject kicked = guild == null ? null : Member(guild, playerId);
			if (kicker == null || kicked == null || kicked == kicker)
				CommandContext.Refuse("No such member to kick: " + playerId);
			int kickerType = Json.GetInt(kicker, "MemberType", MemberNormal);
			if (kickerType != MemberOwner && !(kickerType == MemberAdmin && Json.GetInt(kicked, "MemberType", MemberNormal) == MemberNormal))
				CommandContext.Refuse("Not allowed to kick " + playerId);
			RemoveMember(context, guild, playerId);
			AddGuildData(context);
		}

		/// <summary>
		/// Once the guild's MembersPowerRatingNUT has passed, the members' power ratings are worked
		/// out again from their squads and the guild is ranked again.
		/// </summary>
		private static void UpdateGuildState(CommandContext context)
		{
			JsonObject guild = PlayerGuild(context);
			if (guild != null && context.Now >= Json.GetInt(guild, "MembersPowerRatingNUT", 0))
			{
				foreach (JsonObject member in List(guild, "Members"))
				{
					Account account = context.State.FindAccount(Json.GetString(member, "PlayerId", null));
					if (account != null)
						member["PowerRating"] = PowerRating(context.Data, account);
				}
				Rank(guild);
				guild["MembersPowerRatingNUT"] = context.Now + PowerRatingSeconds;
				Touch(guild, context.Now);
			}
			AddGuildData(context);
		}

		/// <summary>
		/// "requestType", "requestParameters", "message", "force" -> the new help request in
		/// "data". A player whose last request still waits for an answer may ask again only with
		/// "force", which costs guildForceHelpRequestCostGems gems.
		/// </summary>
		private static void SendHelpRequest(CommandContext context)
		{
			JsonObject guild = PlayerGuild(context);
			if (guild == null)
				CommandContext.Refuse("Not in a guild");
			bool force = context.GetBool("force");
			JsonArray requests = List(guild, "HelpRequests");
			for (int i = requests.Count - 1; i >= 0; i--)
			{
				JsonObject request = (JsonObject)requests[i];
				if (CanBeDeleted(request, context.Now))
					requests.RemoveAt(i);
				else if (!force && Json.GetString(request, "playerId", null) == context.Account.PlayerId && Json.GetObject(request, "response") == null && context.Now < Json.GetInt(request, "expirationTime", 0))
					CommandContext.Refuse("The last help request still waits for an answer");
			}
			if (force)
				SquadCommands.Pay(context.Account.Player, 0, SquadCommands.Constant(context.Data, "guildForceHelpRequestCostGems", 1));

			JsonObject helpRequest = new JsonObject();
			helpRequest["guildId"] = Json.GetString(guild, "Id", string.Empty);
			helpRequest["requestId"] = Json.GetInt(guild, "LastHelpRequestId", 0) + 1;
			helpRequest["playerId"] = context.Account.PlayerId;
			helpRequest["serverTime"] = context.Now;
			helpRequest["expirationTime"] = context.Now + SquadCommands.Constant(context.Data, "guildHelpRequestExpirationTime", 5 * 3600);
			helpRequest["requestType"] = context.GetInt("requestType", 0);
			helpRequest["requestParameters"] = context.GetString("requestParameters");
			helpRequest["message"] = context.GetString("message");
			guild["LastHelpRequestId"] = Json.GetInt(helpRequest, "requestId", 0);
			requests.Add(helpRequest.DeepClone());
			Touch(guild, context.Now);
			context.Reply["data"] = Json.Text(helpRequest);
			AddGuildData(context);
		}

		/// <summary>
		/// "requestId", "responseParameters" (the id of the hero lent) -> the answer in "data": the
		/// hero and its runes lent for guildHelpExpirationTime seconds. The member who asked gets a
		/// GuildHelpRequestResponse notification; a request already answered or expired gets no
		/// answer.
		/// </summary>
		private static void RespondHelpRequest(CommandContext context)
		{
			JsonObject guild = PlayerGuild(context);
			JsonObject request = null;
			foreach (JsonObject other in List(guild, "HelpRequests"))
			{
				if (Json.GetInt(other, "requestId", 0) == context.GetInt("requestId", -1))
					request = other;
			}
			if (request == null)
				CommandContext.Refuse("No such help request");
			string askerId = Json.GetString(request, "playerId", string.Empty);
			if (askerId == context.Account.PlayerId)
				CommandContext.Refuse("A player can't answer their own help request");
			int heroId;
			JsonObject hero = int.TryParse(context.GetString("responseParameters"), out heroId) ? context.Account.GetHero(heroId) : null;
			if (hero == null)
				CommandContext.Refuse("No such hero: " + context.GetString("responseParameters"));
			foreach (JsonObject other in List(guild, "HelpRequests"))
			{
				JsonObject lent = Json.GetObject(other, "response");
				if (lent != null && Json.GetString(lent, "playerId", null) == context.Account.PlayerId && context.Now < Json.GetInt(lent, "expirationTime", 0) && Json.GetInt(Json.GetObject(lent, "hero"), "id", -1) == heroId)
					CommandContext.Refuse("Hero " + heroId + " is lent already");
			}

			if (Json.GetObject(request, "response") == null && context.Now < Json.GetInt(request, "expirationTime", 0))
			{
				JsonObject response = new JsonObject();
				response["guildId"] = Json.GetString(guild, "Id", string.Empty);
				response["requestId"] = Json.GetInt(request, "requestId", 0);
				response["playerId"] = context.Account.PlayerId;
				response["serverTime"] = context.Now;
				response["expirationTime"] = context.Now + SquadCommands.Constant(context.Data, "guildHelpExpirationTime", 24 * 3600);
				response["hero"] = hero.DeepClone();
				response["heroRunes"] = EquippedRunes(context.Account, hero);
				request["response"] = response.DeepClone();
				Count(guild, context.Account.PlayerId, "HeroesShared");
				Count(guild, askerId, "HeroesReceived");
				Touch(guild, context.Now);

				JsonObject notification = NotificationCommands.Add(context.State, askerId, HelpResponseNotification, context.Now);
				notification["guildHelpRequestResponse"] = response.DeepClone();
				notification["expirationTime"] = Json.GetInt(response, "expirationTime", 0);
				context.Reply["data"] = Json.Text(response);
			}
			AddGuildData(context);
		}

		/// <summary>
		/// The player accepted the answer to a help request (its notification): the hero lent is
		/// the player's help hero until the answer expires. False when it has expired.
		/// </summary>
		public static bool TakeHelpHero(CommandContext context, JsonObject notification)
		{
			JsonObject response = Json.GetObject(notification, "guildHelpRequestResponse");
			if (response == null || context.Now >= Json.GetInt(response, "expirationTime", 0))
				return false;
			JsonObject player = context.Account.Player;
			player["guildHelpHero"] = Json.GetObject(response, "hero").DeepClone();
			player["guildHelpHeroRunes"] = (Json.GetArray(response, "heroRunes") ?? new JsonArray()).DeepClone();
			player["guildHelpHeroExpirationTime"] = Json.GetInt(response, "expirationTime", 0);
			player["guildHelpHeroRequestId"] = Json.GetInt(response, "requestId", 0);
			return true;
		}

		/// <summary>
		/// "data": the guilds by total power rating, strongest first (Position from 0).
		/// </summary>
		private static void QueryLeaderboard(CommandContext context)
		{
			List<JsonObject> guilds = new List<JsonObject>(context.State.Guilds.Guilds.Values);
			guilds.Sort((x, y) => Json.GetInt(y, "TotalPowerRating", 0).CompareTo(Json.GetInt(x, "TotalPowerRating", 0)));
			JsonArray entries = new JsonArray();
			for (int i = 0; i < guilds.Count && i < LeaderboardSize; i++)
			{
				JsonObject entry = new JsonObject();
				entry["Position"] = i;
				entry["TotalPowerRating"] = Json.GetInt(guilds[i], "TotalPowerRating", 0);
				entry["GuildId"] = Json.GetString(guilds[i], "Id", string.Empty);
				entry["GuildName"] = Json.GetString(guilds[i], "Name", string.Empty);
				entry["GuildLogo"] = Json.GetString(guilds[i], "Logo", string.Empty);
				entry["GuildMembers"] = List(guilds[i], "Members").Count;
				entry["GuildMaxMembers"] = MaxMembers(context.Data);
				entries.Add(entry);
			}
			JsonObject data = new JsonObject();
			data["ExpirationTime"] = context.Now + LeaderboardSeconds;
			data["Entries"] = entries;
			context.Reply["data"] = Json.Text(data);
		}

		/// <summary>
		/// "warData": the guild's war; no war is ever started, so "null" (the client drops any war
		/// it holds).
		/// </summary>
		private static void ReadGuildWar(CommandContext context)
		{
			context.Reply["warData"] = "null";
		}

		/// <summary>
		/// "data": the war seasons; none runs, so there is no season and no next start time.
		/// </summary>
		private static void ReadWarSeasonUpdate(CommandContext context)
		{
			JsonObject data = new JsonObject();
			data["NextWarSeasonStartTime"] = 0;
			context.Reply["data"] = Json.Text(data);
		}

		/// <summary>
		/// "guildData": the player's guild when the player's copy ("guildLastUpdateTime") is older
		/// than it, "null" when the player has a copy but no guild any more.
		/// </summary>
		private static void AddGuildData(CommandContext context)
		{
			JsonObject guild = PlayerGuild(context);
			int lastUpdateTime = context.GetInt("guildLastUpdateTime", 0);
			if (guild == null)
			{
				if (lastUpdateTime != 0)
					context.Reply["guildData"] = "null";
			}
			else if (Json.GetInt(guild, "LastUpdateTime", 0) != lastUpdateTime)
			{
				context.Reply["guildData"] = Json.Text(Send(context, guild));
			}
		}

		private static JsonObject PlayerGuild(CommandContext context)
		{
			return FindGuild(context.State, Json.GetString(context.Account.Player, "guildId", null));
		}

		private static JsonObject FindGuild(ServerState state, string guildId)
		{
			JsonObject guild;
			if (guildId == null || !state.Guilds.Guilds.TryGetValue(guildId, out guild))
				return null;
			return guild;
		}

		/// <summary>
		/// The guild as a player gets it: each member's and join request's name and portrait as the
		/// player's squad has them now, expired join requests left out.
		/// </summary>
		private static JsonObject Send(CommandContext context, JsonObject guild)
		{
			JsonObject copy = (JsonObject)guild.DeepClone();
			foreach (JsonObject member in List(copy, "Members"))
			{
				Account account = context.State.FindAccount(Json.GetString(member, "PlayerId", null));
				if (account != null)
				{
					member["Name"] = account.Name;
					member["PortraitId"] = account.PortraitId;
				}
			}
			JsonArray requests = List(copy, "PendingJoinGuildRequests");
			for (int i = requests.Count - 1; i >= 0; i--)
			{
				if (context.Now >= Json.GetInt((JsonObject)requests[i], "expirationTime", 0))
					requests.RemoveAt(i);
			}
			return copy;
		}

		private static JsonArray List(JsonObject guild, string key)
		{
			JsonArray list = Json.GetArray(guild, key);
			if (list == null)
			{
				list = new JsonArray();
				if (guild != null)
					guild[key] = list;
			}
			return list;
		}

		private static JsonObject Member(JsonObject guild, string playerId)
		{
			foreach (JsonObject member in List(guild, "Members"))
			{
				if (Json.GetString(member, "PlayerId", null) == playerId)
					return member;
			}
			return null;
		}

		private static bool IsAdminOrOwner(JsonObject guild, string playerId)
		{
			JsonObject member = Member(guild, playerId);
			return member != null && Json.GetInt(member, "MemberType", MemberNormal) != MemberNormal;
		}

		private static JsonObject PendingRequest(JsonObject guild, string playerId)
		{
			foreach (JsonObject request in List(guild, "PendingJoinGuildRequests"))
			{
				if (Json.GetString(request, "playerId", null) == playerId)
					return request;
			}
			return null;
		}

		/// <summary>
		/// Room for one more, and the player's power rating at least the guild's minimum (as the
		/// client's GuildData.CanAddMember).
		/// </summary>
		private static bool CanTake(CommandContext context, JsonObject guild, Account account)
		{
			return List(guild, "Members").Count < MaxMembers(context.Data) && PowerRating(context.Data, account) >= Json.GetInt(guild, "MinimumPowerRating", 0);
		}

		/// <summary>
		/// minGuildCapacity: no guild upgrade is ever bought (guild_upgrade_start has no caller).
		/// </summary>
		private static int MaxMembers(MasterData data)
		{
			return SquadCommands.Constant(data, "minGuildCapacity", 5);
		}

		private static bool InJoinCooldown(CommandContext context)
		{
			return context.Now < Json.GetInt(context.Account.Player, "lastJoinGuildTime", 0) + SquadCommands.Constant(context.Data, "joinGuildCooldownTime", 3600);
		}

		/// <summary>
		/// The player joins the guild (its join request, if any, is done with) and the guild is
		/// ranked again.
		/// </summary>
		private static JsonObject AddMember(CommandContext context, JsonObject guild, Account account, int memberType)
		{
			CancelPendingRequest(context, account);
			JsonObject member = new JsonObject();
			member["PlayerId"] = account.PlayerId;
			member["Name"] = account.Name;
			member["PortraitId"] = account.PortraitId;
			member["PowerRating"] = PowerRating(context.Data, account);
			member["Position"] = List(guild, "Members").Count;
			member["LastPosition"] = List(guild, "Members").Count;
			member["MemberType"] = memberType;
			member["HeroesShared"] = 0;
			member["HeroesReceived"] = 0;
			List(guild, "Members").Add(member);
			account.Player["guildId"] = Json.GetString(guild, "Id", string.Empty);
			Rank(guild);
			Touch(guild, context.Now);
			return member;
		}

		/// <summary>
		/// The player leaves the guild. An owner who leaves hands the guild to the strongest admin,
		/// else to the strongest member (as the client's GuildData.RemoveMember); a guild left empty
		/// is gone.
		/// </summary>
		private static void RemoveMember(CommandContext context, JsonObject guild, string playerId)
		{
			JsonObject member = Member(guild, playerId);
			JsonArray members = List(guild, "Members");
			if (Json.GetInt(member, "MemberType", MemberNormal) == MemberOwner)
			{
				JsonObject heir = Strongest(members, MemberAdmin) ?? Strongest(members, MemberNormal);
				if (heir != null)
					heir["MemberType"] = MemberOwner;
			}
			members.Remove(member);
			Account account = context.State.FindAccount(playerId);
			if (account != null)
				account.Player.Remove("guildId");
			if (members.Count == 0)
			{
				context.State.Guilds.Guilds.Remove(Json.GetString(guild, "Id", string.Empty));
				return;
			}
			Rank(guild);
			Touch(guild, context.Now);
		}

		private static JsonObject Strongest(JsonArray members, int memberType)
		{
			JsonObject strongest = null;
			foreach (JsonObject member in members)
			{
				if (Json.GetInt(member, "MemberType", MemberNormal) == memberType && (strongest == null || Json.GetInt(member, "PowerRating", 0) > Json.GetInt(strongest, "PowerRating", 0)))
					strongest = member;
			}
			return strongest;
		}

		/// <summary>
		/// Members by power rating, strongest first (Position from 0, LastPosition the one before);
		/// the guild's total and average power rating.
		/// </summary>
		private static void Rank(JsonObject guild)
		{
			JsonArray members = List(guild, "Members");
			List<JsonObject> sorted = new List<JsonObject>();
			foreach (JsonObject member in members)
				sorted.Add(member);
			sorted.Sort((x, y) => Json.GetInt(y, "PowerRating", 0).CompareTo(Json.GetInt(x, "PowerRating", 0)));
			members.Clear();
			long total = 0;
			for (int i = 0; i < sorted.Count; i++)
			{
				sorted[i]["LastPosition"] = Json.GetInt(sorted[i], "Position", i);
				sorted[i]["Position"] = i;
				total += Json.GetInt(sorted[i], "PowerRating", 0);
				members.Add(sorted[i]);
			}
			guild["TotalPowerRating"] = total;
			guild["AveragePowerRating"] = sorted.Count == 0 ? 0 : total / sorted.Count;
		}

		/// <summary>
		/// Each change gets a later LastUpdateTime, so a player's copy from the same second still
		/// reads as older.
		/// </summary>
		private static void Touch(JsonObject guild, int now)
		{
			guild["LastUpdateTime"] = Math.Max(now, Json.GetInt(guild, "LastUpdateTime", 0) + 1);
		}

		private static void Count(JsonObject guild, string playerId, string key)
		{
			JsonObject member = Member(guild, playerId);
			if (member != null)
				member[key] = Json.GetInt(member, key, 0) + 1;
		}

		/// <summary>
		/// As the client's GuildHelpRequestData.CanBeDeleted: expired, and any answer expired too.
		/// </summary>
		private static bool CanBeDeleted(JsonObject request, int now)
		{
			JsonObject response = Json.GetObject(request, "response");
			return now >= Json.GetInt(request, "expirationTime", 0) && (response == null || now >= Json.GetInt(response, "expirationTime", 0));
		}

		/// <summary>
		/// The answer to the player's join request (kept until the player reads it); the request
		/// is done with.
		/// </summary>
		private static void Answer(CommandContext context, Account account, int status, string guildId)
		{
			JsonObject answer = new JsonObject();
			answer["joinGuildRequestStatus"] = status;
			answer["joinGuildRequestStatusGuildId"] = guildId;
			context.State.Guilds.JoinAnswers[account.PlayerId] = answer;
			CancelPendingRequest(context, account);
		}

		/// <summary>
		/// Takes back the player's join request, if any.
		/// </summary>
		private static void CancelPendingRequest(CommandContext context, Account account)
		{
			JsonObject pending = Json.GetObject(account.Player, "pendingJoinGuildRequest");
			if (pending == null)
				return;
			JsonObject guild = FindGuild(context.State, Json.GetString(pending, "guildId", null));
			JsonObject request = guild == null ? null : PendingRequest(guild, account.PlayerId);
			if (request != null)
			{
				List(guild, "PendingJoinGuildRequests").Remove(request);
				Touch(guild, context.Now);
			}
			account.Player.Remove("pendingJoinGuildRequest");
		}

		/// <summary>
		/// Copies of the runes (the squad's "runes") the hero has on.
		/// </summary>
		public static JsonArray EquippedRunes(Account account, JsonObject hero)
		{
			JsonArray runes = new JsonArray();
			foreach (JsonNode node in Json.GetArray(hero, "equippedRunes") ?? new JsonArray())
			{
				int runeId = Json.GetInt(node as JsonObject, "runeId", -1);
				foreach (JsonNode rune in SquadCommands.Runes(account.Squad))
				{
					if (Json.GetInt((JsonObject)rune, "Id", -2) == runeId)
						runes.Add(rune.DeepClone());
				}
			}
			return runes;
		}

		/// <summary>
		/// The squad's power rating, as the client's HeroData.CalculatePowerRating sums it: per hero
		/// the avatar's PowerRating times (level + 1) times (quality + 1), (skill level + 1)^2 times
		/// PowerRating / 50 per skill, (rune level + 1)^2 times PowerRating times (rune quality + 1)
		/// / 75 per rune worn, all times 1.3 for an awakened avatar.
		/// </summary>
		public static long PowerRating(MasterData data, Account account)
		{
			long total = 0;
			foreach (JsonNode node in account.Heroes)
			{
				JsonObject hero = (JsonObject)node;
				JsonObject avatar = data.GetRow("avatars", Json.GetString(hero, "avatarId", string.Empty));
				if (avatar == null)
					continue;
				long basePower = Json.GetInt(avatar, "PowerRating", 0);
				long rating = basePower * (Json.GetInt(hero, "level", 0) + 1) * (Json.GetInt(hero, "quality", 0) + 1);
				foreach (string key in new[] { "Skill1Id", "Skill2Id", "Skill3Id", "Skill4Id", "LeaderSkillId" })
				{
					string skillId = Json.GetString(avatar, key, string.Empty);
					if (skillId.Length == 0 || data.GetRow("skills", skillId) == null)
						continue;
					long level = SkillLevel(hero, skillId) + 1;
					rating += level * level * basePower / 50;
				}
				foreach (JsonNode rune in EquippedRunes(account, hero))
				{
					long level = Json.GetInt((JsonObject)rune, "Level", 0) + 1;
					rating += level * level * basePower * (Json.GetInt((JsonObject)rune, "Quality", 0) + 1) / 75;
				}
				if (Json.GetBool(avatar, "IsAwaken", false))
					rating = rating * 130 / 100;
				total += rating;
			}
			return total;
		}

		private static int SkillLevel(JsonObject hero, string skillId)
		{
			foreach (JsonNode node in Json.GetArray(hero, "skillLevels") ?? new JsonArray())
			{
				if (Json.GetString(node as JsonObject, "skillId", null) == skillId)
					return Json.GetInt((JsonObject)node, "level", 0);
			}
			return 0;
		}
	}
}
