// Stands in for the game server: the batch endpoint that answers each command the client sends.
using System;
using System.Diagnostics;
using System.Text.Json.Nodes;

namespace StandInServer
{
	/// <summary>
	/// A batch is {cookie, playerId, commands:[{id, name, parameters}]}; the reply is
	/// {status, time, cpuTime, responses:[{id, status, parameters}]} in the same order.
	/// </summary>
	public class GameService
	{
		// GameServerCommandResponseStatus
		private const int StatusOk = 0;
		private const int StatusError = 1;
		private const int StatusServerError = 2;

		private readonly Server server;
		private readonly CommandRegistry commands = new CommandRegistry();

		public GameService(Server server)
		{
			this.server = server;
			LoginCommands.Register(commands);
			MasterListCommands.Register(commands);
			TutorialCommands.Register(commands);
			BattleCommands.Register(commands);
			PvpCommands.Register(commands);
			NotificationCommands.Register(commands);
			MissionCommands.Register(commands);
			ShopCommands.Register(commands);
			HeroCommands.Register(commands);
			RuneCommands.Register(commands);
			SquadCommands.Register(commands);
			GuildCommands.Register(commands);
			FriendCommands.Register(commands);
			AccountCommands.Register(commands);
			CheatCommands.Register(commands);
		}

		public string HandleBatch(string data)
		{
			Stopwatch watch = Stopwatch.StartNew();
			JsonObject reply = new JsonObject();
			JsonArray responses = new JsonArray();
			JsonObject batch = Json.Parse(data) as JsonObject;
			JsonArray batchCommands = Json.GetArray(batch, "commands");
			if (batchCommands == null)
			{
				reply["status"] = StatusError;
				reply["time"] = ServerState.Now();
				reply["responses"] = responses;
				return reply.ToJsonString();
			}

			string cookie = Json.GetString(batch, "cookie", string.Empty);
			string playerId = Json.GetString(batch, "playerId", string.Empty);
			lock (server.State.Sync)
			{
				foreach (JsonNode node in batchCommands)
				{
					JsonObject command = node as JsonObject;
					if (command != null)
						responses.Add(Run(command, cookie, playerId));
				}
			}

			reply["status"] = StatusOk;
			reply["time"] = ServerState.Now();
			reply["cpuTime"] = (int)watch.ElapsedMilliseconds;
			reply["responses"] = responses;
			return reply.ToJsonString();
		}

		private JsonObject Run(JsonObject command, string cookie, string playerId)
		{
			CommandContext context = new CommandContext();
			context.Server = server;
			context.Name = Json.GetString(command, "name", string.Empty);
			context.Parameters = Json.GetObject(command, "parameters") ?? new JsonObject();
			context.Now = ServerState.Now();

			int status = StatusOk;
			CommandHandler handler;
			bool needsSession;
			try
			{
				if (!commands.TryGet(context.Name, out handler, out needsSession))
					CommandContext.Refuse("Unknown command " + context.Name);
				if (needsSession)
				{
					context.Account = server.State.FindAccount(playerId);
					if (context.Account == null || context.Account.Cookie.Length == 0 || context.Account.Cookie != cookie)
						CommandContext.Refuse("No session for player " + playerId);
				}
				handler(context);
			}
			catch (CommandRefusedException e)
			{
				status = StatusError;
				context.Reply = new JsonObject();
				context.Reply["error_description"] = e.Message;
			}
			catch (Exception e)
			{
				status = StatusServerError;
				context.Reply = new JsonObject();
				context.Reply["error_description"] = e.GetType().Name + ": " + e.Message;
				Console.Error.WriteLine("Command " + context.Name + " failed: " + e);
			}

			JsonObject response = new JsonObject();
			response["id"] = Json.GetInt(command, "id", 0);
			response["status"] = status;
			response["parameters"] = context.Reply;
			return response;
		}
	}
}
