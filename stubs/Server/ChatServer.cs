// Stands in for the game's chat server: the TCP line protocol of the client's ServerConnectionSocket.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StandInServer
{
	/// <summary>
	/// One "command parameters" line per message, UTF-8. The client's first line is
	/// "playerId token shardId" (token = the game server token of its account login); the server
	/// answers "time" and the channel it put the player in, then relays channel, guild and private
	/// messages as "cmd serverTime userId escapedName portrait text", and tells guild members when
	/// another member comes online or goes offline.
	/// </summary>
	public class ChatServer
	{
		public const string DefaultChannel = "global";

		private readonly Server server;
		private readonly List<TcpListener> listeners = new List<TcpListener>();
		private readonly List<ChatSession> sessions = new List<ChatSession>();

		public int Port { get; private set; }

		public ChatServer(Server server)
		{
			this.server = server;
		}

		/// <summary>
		/// Listens on every address of the host name (a client connects to the first one its lookup
		/// gives); port 0 takes a free port.
		/// </summary>
		public void Start(string host, int port)
		{
			foreach (IPAddress address in Dns.GetHostAddresses(host))
			{
				TcpListener listener = new TcpListener(address, port);
				try
				{
					listener.Start();
				}
				catch (SocketException)
				{
					if (listeners.Count == 0)
						throw;
					continue;
				}
				port = ((IPEndPoint)listener.LocalEndpoint).Port;
				listeners.Add(listener);
				AcceptLoop(listener);
			}
			Port = port;
		}

		public void Stop()
		{
			foreach (TcpListener listener in listeners)
				listener.Stop();
			listeners.Clear();
			lock (sessions)
			{
				foreach (ChatSession session in sessions)
					session.Client.Close();
				sessions.Clear();
			}
		}

		private async void AcceptLoop(TcpListener listener)
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await listener.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				Task task = RunSession(new ChatSession(client));
			}
		}

		private async Task RunSession(ChatSession session)
		{
			try
			{
				using (StreamReader reader = new StreamReader(session.Client.GetStream(), new UTF8Encoding(false)))
				{
					if (!Handshake(session, await reader.ReadLineAsync()))
						return;
					string line;
					while ((line = await reader.ReadLineAsync()) != null)
						Handle(session, line.TrimEnd('\r'));
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			finally
			{
				bool wasOnline;
				lock (sessions)
					wasOnline = sessions.Remove(session);
				if (wasOnline && session.GuildId != null)
					SendToGuild(session, session.GuildId, Line("goffline", session, string.Empty), false);
				session.Client.Close();
			}
		}

		private bool Handshake(ChatSession session, string line)
		{
			string[] parts = line == null ? new string[0] : line.TrimEnd('\r').Split(' ');
			Account account = null;
			if (parts.Length >= 2)
			{
				lock (server.State.Sync)
					account = server.State.FindAccount(parts[0]);
			}
			if (account == null || account.GameServerToken != parts[1])
			{
				session.Send("bye");
				return false;
			}

			session.PlayerId = account.PlayerId;
			session.ChannelId = DefaultChannel;
			lock (sessions)
				sessions.Add(session);
			session.Send("time " + ServerState.Now());
			session.Send("switch " + session.ChannelId);
			return true;
		}

		private void Handle(ChatSession session, string line)
		{
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string parameters = space < 0 ? string.Empty : line.Substring(space + 1);

			switch (command)
			{
			case "msg":
				foreach (ChatSession other in Sessions())
				{
					if (other.ChannelId == session.ChannelId)
						other.Send(Line("msg", session, parameters));
				}
				break;

			case "gmsg":
			case "ghelp":
			case "ghelpr":
				if (session.GuildId != null)
					SendToGuild(session, session.GuildId, Line(command, session, parameters), true);
				break;

			case "prv":
				SendPrivate(session, parameters);
				break;

			case "switch":
				session.ChannelId = parameters;
				session.Send("switch " + parameters);
				break;

			case "joinguild":
				LeaveGuild(session);
				session.GuildId = parameters;
				session.Send("joinguild " + parameters);
				foreach (ChatSession other in Sessions())
				{
					if (other != session && other.GuildId == parameters)
					{
						other.Send(Line("gonline", session, string.Empty));
						session.Send(Line("gonline", other, string.Empty));
					}
				}
				break;

			case "leftguild":
				LeaveGuild(session);
				break;
			}
		}

		/// <summary>
		/// "prv userId text": the receiver gets "prv" with the sender, the sender "prvto" with the
		/// receiver, or "noton userId" when the receiver is not connected.
		/// </summary>
		private void SendPrivate(ChatSession session, string parameters)
		{
			int space = parameters.IndexOf(' ');
			string userId = space < 0 ? parameters : parameters.Substring(0, space);
			string text = space < 0 ? string.Empty : parameters.Substring(space + 1);
			bool online = false;
			foreach (ChatSession other in Sessions())
			{
				if (other.PlayerId == userId)
				{
					other.Send(Line("prv", session, text));
					if (!online)
						session.Send(Line("prvto", other, text));
					online = true;
				}
			}
			if (!online)
				session.Send("noton " + userId);
		}

		private void LeaveGuild(ChatSession session)
		{
			if (session.GuildId == null)
				return;
			SendToGuild(session, session.GuildId, Line("goffline", session, string.Empty), false);
			session.GuildId = null;
		}

		private void SendToGuild(ChatSession session, string guildId, string line, bool includeSender)
		{
			foreach (ChatSession other in Sessions())
			{
				if (other.GuildId == guildId && (includeSender || other != session))
					other.Send(line);
			}
		}

		/// <summary>
		/// "cmd serverTime userId escapedName portrait text", the user being the player the line
		/// is about.
		/// </summary>
		private string Line(string command, ChatSession about, string text)
		{
			string name;
			string portrait;
			lock (server.State.Sync)
			{
				Account account = server.State.FindAccount(about.PlayerId);
				name = account.Name;
				portrait = account.PortraitId;
			}
			return command + " " + ServerState.Now() + " " + about.PlayerId + " " + Uri.EscapeDataString(name) + " " + portrait + " " + text;
		}

		private List<ChatSession> Sessions()
		{
			lock (sessions)
				return new List<ChatSession>(sessions);
		}
	}
}
