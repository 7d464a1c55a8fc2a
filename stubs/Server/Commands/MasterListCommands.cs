// Stands in for the game server: the master lists the client reads at login.
using System.Text.Json.Nodes;

namespace StandInServer
{
	public static class MasterListCommands
	{
		public static void Register(CommandRegistry commands)
		{
			commands.Add("master_list_read", ReadMasterList, false);
		}

		/// <summary>
		/// "name" -> "rows", the list's rows as they are in data/masterlists/.
		/// </summary>
		private static void ReadMasterList(CommandContext context)
		{
			string name = context.GetString("name");
			JsonArray rows = context.Data.GetList(name);
			if (rows == null)
				CommandContext.Refuse("Unknown master list " + name);
			context.Reply["rows"] = rows.DeepClone();
		}
	}
}
