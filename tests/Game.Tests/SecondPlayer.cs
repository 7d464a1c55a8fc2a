/*
 * Plays a second client against the server. The constructor logs a new account in over HTTP, uses
 * its token to log into the game server for a cookie, and then names the squad directly in the
 * server's state. Command posts a single-command batch carrying that cookie. ConnectChat opens a
 * TCP socket whose lines a background thread queues for Heard to search. Dispose closes the socket
 * and the HTTP client.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using StandInServer;
using Xunit;

// A second client over the servers' own wire: a new account, its game session and, once connected, its chat session.
public sealed class SecondPlayer : IDisposable
{
	public readonly string PlayerId;
	/// <summary>
	/// Written by the reader thread and read by the test thread, hence a concurrent queue.
	/// </summary>
	public readonly ConcurrentQueue<string> ChatLines = new ConcurrentQueue<string>();
	private readonly Server server;
	private readonly HttpClient http = new HttpClient();
	private readonly string token;
	private readonly string shardId;
	private readonly string cookie;
	private TcpClient chat;

	public SecondPlayer(Server server, string name)
	{
		this.server = server;
		// Login with empty data yields a fresh account; its id, game server token and shard id are
		// kept for the game login and the chat handshake.
		JsonObject account = Post(server.AccountServerUrl, "op=login&data=" + Uri.EscapeDataString("{}"));
		PlayerId = (string)account["playerId"];
		token = (string)account["gameServerToken"];
		shardId = (string)account["shardId"];
		// cookie is still null during this call, so Command sends an empty string in its place.
		JsonObject login = Command("login", new JsonObject { ["playerId"] = PlayerId, ["token"] = token });
		cookie = (string)login["cookie"];
		// The squad name is written straight into the server state, under the state's lock,
		// instead of through a command.
		lock (server.State.Sync)
			server.State.FindAccount(PlayerId).Squad["name"] = name;
	}

	// Sends one game server command and answers its reply parameters (the command must succeed).
	public JsonObject Command(string name, JsonObject parameters)
	{
		JsonObject batch = new JsonObject
		{
			["cookie"] = cookie ?? "",
			["playerId"] = PlayerId,
			["commands"] = new JsonArray(new JsonObject { ["id"] = 1, ["name"] = name, ["parameters"] = parameters }),
		};
		// Only the first response is read, matching the one command sent with id 1.
		JsonObject response = (JsonObject)Post(server.GameServerUrl, "data=" + Uri.EscapeDataString(batch.ToJsonString()))["responses"][0];
		Assert.True((int)response["status"] == 0, name + ": " + response.ToJsonString());
		return (JsonObject)response["parameters"];
	}

	public string CreateGuild(string name, GuildMode mode)
	{
		JsonObject reply = Command("guild_create", new JsonObject { ["name"] = name, ["description"] = name, ["logo"] = "paladin", ["country"] = "US", ["mode"] = (int)mode, ["minimumPowerRating"] = 0, ["guildLastUpdateTime"] = 0 });
		// guildData comes as a JSON string inside the reply, so it is parsed a second time to read
		// Id.
		return (string)JsonNode.Parse((string)reply["guildData"])["Id"];
	}

	// Connects to the chat server with the handshake the client's socket sends; the lines heard are kept.
	public void ConnectChat()
	{
		chat = new TcpClient(server.Settings.Host, server.ChatPort);
		StreamReader reader = new StreamReader(chat.GetStream(), Encoding.UTF8);
		// The reader ends when ReadLine answers null at end of stream, or when LeaveChat or
		// Dispose closes the socket and the read throws one of the two caught exceptions.
		// IsBackground keeps it from holding the process open.
		new Thread(() =>
		{
			try
			{
				string line;
				while ((line = reader.ReadLine()) != null)
					ChatLines.Enqueue(line);
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}) { IsBackground = true }.Start();
		// The first line sent is the handshake: player id, token and shard id separated by spaces.
		Say(PlayerId + " " + token + " " + shardId);
	}

	public void Say(string line)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
		chat.GetStream().Write(bytes, 0, bytes.Length);
	}

	public void LeaveChat()
	{
		chat.Close();
	}

	// The last line heard that starts with the command.
	public string Heard(string command)
	{
		// A space must follow the command, so a longer command that only begins with the same
		// letters does not match. Answers null when nothing matches.
		return ChatLines.LastOrDefault(x => x.StartsWith(command + " ", StringComparison.Ordinal));
	}

	private JsonObject Post(string url, string form)
	{
		StringContent content = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");
		// Blocks on both the post and the body read; the body must parse to a JSON object or the
		// cast throws.
		return (JsonObject)JsonNode.Parse(http.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result);
	}

	public void Dispose()
	{
		// chat is null when ConnectChat was never called.
		if (chat != null)
			chat.Close();
		http.Dispose();
	}
}
