using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using StandInServer;
using UnityEngine;
using Xunit;

// The guild, friend, chat and notification jobs from the main screen, between the game and a second player who logs
// in to the same stand-in servers over their own wire (account and game server posts, the chat line protocol).
[Collection("Engine")]
public class SocialTests
{
	// A second client: a new account, its game session and, once connected, its chat session.
	private sealed class OtherPlayer : IDisposable
	{
		public readonly string PlayerId;
		public readonly ConcurrentQueue<string> ChatLines = new ConcurrentQueue<string>();
		private readonly Server server;
		private readonly HttpClient http = new HttpClient();
		private readonly string token;
		private readonly string shardId;
		private readonly string cookie;
		private TcpClient chat;

		public OtherPlayer(Server server, string name)
		{
			this.server = server;
			JsonObject account = Post(server.AccountServerUrl, "op=login&data=" + Uri.EscapeDataString("{}"));
			PlayerId = (string)account["playerId"];
			token = (string)account["gameServerToken"];
			shardId = (string)account["shardId"];
			JsonObject login = Command("login", new JsonObject { ["playerId"] = PlayerId, ["token"] = token, ["shardId"] = shardId }, false);
			cookie = (string)login["cookie"];
			lock (server.State.Sync)
				server.State.FindAccount(PlayerId).Squad["name"] = name;
		}

		// Sends one game server command and answers its reply parameters (the command must succeed).
		public JsonObject Command(string name, JsonObject parameters, bool session = true)
		{
			JsonObject batch = new JsonObject
			{
				["cookie"] = session ? cookie : "",
				["playerId"] = PlayerId,
				["commands"] = new JsonArray(new JsonObject { ["id"] = 1, ["name"] = name, ["parameters"] = parameters }),
			};
			JsonObject response = (JsonObject)Post(server.GameServerUrl, "data=" + Uri.EscapeDataString(batch.ToJsonString()))["responses"][0];
			Assert.True((int)response["status"] == 0, name + ": " + response.ToJsonString());
			return (JsonObject)response["parameters"];
		}

		public void ConnectChat()
		{
			chat = new TcpClient("localhost", server.ChatPort);
			Say(PlayerId + " " + token + " " + shardId);
			StreamReader reader = new StreamReader(chat.GetStream(), Encoding.UTF8);
			new System.Threading.Thread(() =>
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
		}

		public void Say(string line)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
			chat.GetStream().Write(bytes, 0, bytes.Length);
		}

		public bool Heard(string start)
		{
			return ChatLines.Any(x => x.StartsWith(start, StringComparison.Ordinal));
		}

		private JsonObject Post(string url, string form)
		{
			StringContent content = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");
			return (JsonObject)JsonNode.Parse(http.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result);
		}

		public void Dispose()
		{
			if (chat != null)
				chat.Close();
			http.Dispose();
		}
	}

	private static Account ServerAccount(TestGame game, string playerId)
	{
		return game.Server.State.FindAccount(playerId);
	}

	private static JsonObject ServerGuild(TestGame game, string guildId)
	{
		JsonObject guild;
		game.Server.State.Guilds.Guilds.TryGetValue(guildId ?? "", out guild);
		return guild;
	}

	// Starts a new player past the first tutorial (the crons and the chat run only then) at the team screen.
	private static void StartPastTutorial(TestGame game)
	{
		game.StartToMain();
		lock (game.Server.State.Sync)
		{
			JsonObject player = game.Server.State.FindAccount(GameData.Instance.PlayerData.PlayerId).Player;
			player["activeTutorialId"] = "";
			player["finishedTutorialIds"] = new JsonArray("TutorialStart");
		}
		game.StartToMain();
		Assert.Equal(MainSubState.Team, TestGame.Logic.MainSubState);
		Settle(game);
		Assert.True(game.RunUntil(() => ChatClient.Instance.Connected));
	}

	// Runs until no command waits for the server and no transition runs.
	private static void Settle(TestGame game)
	{
		Assert.True(game.RunUntil(() => GameServer.Instance.IsIdle && !GUI3DManager.Instance.TransitionManager.IsExecutingTransition()));
		game.RunUntil(() => false, 3);
	}

	private static T Gui<T>(string name) where T : Component
	{
		GUI3D gui = GUI3DManager.Instance.GetActiveGUI(name);
		Assert.NotNull(gui);
		return gui.GetComponent<T>();
	}

	// The guild screen, reached as the team screen's guild button does.
	private static GuildScreen OpenGuildScreen(TestGame game)
	{
		GUI3DManager.Instance.ExecuteTransition("goguild");
		Settle(game);
		return Gui<GuildScreen>("GuildScreen");
	}

	private static T Tab<T>(GuildScreen screen, int index) where T : GuildScreenTab
	{
		return (T)screen.tabs[index];
	}

	[Fact]
	public void CreateAGuildPayingGold()
	{
		using (TestGame game = new TestGame())
		{
			StartPastTutorial(game);
			int gold = GameData.Instance.PlayerData.Gold;
			GuildScreen screen = OpenGuildScreen(game);
			GuildCreateGuildTab create = Tab<GuildCreateGuildTab>(screen, GuildScreen.TAB_CREATE_OR_EDIT_INDEX);
			Assert.True(create.gameObject.activeSelf);

			create.guildNameField.text = "Knights";
			create.nextGuildMode.onClick.Invoke();
			create.createGuildButton.onClick.Invoke();
			Settle(game);

			GuildData guild = GameData.Instance.PlayerData.GuildData;
			Assert.Equal("Knights", guild.Name);
			Assert.Equal(GuildMode.InvitationOnly, guild.Mode);
			Assert.True(guild.IsOwner(GameData.Instance.PlayerData.PlayerId));
			Assert.Equal(gold - GameConstants.CreateGuildCostGold, GameData.Instance.PlayerData.Gold);
			Assert.Equal(gold - GameConstants.CreateGuildCostGold, (int)ServerAccount(game, GameData.Instance.PlayerData.PlayerId).Player["gold"]);
			Assert.True(Tab<GuildGuildTab>(screen, GuildScreen.TAB_GUILD_INDEX).gameObject.activeSelf);
			Assert.True(game.RunUntil(() => ChatClient.Instance.ConntectedToGuildId == guild.Id));
			Assert.Empty(game.Exceptions);
		}
	}
}
