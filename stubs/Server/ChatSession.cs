// Stands in for the game's chat server: one connected player.
using System.Net.Sockets;
using System.Text;

namespace StandInServer
{
	public class ChatSession
	{
		public readonly TcpClient Client;
		public string PlayerId;
		public string ChannelId;
		public string GuildId;

		private readonly object writeSync = new object();

		public ChatSession(TcpClient client)
		{
			Client = client;
		}

		/// <summary>
		/// Sends one line; a player that has gone away is dropped by its own read loop.
		/// </summary>
		public void Send(string line)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
			lock (writeSync)
			{
				try
				{
					Client.GetStream().Write(bytes, 0, bytes.Length);
				}
				catch (System.IO.IOException)
				{
				}
				catch (System.ObjectDisposedException)
				{
				}
				catch (System.InvalidOperationException)
				{
				}
			}
		}
	}
}
