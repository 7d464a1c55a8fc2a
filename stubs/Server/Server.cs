// Stands in for the game's servers: the account, game and chat servers on this machine, started and stopped together.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace StandInServer
{
	/// <summary>
	/// One HTTP port serves /account (account server), /game (game server batches),
	/// /getAssetBundleVersion and /bundles/ (asset bundles); the chat server has its own port.
	/// </summary>
	public class Server
	{
		public const string AssetBundlesVersion = "1";

		public readonly ServerSettings Settings;
		public readonly ServerState State = new ServerState();
		public MasterData MasterData { get; private set; }

		private HttpListener http;
		private ChatServer chat;
		private AccountService accountService;
		private GameService gameService;

		public Server(ServerSettings settings)
		{
			Settings = settings;
		}

		public int HttpPort { get; private set; }

		public int ChatPort
		{
			get { return chat.Port; }
		}

		public string AccountServerUrl
		{
			get { return "http://" + Settings.Host + ":" + HttpPort + "/account"; }
		}

		public string GameServerUrl
		{
			get { return "http://" + Settings.Host + ":" + HttpPort + "/game"; }
		}

		/// <summary>
		/// The root the client's asset bundle manager adds its manifest name to.
		/// </summary>
		public string AssetBundlesUrl
		{
			get { return "http://" + Settings.Host + ":" + HttpPort + "/bundles/"; }
		}

		/// <summary>
		/// "host:port", as the client's chat connection wants it.
		/// </summary>
		public string ChatServerUrl
		{
			get { return Settings.Host + ":" + ChatPort; }
		}

		public void Start()
		{
			MasterData = new MasterData(Settings.DataFolder);
			accountService = new AccountService(this);
			gameService = new GameService(this);

			chat = new ChatServer(this);
			chat.Start(Settings.Host, Settings.ChatPort);

			HttpPort = Settings.HttpPort != 0 ? Settings.HttpPort : FreePort();
			http = new HttpListener();
			http.Prefixes.Add("http://" + Settings.Host + ":" + HttpPort + "/");
			http.Start();
			AcceptLoop(http);
		}

		public void Stop()
		{
			if (http != null)
			{
				http.Close();
				http = null;
			}
			if (chat != null)
				chat.Stop();
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private async void AcceptLoop(HttpListener listener)
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				Task task = Task.Run(() => Handle(context));
			}
		}

		private void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			try
			{
				string path = request.Url.AbsolutePath;
				if (request.HttpMethod == "POST" && path == "/account")
				{
					Reply(response, "application/json", accountService.Handle(ReadForm(request)));
				}
				else if (request.HttpMethod == "POST" && path == "/game")
				{
					Reply(response, "application/json", gameService.HandleBatch(ReadForm(request)["data"]));
				}
				else if (path == "/getAssetBundleVersion")
				{
					Reply(response, "text/plain", AssetBundlesVersion);
				}
				else if (path.StartsWith("/bundles/", StringComparison.Ordinal))
				{
					Reply(response, "application/octet-stream", AssetBundleFile.Manifest());
				}
				else
				{
					response.StatusCode = 404;
					response.Close();
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(request.Url + ": " + e);
				try
				{
					response.StatusCode = 500;
					response.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		private static System.Collections.Specialized.NameValueCollection ReadForm(HttpListenerRequest request)
		{
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				return HttpUtility.ParseQueryString(reader.ReadToEnd());
			}
		}

		private static void Reply(HttpListenerResponse response, string contentType, string text)
		{
			Reply(response, contentType + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
		}

		private static void Reply(HttpListenerResponse response, string contentType, byte[] body)
		{
			response.ContentType = contentType;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}
	}
}
