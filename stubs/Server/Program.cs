// Stands in for the game's servers: the console program that runs them until Enter or Ctrl+C.
using System;
using System.Threading;

namespace StandInServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			ServerSettings settings;
			try
			{
				settings = ServerSettings.FromArgs(args);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine("Options: --host NAME --port N --chat-port N --data FOLDER --developer PLAYERID");
				return 1;
			}

			Server server = new Server(settings);
			server.Start();
			Console.WriteLine("Account server: " + server.AccountServerUrl);
			Console.WriteLine("Game server:    " + server.GameServerUrl);
			Console.WriteLine("Chat server:    " + server.ChatServerUrl);
			Console.WriteLine("Press Ctrl+C to stop.");

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
			{
				e.Cancel = true;
				stop.Set();
			};
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
