// Stands in for the game's servers: one command of a batch, as a handler sees it.
using System.Text.Json.Nodes;

namespace StandInServer
{
	public class CommandContext
	{
		public Server Server;
		public string Name;
		public JsonObject Parameters;
		/// <summary>
		/// The reply's "parameters"; handlers add the keys the client's Cmd class reads.
		/// </summary>
		public JsonObject Reply = new JsonObject();
		/// <summary>
		/// The batch's player; null only for commands that need no session.
		/// </summary>
		public Account Account;
		public int Now;

		public ServerState State
		{
			get { return Server.State; }
		}

		public MasterData Data
		{
			get { return Server.MasterData; }
		}

		public string GetString(string key)
		{
			return Json.GetString(Parameters, key, string.Empty);
		}

		public int GetInt(string key, int def)
		{
			return Json.GetInt(Parameters, key, def);
		}

		public bool GetBool(string key)
		{
			return Json.GetBool(Parameters, key, false);
		}

		public static void Refuse(string reason)
		{
			throw new CommandRefusedException(reason);
		}
	}
}
