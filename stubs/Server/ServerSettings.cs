// Stands in for the game's servers: the settings of the account, game and chat servers on this machine.
using System;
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

		public string ShardId = "1";

		/// <summary>
		/// Reads "--host", "--port", "--chat-port" and "--data" options; an option not given keeps
		/// its default.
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
				default:
					throw new ArgumentException("Unknown option " + args[i]);
				}
			}
			return settings;
		}
	}
}
