// Stands in for the game's servers: the settings of the account, game and chat servers on this machine.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandInServer
{
	/// <summary>
	/// Where the servers listen and where their data is. A port of 0 takes any free port.
	/// </summary>
	public class ServerSettings
	{
		public const int DefaultHttpPort = 8889;
		public const int DefaultChatPort = 8992;

		/// <summary>
		/// The host name the clients are given in the URLs; the servers listen on its addresses.
		/// </summary>
		public string Host = "localhost";

		/// <summary>
		/// Account server, game server, master lists and asset bundles.
		/// </summary>
		public int HttpPort = DefaultHttpPort;

		public int ChatPort = DefaultChatPort;

		/// <summary>
		/// Folder holding masterlists/ and newPlayer.json.
		/// </summary>
		public string DataFolder = Path.Combine(AppContext.BaseDirectory, "data");

		/// <summary>
		/// The shard new accounts start in.
		/// </summary>
		public string ShardId = "1";

		/// <summary>
		/// The shards the account server lists, which a player may switch to.
		/// </summary>
		public string[] ShardIds = { "1", "2" };

		/// <summary>
		/// The players the game server makes developers (playerType Developer): only their cheats
		/// are accepted.
		/// </summary>
		public readonly List<string> DeveloperPlayerIds = new List<string>();

		/// <summary>
		/// Reads "--host", "--port", "--chat-port", "--data" and "--developer" (a player id, as often
		/// as needed) options; an option not given keeps its default.
		/// </summary>
		public static ServerSettings FromArgs(string[] args)
		{
			ServerSettings settings = new ServerSettings();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				string value = args[i + 1];
				switch (args[i])
				{
				case "--host":
					settings.Host = value;
					break;
				case "--port":
					settings.HttpPort = int.Parse(value);
					break;
				case "--chat-port":
					settings.ChatPort = int.Parse(value);
					break;
				case "--data":
					settings.DataFolder = value;
					break;
				case "--developer":
					settings.DeveloperPlayerIds.Add(value);
					break;
				default:
					throw new ArgumentException("Unknown option " + args[i]);
				}
			}
			return settings;
		}
	}
}
