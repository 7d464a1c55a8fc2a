using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using StandInServer;
using UnityEngine;
using Xunit;
using static TestGame;

// The guild, friend, chat and notification jobs from the main screen, between the game and second players who log in
// to the same stand-in servers over their own wire (account and game server posts, the chat line protocol).
[Collection("Engine")]
public class SocialTests
{
	// Chat messages the game's chat client passes to its listeners.
	private sealed class ChatLog : ChatClientListener
	{
		/// <summary>
		/// Each entry is the type, the sender's id, the sender's name, a colon and the text. For
		/// example, a channel message "Hi there" from the other player becomes "Channel &lt;id&gt;
		/// Ann: Hi there", which is the exact form the channel test looks for.
		/// </summary>
		public readonly List<string> Messages = new List<string>();

		/// <summary>
		/// serverTime and userPortrait are dropped, so tests can match only on type, sender and
		/// text.
		/// </summary>
		public void OnChatMessage(int serverTime, string userId, string userName, string userPortrait, string message, ChatMessageType messageType)
		{
			Messages.Add(messageType + " " + userId + " " + userName + ": " + message);
		}

		/// <summary>
		/// The remaining callbacks are empty because the tests read the connection state from
		/// ChatClient.Instance directly; the listener exists only to collect messages.
		/// </summary>
		public void OnChatStateChanged(ServerConnectionState state)
		{
		}

		public void OnChatGuildStateChanged(bool connected)
		{
		}

		public void OnChatError(string error)
		{
		}

		public void OnUserNotOnline(string userId)
		{
		}
	}

	/// <summary>
	/// Read on every access rather than cached, so a test sees whatever player the game holds at
	/// that moment, including after StartToMain.
	/// </summary>
	private static PlayerData Player
	{
		get { return GameData.Instance.PlayerData; }
	}

	/// <summary>
	/// The game's idea of server time, passed to the time-dependent checks such as
	/// CanRequestGuildHelp, HasGuildHelpHero and the join cooldown.
	/// </summary>
	private static int Now
	{
		get { return GameServer.Instance.GetServerTimeNow(); }
	}

	/// <summary>
	/// Returns the server's stored JSON for a guild, or null when no guild has that id.
	/// </summary>
	private static JsonObject ServerGuild(TestGame game, string guildId)
	{
		JsonObject guild;
		// A null id is looked up as the empty string so the dictionary is never given a null key;
		// TryGetValue then leaves guild null.
		game.Server.State.Guilds.Guilds.TryGetValue(guildId ?? "", out guild);
		return guild;
	}

	private static List<string> ServerMembers(TestGame game, string guildId)
	{
		// Throws when the guild is missing, because the indexer is applied to a null result. Ids
		// come back in the server's member order, so callers that compare more than one id sort
		// them first.
		return ServerGuild(game, guildId)["Members"].AsArray().Select(x => (string)x["PlayerId"]).ToList();
	}

	// A new player who finished the first tutorial (the crons and the chat run only then) starts again with the
	// server's data changed, and waits at the team screen with the chat connected.
	private static void StartPastTutorial(TestGame game, Action<JsonObject> change = null)
	{
		// change receives the server's player object before the game loads it; for example, one
		// test sets gold one below the guild cost.
		game.StartPastTutorial(change);
		// Later steps depend on the chat socket, so nothing proceeds until the client reports
		// itself connected.
		WaitFor(game, () => ChatClient.Instance.Connected, "the chat");
		// A second at the team screen: its hero buttons check their models once, and fail if the screen is gone.
		game.RunUntil(() => false, 40);
	}

	// Runs frames until the condition holds, for what arrives over the chat socket (in real time).
	private static void WaitFor(TestGame game, Func<bool> condition, string what)
	{
		// Each try runs up to 10 frames. Between tries the thread sleeps 5 ms so socket traffic
		// can arrive, and after 20 seconds of wall-clock time the assert fails with the
		// description of what was awaited.
		Stopwatch watch = Stopwatch.StartNew();
		while (!game.RunUntil(condition, 10))
		{
			// Checked before every sleep, so a hung condition fails the test instead of looping
			// forever.
			Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "Waited in vain for " + what);
			Thread.Sleep(5);
		}
	}

	private static void NoExceptions(TestGame game)
	{
		// Only the first two captured exceptions go into the failure message, which keeps it
		// readable when one fault repeats every frame.
		Assert.True(game.Exceptions.Count == 0, string.Join("\n", game.Exceptions.Take(2)));
	}

	// The guild screen, by the team screen's guild button (a TeamGuildButton the team prefab holds apart from
	// TeamScreen's fields).
	private static GuildScreen OpenGuildScreen(TestGame game)
	{
		// The button is found by component search under the Team GUI; Settle lets the screen
		// change finish before GuildScreen is looked up by name.
		Tap(Gui<TeamScreen>("Team").GetComponentInChildren<TeamGuildButton>().button);
		game.Settle();
		return Gui<GuildScreen>("GuildScreen");
	}

	// Taps a tab's toggle as its toggle group does: the other toggles go off, then this one on.
	private static T TapTab<T>(TestGame game, GuildScreen screen, int index) where T : GuildScreenTab
	{
		// When T does not match the tab at index, the cast at the end throws InvalidCastException.
		// If the tab did not open, the activeSelf assert fails first.
		for (int i = 0; i < screen.tabs.Length; i++)
			if (i != index)
				screen.tabs[i].toggle.isOn = false;
		screen.tabs[index].toggle.isOn = true;
		game.Settle();
		Assert.True(screen.tabs[index].gameObject.activeSelf);
		return (T)screen.tabs[index];
	}

	private static GuildCreateGuildTab CreateGuild(TestGame game, GuildScreen screen, string name, GuildMode mode)
	{
		// Relies on the create tab being the one showing, as it is for a player without a guild
		// when the guild screen opens.
		GuildCreateGuildTab create = (GuildCreateGuildTab)screen.tabs[GuildScreen.TAB_CREATE_OR_EDIT_INDEX];
		Assert.True(create.gameObject.activeSelf);
		create.guildNameField.text = name;
		// A single press of nextGuildMode moves one step past Open; the tests use this only with
		// InvitationOnly, and the edit test's one press of prevGuildMode returns to Open.
		if (mode != GuildMode.Open)
			create.nextGuildMode.onClick.Invoke();
		// The tab is returned even when the server refuses, so a caller can check its state, such
		// as the disabled create button when gold is short.
		create.createGuildButton.onClick.Invoke();
		game.Settle();
		return create;
	}

	// Searches the join tab for the guild and opens it (its one row).
	private static GuildJoinGuildTab FindGuild(TestGame game, GuildScreen screen, string search)
	{
		// The join tab is opened through TapTab so that its search controls are active before text
		// is entered.
		GuildJoinGuildTab join = TapTab<GuildJoinGuildTab>(game, screen, GuildScreen.TAB_JOIN_INDEX);
		join.searchField.text = search;
		join.searchGuildButton.onClick.Invoke();
		game.Settle();
		// Single() makes the helper fail unless the search matches exactly one guild, so callers
		// must pick unambiguous search text.
		join.guildScrollList.Items.Single().button.onClick.Invoke();
		Assert.True(join.viewGuildGUI.gameObject.activeSelf);
		return join;
	}

	private static void JoinGuild(TestGame game, GuildScreen screen, string search)
	{
		// Meant for open guilds, where joining is immediate; invitation-only guilds open a request
		// message instead, and the NotNull assert would fail.
		FindGuild(game, screen, search).viewGuildGUI.joinButton.onClick.Invoke();
		game.Settle();
		Assert.NotNull(Player.GuildData);
		// Waiting for the guild chat here keeps the later chat steps from racing the guild-room
		// connection.
		WaitFor(game, () => ChatClient.Instance.ConntectedToGuildId == Player.GuildData.Id, "the guild chat");
	}

	private static void AnswerPopup(TestGame game, string name)
	{
		// Fails if no popup with that name is showing. Pressing OK is the confirming answer, for
		// example to leave or to kick.
		GUI3DPopup popup = GUI3DPopupManager.Instance.GetShowingPopup(name);
		Assert.NotNull(popup);
		popup.OkButton.onClick.Invoke();
		game.Settle();
	}

	/// <summary>
	/// ForceUpdateCron reports completion through the callback. RunUntil pumps frames until it
	/// fires, the assert fails if it never does, and Settle lets screens react to the new data.
	/// </summary>
	private static void ForceCron<T>(TestGame game) where T : Cron
	{
		bool done = false;
		CronManager.Instance.ForceUpdateCron<T>(() => done = true);
		Assert.True(game.RunUntil(() => done));
		game.Settle();
	}

	private static CommunicationsGuildChatTab OpenGuildChat(TestGame game)
	{
		// The assert catches the case where the communications panel does not open on the guild
		// chat tab for a guild member.
		CommunicationsScreen communications = CommunicationsScreen.Instance;
		communications.openButton.onClick.Invoke();
		game.Settle();
		Assert.True(communications.guildChatTab.gameObject.activeSelf);
		return communications.guildChatTab;
	}

	// The other player's chat session joined to the guild the game is in.
	private static void JoinGuildChat(TestGame game, SecondPlayer other)
	{
		// The other player connects, then sends a joinguild line with the game's guild id. The
		// wait holds until both sides see each other: the game's online list has the other id, and
		// the other has heard a gonline line.
		other.ConnectChat();
		other.Say("joinguild " + Player.GuildData.Id);
		WaitFor(game, () => ChatClient.Instance.GuildUsersOnlineIds.Contains(other.PlayerId) && other.Heard("gonline") != null, "the two players online");
	}

	[Fact]
	public void SearchAndJoinAnOpenGuild()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer other = new SecondPlayer(game.Server, "Ann"))
		using (SecondPlayer bob = new SecondPlayer(game.Server, "Bob"))
		{
			// Both guilds exist before the game starts, so they are on the server when the join
			// list is first read.
			string guildId = other.CreateGuild("Knights", GuildMode.Open);
			// A second guild makes the list hold two entries, so the later search must narrow it
			// to one.
			bob.CreateGuild("Archers", GuildMode.Open);
			StartPastTutorial(game);
			GuildScreen screen = OpenGuildScreen(game);

			GuildJoinGuildTab join = TapTab<GuildJoinGuildTab>(game, screen, GuildScreen.TAB_JOIN_INDEX);
			// Sorted because only membership, not display order, is under test.
			Assert.Equal(new[] { "Archers", "Knights" }, join.guildScrollList.DataItems.Select(x => x.Name).OrderBy(x => x));
			// A lower-case partial search still finds exactly the one guild, since FindGuild
			// requires a single row.
			JoinGuild(game, screen, "knight");

			Assert.Equal(guildId, Player.GuildData.Id);
			Assert.Equal(guildId, Player.GuildId);
			// Both the owner and the game player are now stored members on the server; sorted for
			// a stable comparison.
			Assert.Equal(new[] { other.PlayerId, Player.PlayerId }, ServerMembers(game, guildId).OrderBy(x => x));
			// After a successful join, the screen switches from the join tab to the guild tab.
			Assert.True(screen.tabs[GuildScreen.TAB_GUILD_INDEX].gameObject.activeSelf);
			Assert.False(join.gameObject.activeSelf);
			NoExceptions(game);
		}
	}

	[Fact]
	public void RequestToJoinAnInvitationOnlyGuildAndCancel()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer other = new SecondPlayer(game.Server, "Ann"))
		{
			// Invitation-only, so the join button sends a request instead of making the player a
			// member.
			string guildId = other.CreateGuild("Knights", GuildMode.InvitationOnly);
			StartPastTutorial(game);
			GuildScreen screen = OpenGuildScreen(game);

			GuildJoinGuildTab join = FindGuild(game, screen, "Knights");
			join.viewGuildGUI.joinButton.onClick.Invoke();
			// For this mode the join button opens a message box, and no Settle is needed before
			// typing into it.
			Assert.True(join.joinRequestMessageGUI.gameObject.activeSelf);
			join.joinRequestMessageGUI.messageField.text = "Let me in";
			join.joinRequestMessageGUI.okButton.onClick.Invoke();
			game.Settle();

			// No membership yet; the client keeps only the pending request and its guild id.
			Assert.Null(Player.GuildData);
			Assert.Equal(guildId, Player.PendingJoinGuildRequest.guildId);
			GuildPendingJoinRequestTab pending = (GuildPendingJoinRequestTab)screen.tabs[GuildScreen.TAB_PENDING_JOIN_REQUEST_INDEX];
			Assert.True(pending.gameObject.activeSelf);
			// The server stores the typed message on the guild's first pending request.
			Assert.Equal("Let me in", (string)ServerGuild(game, guildId)["PendingJoinGuildRequests"][0]["message"]);
			// The guild's row in the join list marks the request as sent.
			Assert.True(TapTab<GuildJoinGuildTab>(game, screen, GuildScreen.TAB_JOIN_INDEX).guildScrollList.Items.Single().requestSentContainer.activeSelf);
			// Returns to the pending tab so that its cancel button is on the showing tab.
			TapTab<GuildPendingJoinRequestTab>(game, screen, GuildScreen.TAB_PENDING_JOIN_REQUEST_INDEX);

			pending.cancelButton.onClick.Invoke();
			game.Settle();

			// Cancelling clears the request on both client and server, and the screen falls back
			// to the create tab.
			Assert.Null(Player.PendingJoinGuildRequest);
			Assert.Empty(ServerGuild(game, guildId)["PendingJoinGuildRequests"].AsArray());
			Assert.True(screen.tabs[GuildScreen.TAB_CREATE_OR_EDIT_INDEX].gameObject.activeSelf);
			Assert.False(pending.gameObject.activeSelf);
			NoExceptions(game);
		}
	}

	[Fact]
	public void CreateAGuildPayingGoldThenEditIt()
	{
		using (TestGame game = new TestGame())
		{
			StartPastTutorial(game);
			// Gold is read after start, so the comparison isolates the cost of creating the guild.
			int gold = Player.Gold;
			GuildScreen screen = OpenGuildScreen(game);

			// The location button lists the countries; the one picked is the new guild's.
			GuildCreateGuildTab create = (GuildCreateGuildTab)screen.tabs[GuildScreen.TAB_CREATE_OR_EDIT_INDEX];
			Tap(create.locationButton);
			// The selector lists the five countries from the data, sorted here, with US
			// preselected.
			Assert.Equal(new[] { "DE", "ES", "FR", "GB", "US" }, create.countryScrollList.Items.Select(x => x.DataItem.Id).OrderBy(x => x));
			Assert.Equal("US", create.countryScrollList.Items.Single(x => x.Selected).DataItem.Id);
			// Picking ES and pressing OK closes the selector, and ES becomes the new guild's
			// country.
			Tap(create.countryScrollList.Items.Single(x => x.DataItem.Id == "ES").button);
			Tap(create.countrySelectorOkButton);
			Assert.False(create.countrySelectorContainer.activeSelf);
			CreateGuild(game, screen, "Knights", GuildMode.InvitationOnly);

			GuildData guild = Player.GuildData;
			Assert.Equal("ES", guild.Country);
			Assert.Equal("ES", (string)ServerGuild(game, guild.Id)["Country"]);
			Assert.Equal("Knights", guild.Name);
			Assert.Equal(GuildMode.InvitationOnly, guild.Mode);
			Assert.True(guild.IsOwner(Player.PlayerId));
			// The cost is deducted identically on the client and in the server's player record.
			Assert.Equal(gold - GameConstants.CreateGuildCostGold, Player.Gold);
			Assert.Equal(gold - GameConstants.CreateGuildCostGold, (int)game.ServerPlayer()["gold"]);
			Assert.True(screen.tabs[GuildScreen.TAB_GUILD_INDEX].gameObject.activeSelf);
			// The guild chat must be connected before editing, so the later steps do not race it.
			WaitFor(game, () => ChatClient.Instance.ConntectedToGuildId == guild.Id, "the guild chat");

			GuildGuildTab guildTab = (GuildGuildTab)screen.tabs[GuildScreen.TAB_GUILD_INDEX];
			// The edit button is shown because the creator is the owner.
			Assert.True(guildTab.editButton.gameObject.activeSelf);
			guildTab.editButton.onClick.Invoke();
			GuildCreateGuildTab edit = (GuildCreateGuildTab)screen.tabs[GuildScreen.TAB_CREATE_OR_EDIT_INDEX];
			Assert.True(edit.updateButton.gameObject.activeSelf);
			// In edit mode the name field is locked, so only the mode and the minimum rating
			// change.
			Assert.False(edit.guildNameField.interactable);
			// One step back from InvitationOnly gives Open, and one press of the power button
			// yields the 500 checked below.
			edit.prevGuildMode.onClick.Invoke();
			edit.increasePowerRatingButton.onClick.Invoke();
			edit.updateButton.onClick.Invoke();
			game.Settle();

			Assert.Equal(GuildMode.Open, Player.GuildData.Mode);
			Assert.Equal(500, Player.GuildData.MinimumPowerRating);
			JsonObject serverGuild = ServerGuild(game, guild.Id);
			// The server stores the mode as a number, so both sides are compared as ints.
			Assert.Equal((int)GuildMode.Open, (int)serverGuild["Mode"]);
			Assert.Equal(500, (int)serverGuild["MinimumPowerRating"]);
			Assert.True(guildTab.gameObject.activeSelf);
			NoExceptions(game);
		}
	}

	[Fact]
	public void LeaveTheGuild()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer other = new SecondPlayer(game.Server, "Ann"))
		{
			string guildId = other.CreateGuild("Knights", GuildMode.Open);
			StartPastTutorial(game);
			GuildScreen screen = OpenGuildScreen(game);
			// Joins an open guild, so the leave button below acts on a real membership.
			JoinGuild(game, screen, "Knights");

			((GuildGuildTab)screen.tabs[GuildScreen.TAB_GUILD_INDEX]).leaveGuildButton.onClick.Invoke();
			// Leaving only happens after the confirmation popup's OK.
			AnswerPopup(game, "LeaveGuildPopup");

			Assert.Null(Player.GuildData);
			Assert.Null(Player.GuildId);
			// Only the owner remains on the server.
			Assert.Equal(new[] { other.PlayerId }, ServerMembers(game, guildId));
			// Leaving also disconnects the chat from the guild room.
			Assert.False(ChatClient.Instance.ConntectedToGuild);
			Assert.True(screen.tabs[GuildScreen.TAB_CREATE_OR_EDIT_INDEX].gameObject.activeSelf);
			NoExceptions(game);
		}
	}

	[Fact]
	public void KickAMember()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer other = new SecondPlayer(game.Server, "Ann"))
		{
			StartPastTutorial(game);
			GuildScreen screen = OpenGuildScreen(game);
			// The game player creates the guild and therefore owns it, which is what allows
			// kicking.
			CreateGuild(game, screen, "Knights", GuildMode.Open);
			string guildId = Player.GuildData.Id;
			// The other account joins directly by command; for an Open guild the answer is
			// Accepted at once.
			Assert.Equal((int)GuildJoinStatus.Accepted, (int)other.Command("guild_join", new JsonObject { ["id"] = guildId })["joinStatus"]);
			// Forcing the cron pulls the new member into the client without waiting for its
			// schedule.
			ForceCron<UpdateGuildDataCron>(game);

			GuildMembersTab members = TapTab<GuildMembersTab>(game, screen, GuildScreen.TAB_MEMBERS_INDEX);
			GuildMemberData ann = Player.GuildData.GetMemberByPlayerId(other.PlayerId);
			// Selecting the member's row reveals the actions container that holds the kick button.
			members.guildMembersScrollList.GetItemFromDataItem(ann).button.onClick.Invoke();
			Assert.True(members.actionsContainer.gameObject.activeSelf);
			members.kickButton.onClick.Invoke();
			AnswerPopup(game, "KickGuildMemberPopup");

			Assert.Null(Player.GuildData.GetMemberByPlayerId(other.PlayerId));
			Assert.Equal(new[] { Player.PlayerId }, ServerMembers(game, guildId));
			// The list is left with only the owner's row.
			Assert.Equal(1, members.guildMembersScrollList.GetItemsCount());
			// The kicked player's next guild read drops the guild.
			Assert.Equal("null", (string)other.Command("guild_read_update", new JsonObject { ["guildLastUpdateTime"] = 1 })["guildData"]);
			NoExceptions(game);
		}
	}

	[Fact]
	public void AcceptAndRejectJoinRequests()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer ann = new SecondPlayer(game.Server, "Ann"))
		using (SecondPlayer bob = new SecondPlayer(game.Server, "Bob"))
		{
			StartPastTutorial(game);
			GuildScreen screen = OpenGuildScreen(game);
			CreateGuild(game, screen, "Knights", GuildMode.InvitationOnly);
			string guildId = Player.GuildData.Id;
			// Accepted here answers the sending of the request; membership is decided by the owner
			// below.
			foreach (SecondPlayer other in new[] { ann, bob })
				Assert.Equal((int)GuildJoinStatus.Accepted, (int)other.Command("guild_request_join", new JsonObject { ["id"] = guildId, ["message"] = "Hi" })["joinStatus"]);
			// The cron brings the two pending requests into the client's guild data.
			ForceCron<UpdateGuildDataCron>(game);

			GuildRequestsTab requests = TapTab<GuildRequestsTab>(game, screen, GuildScreen.TAB_REQUESTS_INDEX);
			// Requests are listed in the order they were sent.
			Assert.Equal(new[] { "Ann", "Bob" }, requests.requestsScrollList.DataItems.Select(x => x.playerName));
			// After accepting the first row, Single() requires exactly one row to remain, and that
			// row is then rejected.
			requests.requestsScrollList.Items[0].acceptButton.onClick.Invoke();
			game.Settle();
			requests.requestsScrollList.Items.Single().rejectButton.onClick.Invoke();
			game.Settle();

			// Only the accepted player becomes a member, and no pending requests remain on the
			// client.
			Assert.NotNull(Player.GuildData.GetMemberByPlayerId(ann.PlayerId));
			Assert.Null(Player.GuildData.GetMemberByPlayerId(bob.PlayerId));
			Assert.Empty(Player.GuildData.PendingJoinGuildRequests);
			Assert.Equal(new[] { ann.PlayerId, Player.PlayerId }, ServerMembers(game, guildId).OrderBy(x => x));
			// What each asker's pending-request cron reads.
			JsonNode annAnswer = JsonNode.Parse((string)ann.Command("guild_read_pending_join_guild_update", new JsonObject())["data"]);
			JsonNode bobAnswer = JsonNode.Parse((string)bob.Command("guild_read_pending_join_guild_update", new JsonObject())["data"]);
			Assert.Equal((int)GuildJoinStatus.Accepted, (int)annAnswer["joinGuildRequestStatus"]);
			Assert.Equal(guildId, (string)annAnswer["guild"]["Id"]);
			// The rejected player's next read reports Rejected.
			Assert.Equal((int)GuildJoinStatus.Rejected, (int)bobAnswer["joinGuildRequestStatus"]);
			NoExceptions(game);
		}
	}

	[Fact]
	public void TheGuildLeaderboardRanksByPowerRating()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer ann = new SecondPlayer(game.Server, "Ann"))
		using (SecondPlayer bob = new SecondPlayer(game.Server, "Bob"))
		{
			// Strong ends up with two members; Weak, created below, has only the game player.
			string strongId = ann.CreateGuild("Strong", GuildMode.Open);
			bob.Command("guild_join", new JsonObject { ["id"] = strongId });
			StartPastTutorial(game);
			GuildScreen screen = OpenGuildScreen(game);
			CreateGuild(game, screen, "Weak", GuildMode.Open);

			GuildLeaderboardTab leaderboard = TapTab<GuildLeaderboardTab>(game, screen, GuildScreen.TAB_LEADERBOARD_INDEX);

			List<GuildLeaderboardEntryData> entries = leaderboard.guildLeaderboardScrollList.DataItems;
			// Guilds come in descending order of total power rating.
			Assert.Equal(new[] { "Strong", "Weak" }, entries.Select(x => x.GuildName));
			Assert.Equal(new[] { 2, 1 }, entries.Select(x => x.GuildMembers));
			// Strong's total is exactly twice Weak's, while the next line ties Weak's total to the
			// game player's own rating.
			Assert.Equal(2 * entries[1].TotalPowerRating, entries[0].TotalPowerRating);
			Assert.Equal(Player.GetPowerRating(), entries[1].TotalPowerRating);
			NoExceptions(game);
		}
	}

	[Fact]
	public void AskTheGuildForHelpAndTakeTheLentHero()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer other = new SecondPlayer(game.Server, "Ann"))
		{
			other.CreateGuild("Knights", GuildMode.Open);
			StartPastTutorial(game);
			JoinGuild(game, OpenGuildScreen(game), "Knights");
			// The other player must be in the guild chat room to hear the ghelp line.
			JoinGuildChat(game, other);
			CommunicationsGuildChatTab chat = OpenGuildChat(game);

			// The request is sent through the chat tab's UI, with the typed message.
			chat.requestForHelpButton.onClick.Invoke();
			chat.sendHelpRequestGUI.requestForHelpInputField.text = "Need a tank";
			chat.sendHelpRequestGUI.sendHelpRequestButton.onClick.Invoke();
			game.Settle();
			// The other side hearing ghelp shows the request was relayed on the chat.
			WaitFor(game, () => other.Heard("ghelp") != null, "the help request on the chat");

			// The player's latest request at the current time is the one just sent.
			GuildHelpRequestData request = Player.GuildData.FindLastHelpRequestByPlayerId(Player.PlayerId, Now);
			Assert.Equal("Need a tank", request.message);
			WaitFor(game, () => chat.bubblesChatContainer.HasMessage(request.requestId, BubbleChatMessageType.HelpRequest), "the help request bubble");
			// A pending request blocks asking again at this time.
			Assert.False(Player.CanRequestGuildHelp(Now, false));

			// The other player lends a hero, and its client tells the guild chat.
			JsonObject answer = other.Command("guild_respond_help_request", new JsonObject { ["requestId"] = request.requestId, ["responseParameters"] = "1", ["guildLastUpdateTime"] = 0 });
			other.Say("ghelpr " + Uri.EscapeDataString((string)answer["data"]));
			// The response reaches the game as a notification, and marks the request as responded.
			WaitFor(game, () => GameData.Instance.ActivePlayerNotifications.Any(x => x.NotificationType == PlayerNotificationType.GuildHelpRequestResponse), "the answer's notification");
			Assert.True(request.IsResponded());

			// No screen of the game accepts this notification; the call the game makes for one.
			PlayerNotificationData notification = GameData.Instance.ActivePlayerNotifications.Single(x => x.NotificationType == PlayerNotificationType.GuildHelpRequestResponse);
			// The callback asserts that the server added the lent hero.
			GameServer.Instance.ProcessNotifications(notification, PlayerNotificationRequestType.ACCEPT, Now, (res, response) => Assert.True(response.helpHeroAdded));
			game.Settle();

			Assert.True(Player.HasGuildHelpHero(Now));
			// The lent hero is stored on both client and server, with the request it answered.
			Assert.Equal("paladin", Player.GuildHelpHero.AvatarId);
			Assert.Equal(request.requestId, Player.GuildHelpHeroRequestId);
			Assert.Equal("paladin", (string)game.ServerPlayer()["guildHelpHero"]["avatarId"]);
			NoExceptions(game);
		}
	}

	[Fact]
	public void AnswerAHelpRequestLendingAHero()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer other = new SecondPlayer(game.Server, "Ann"))
		{
			string guildId = other.CreateGuild("Knights", GuildMode.Open);
			StartPastTutorial(game);
			JoinGuild(game, OpenGuildScreen(game), "Knights");
			JoinGuildChat(game, other);
			CommunicationsGuildChatTab chat = OpenGuildChat(game);

			// The other player asks, and its client tells the guild chat.
			JsonObject asked = other.Command("guild_send_help_request", new JsonObject { ["requestType"] = (int)GuildHelpRequestType.Hero, ["requestParameters"] = "", ["message"] = "Help!", ["force"] = false, ["guildLastUpdateTime"] = 0 });
			// The request's data is relayed, escaped, on a ghelp line so the game's chat shows a
			// bubble for it.
			other.Say("ghelp " + Uri.EscapeDataString((string)asked["data"]));
			// The request id is read from the same data, to find the bubble and the request later.
			int requestId = (int)JsonNode.Parse((string)asked["data"])["requestId"];
			WaitFor(game, () => chat.bubblesChatContainer.HasMessage(requestId, BubbleChatMessageType.HelpRequest), "the help request bubble");

			// The bubble is matched by its MessageId, which equals the request id.
			BubbleChatHelpRequest bubble = chat.bubblesChatContainer.GetComponentsInChildren<BubbleChatHelpRequest>().Single(x => x.MessageId == requestId);
			bubble.helpButton.onClick.Invoke();
			Assert.True(chat.respondHelpRequestGUI.gameObject.activeSelf);
			// The first usable hero is picked in the respond panel's hero list.
			HeroData hero = Player.SquadData.UsableHeroes[0];
			chat.respondHelpRequestGUI.heroScrollList.GetItemFromDataItem(hero).button.onClick.Invoke();
			chat.respondHelpRequestGUI.sendButton.onClick.Invoke();
			game.Settle();
			WaitFor(game, () => other.Heard("ghelpr") != null, "the answer on the chat");

			// The server keeps the response on the guild's first help request, with the responder
			// and the hero.
			JsonObject response = (JsonObject)ServerGuild(game, guildId)["HelpRequests"][0]["response"];
			Assert.Equal(Player.PlayerId, (string)response["playerId"]);
			Assert.Equal(hero.Id, (int)response["hero"]["id"]);
			Assert.True(Player.GuildData.FindHelpRequestByRequestId(requestId).IsResponded());
			// The responder's shared-heroes count rises to 1.
			Assert.Equal(1, Player.GuildData.GetMemberByPlayerId(Player.PlayerId).HeroesShared);
			// The same hero cannot be lent again at this time.
			Assert.False(Player.GuildData.CanRespondGuildHelpRequestWithHero(Player.PlayerId, hero.Id, Now));
			// The asker's notification carries the same hero.
			JsonNode notifications = JsonNode.Parse((string)other.Command("notification_update", new JsonObject())["notifications"]);
			Assert.Equal(hero.Id, (int)notifications[0]["guildHelpRequestResponse"]["hero"]["id"]);
			NoExceptions(game);
		}
	}

	[Fact]
	public void TheGuildCronsKeepTheGuildUpToDate()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer other = new SecondPlayer(game.Server, "Ann"))
		{
			string guildId = other.CreateGuild("Knights", GuildMode.InvitationOnly);
			StartPastTutorial(game);
			GuildScreen screen = OpenGuildScreen(game);
			GuildJoinGuildTab join = FindGuild(game, screen, "Knights");
			join.viewGuildGUI.joinButton.onClick.Invoke();
			// Sends the request with an empty message.
			join.joinRequestMessageGUI.okButton.onClick.Invoke();
			game.Settle();
			// The owner accepts by command; the game learns of this only through the cron below.
			other.Command("guild_accept_reject_request_join", new JsonObject { ["acceptPlayerIds"] = Player.PlayerId, ["rejectPlayerIds"] = "", ["guildLastUpdateTime"] = 0 });

			// UpdateJoinGuildRequestCron: the accepted request makes the player a member.
			ForceCron<UpdateJoinGuildRequestCron>(game);
			Assert.Equal(guildId, Player.GuildData.Id);
			Assert.Null(Player.PendingJoinGuildRequest);
			Assert.Equal(GuildJoinStatus.Accepted, GameData.Instance.JoinGuildRequestStatus);
			// Joining through the cron also connects the guild chat.
			WaitFor(game, () => ChatClient.Instance.ConntectedToGuildId == guildId, "the guild chat");

			// UpdateGuildDataCron: the owner's edit reaches the member.
			other.Command("guild_update", new JsonObject { ["name"] = "Knights", ["description"] = "Brave knights", ["logo"] = "paladin", ["country"] = "US", ["mode"] = (int)GuildMode.Open, ["minimumPowerRating"] = 0 });
			ForceCron<UpdateGuildDataCron>(game);
			Assert.Equal("Brave knights", Player.GuildData.Description);
			Assert.Equal(GuildMode.Open, Player.GuildData.Mode);

			// UpdateGuildPowerRatingCron: once the members' ratings are due, they are summed again from the squads.
			lock (game.Server.State.Sync)
			{
				// Zeroing MembersPowerRatingNUT makes the ratings due. Raising the other member's
				// first hero level makes that member's rating the higher one. Both edits happen
				// under the lock.
				ServerGuild(game, guildId)["MembersPowerRatingNUT"] = 0;
				game.Server.State.FindAccount(other.PlayerId).Heroes[0]["level"] = 5;
			}
			ForceCron<UpdateGuildPowerRatingCron>(game);
			// After recomputing, the next update time lies in the future.
			Assert.True(Player.GuildData.MembersPowerRatingNUT > Now);
			Assert.True(Player.GuildData.GetMemberByPlayerId(other.PlayerId).PowerRating > Player.GuildData.GetMemberByPlayerId(Player.PlayerId).PowerRating);
			// The guild total is the sum of the members' ratings.
			Assert.Equal(Player.GuildData.Members.Sum(x => x.PowerRating), Player.GuildData.TotalPowerRating);

			// Every cron of the manager, the guild-war ones included, runs against the servers without an error.
			CronManager.Instance.ForceUpdateCrons();
			game.RunUntil(() => false, 60);
			game.Settle();
			Assert.False(GameServer.Instance.Error);
			Assert.Equal(GameState.Main, TestGame.Logic.State);
			// With no war or war season on the server, these stay null.
			Assert.Null(Player.GuildData.ActiveWarId);
			Assert.Null(GameData.Instance.ActiveGuildWarSeason);
			NoExceptions(game);
		}
	}

	[Fact]
	public void GuildsThePlayerCantJoinAreNotListedAndLeavingStartsTheJoinCooldown()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer ann = new SecondPlayer(game.Server, "Ann"))
		using (SecondPlayer bob = new SecondPlayer(game.Server, "Bob"))
		using (SecondPlayer carl = new SecondPlayer(game.Server, "Carl"))
		{
			ann.CreateGuild("Knights", GuildMode.Open);
			// A minimum rating of 100000 puts this guild out of the game player's reach, so it is
			// left off the list.
			ann.Command("guild_update", new JsonObject { ["description"] = "", ["logo"] = "paladin", ["country"] = "US", ["mode"] = (int)GuildMode.Open, ["minimumPowerRating"] = 100000 });
			string fullId = bob.CreateGuild("Full knights", GuildMode.Open);
			lock (game.Server.State.Sync)
			{
				// Pads the guild with placeholder members up to MinGuildCapacity. For example, one
				// real member and a capacity of 5 adds "x1" through "x4".
				JsonArray members = ServerGuild(game, fullId)["Members"].AsArray();
				for (int i = members.Count; i < GameConstants.MinGuildCapacity; i++)
					members.Add(new JsonObject { ["PlayerId"] = "x" + i, ["MemberType"] = (int)GuildMemberType.Normal });
			}
			carl.CreateGuild("Archers", GuildMode.Open);
			StartPastTutorial(game);
			GuildScreen screen = OpenGuildScreen(game);

			GuildJoinGuildTab join = TapTab<GuildJoinGuildTab>(game, screen, GuildScreen.TAB_JOIN_INDEX);
			// Only the guild the player can join is listed.
			Assert.Equal(new[] { "Archers" }, join.guildScrollList.DataItems.Select(x => x.Name));

			JoinGuild(game, screen, "Archers");
			((GuildGuildTab)screen.tabs[GuildScreen.TAB_GUILD_INDEX]).leaveGuildButton.onClick.Invoke();
			AnswerPopup(game, "LeaveGuildPopup");
			// Rejoining right after leaving is refused, and a message popup is shown.
			FindGuild(game, screen, "Archers").viewGuildGUI.joinButton.onClick.Invoke();
			game.Settle();

			Assert.Null(Player.GuildData);
			// Leaving starts the join cooldown, which is still running.
			Assert.True(Player.GetJoinGuildRemainingCooldownTime(Now) > 0);
			Assert.True(GUI3DPopupManager.Instance.IsShowing("MessagePopup"));
			NoExceptions(game);
		}
	}

	[Fact]
	public void WithoutEnoughGoldNoGuildIsCreated()
	{
		using (TestGame game = new TestGame())
		{
			// Gold is set one below the cost before the game loads.
			StartPastTutorial(game, player => player["gold"] = GameConstants.CreateGuildCostGold - 1);
			GuildScreen screen = OpenGuildScreen(game);

			GuildCreateGuildTab create = CreateGuild(game, screen, "Knights", GuildMode.Open);

			// onClick.Invoke calls the listeners even on a non-interactable Button. The unchanged
			// gold and the empty guild list therefore show that the create step itself declined,
			// not just the disabled button.
			Assert.False(create.createGuildButton.interactable);
			Assert.Null(Player.GuildData);
			Assert.Equal(GameConstants.CreateGuildCostGold - 1, Player.Gold);
			Assert.Empty(game.Server.State.Guilds.Guilds);
			NoExceptions(game);
		}
	}

	[Fact]
	public void ASecondHelpRequestWaitsOrIsForcedForGems()
	{
		using (TestGame game = new TestGame())
		{
			// No message is typed; the first request needs none.
			StartPastTutorial(game);
			CreateGuild(game, OpenGuildScreen(game), "Knights", GuildMode.Open);
			CommunicationsGuildChatTab chat = OpenGuildChat(game);
			chat.requestForHelpButton.onClick.Invoke();
			chat.sendHelpRequestGUI.sendHelpRequestButton.onClick.Invoke();
			game.Settle();
			// After the first request, the force button takes the normal button's place.
			WaitFor(game, () => chat.requestForHelpForceButton.gameObject.activeSelf, "the force button");
			int gems = Player.Gems;

			// The normal request button is hidden while the cooldown runs.
			Assert.False(chat.requestForHelpButton.gameObject.activeSelf);
			chat.requestForHelpForceButton.onClick.Invoke();
			chat.sendHelpRequestGUI.sendHelpRequestButton.onClick.Invoke();
			game.Settle();

			// Forcing costs GuildForceHelpRequestCostGems on both client and server.
			Assert.Equal(gems - GameConstants.GuildForceHelpRequestCostGems, Player.Gems);
			Assert.Equal(gems - GameConstants.GuildForceHelpRequestCostGems, (int)game.ServerPlayer()["gems"]);
			// Two requests have been sent, so the last id is 2.
			Assert.Equal(2, Player.GuildData.LastHelpRequestId);
			NoExceptions(game);
		}
	}

	[Fact]
	public void FindAPlayerAndSendAFriendRequest()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer bob = new SecondPlayer(game.Server, "Bob"))
		using (new SecondPlayer(game.Server, "Ann"))
		{
			StartPastTutorial(game);
			Gui<TeamScreen>("Team").friendsButton.onClick.Invoke();
			game.Settle();
			FriendScreen screen = Gui<FriendScreen>("Friends");
			// Tab 1 is the find tab; tab 0 is switched off first, as the toggle group would.
			FriendFindTab find = (FriendFindTab)screen.tabs[1];
			screen.tabs[0].toggle.isOn = false;
			find.toggle.isOn = true;
			game.Settle();

			// A partial lower-case name matches only one player.
			find.friendNameText.text = "bo";
			find.findButton.onClick.Invoke();
			game.Settle();
			Assert.Equal(new[] { "Bob" }, find.friendScrollList.DataItems.Select(x => x.name));
			// Tapping the result sends the friend request.
			find.friendScrollList.Items[0].button.onClick.Invoke();
			game.Settle();

			Assert.Equal(bob.PlayerId, Player.FriendListData.Requests.Single().playerId);
			// The player cannot request the same friend twice.
			Assert.False(Player.FriendListData.CanRequestFriend(bob.PlayerId));
			// After the request the player drops out of the results.
			Assert.Empty(find.friendScrollList.DataItems);
			// The target receives a FriendRequest notification naming the sender.
			JsonNode notification = JsonNode.Parse((string)bob.Command("notification_update", new JsonObject())["notifications"])[0];
			Assert.Equal((int)PlayerNotificationType.FriendRequest, (int)notification["notificationType"]);
			Assert.Equal(Player.PlayerId, (string)notification["friend"]["playerId"]);
			NoExceptions(game);
		}
	}

	[Fact]
	public void AcceptOneFriendRequestAndRejectAnother()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer ann = new SecondPlayer(game.Server, "Ann"))
		using (SecondPlayer bob = new SecondPlayer(game.Server, "Bob"))
		{
			StartPastTutorial(game);
			foreach (SecondPlayer other in new[] { ann, bob })
				other.Command("friend_request", new JsonObject { ["friendId"] = Player.PlayerId });
			ForceCron<UpdateNotificationsCron>(game);
			Gui<TeamScreen>("Team").friendsButton.onClick.Invoke();
			game.Settle();
			FriendScreen screen = Gui<FriendScreen>("Friends");
			// Tab 2 lists incoming requests.
			FriendRequestsTab requests = (FriendRequestsTab)screen.tabs[2];
			screen.tabs[0].toggle.isOn = false;
			requests.toggle.isOn = true;
			game.Settle();

			Assert.Equal(new[] { "Ann", "Bob" }, requests.friendScrollList.DataItems.Select(x => x.name));
			// Tapping the first row accepts it; the one row left is then rejected.
			requests.friendScrollList.Items[0].button.onClick.Invoke();
			game.Settle();
			requests.friendScrollList.Items.Single().rejectButton.onClick.Invoke();
			game.Settle();

			Assert.Equal(new[] { ann.PlayerId }, Player.FriendListData.Friends.Select(x => x.playerId));
			Assert.Empty(requests.friendScrollList.DataItems);
			// The friendship is stored on the server for both sides, and not at all for the
			// rejected player.
			Assert.Equal(new[] { ann.PlayerId }, game.Server.State.Friends.FriendsOf(Player.PlayerId));
			Assert.Equal(new[] { Player.PlayerId }, game.Server.State.Friends.FriendsOf(ann.PlayerId));
			Assert.Empty(game.Server.State.Friends.FriendsOf(bob.PlayerId));
			JsonNode bobNotification = JsonNode.Parse((string)bob.Command("notification_update", new JsonObject())["notifications"])[0];
			// The rejected sender receives a FriendRequestReject notification.
			Assert.Equal((int)PlayerNotificationType.FriendRequestReject, (int)bobNotification["notificationType"]);

			// The friend list comes back at the next start.
			game.StartToMain();
			Assert.Equal("Ann", Player.FriendListData.Friends.Single().name);
			NoExceptions(game);
		}
	}

	[Fact]
	public void TheChannelChatReachesEveryoneInTheChannel()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer other = new SecondPlayer(game.Server, "Ann"))
		{
			StartPastTutorial(game);
			ChatLog log = new ChatLog();
			// The log captures the channel messages the game's client receives.
			ChatClient.Instance.AddListener(log);
			other.ConnectChat();
			// A switch line means the other player has been placed in a channel.
			WaitFor(game, () => other.Heard("switch") != null, "the other player's channel");

			// No screen sends channel messages; the chat client's call for one.
			ChatClient.Instance.SendChannelMessage("Hello all");
			other.Say("msg Hi there");
			// The other player hears both its own message and the game's, so two msg lines are
			// expected.
			WaitFor(game, () => log.Messages.Count == 2 && other.ChatLines.Count(x => x.StartsWith("msg ")) == 2, "both messages");

			// The game's message ends with its player id, the escaped squad name, an empty field
			// and then the text.
			Assert.Contains(other.ChatLines, x => x.StartsWith("msg ") && x.EndsWith(" " + Player.PlayerId + " " + Uri.EscapeDataString(Player.SquadData.Name) + "  Hello all"));
			Assert.Contains("Channel " + other.PlayerId + " Ann: Hi there", log.Messages);
			// Both players share the global channel.
			Assert.Equal("global", ChatClient.Instance.ChannelId);
			NoExceptions(game);
		}
	}

	[Fact]
	public void GuildChatWithOnlineAndOfflineNotices()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer other = new SecondPlayer(game.Server, "Ann"))
		{
			other.CreateGuild("Knights", GuildMode.Open);
			StartPastTutorial(game);
			JoinGuild(game, OpenGuildScreen(game), "Knights");
			JoinGuildChat(game, other);
			// The other player heard the game player come online.
			Assert.Contains(" " + Player.PlayerId + " ", other.Heard("gonline"));
			CommunicationsGuildChatTab chat = OpenGuildChat(game);

			chat.messageTextInput.text = "Hello guild";
			chat.sendButton.onClick.Invoke();
			// The send button becomes interactable again once sending is done, so the wait covers
			// that too.
			WaitFor(game, () => other.Heard("gmsg") != null && chat.sendButton.interactable, "the guild message");
			other.Say("gmsg Welcome");
			WaitFor(game, () => chat.bubblesChatContainer.GetComponentsInChildren<BubbleChat>().Any(x => x.MessageType == BubbleChatMessageType.Other), "the answer");

			Assert.Contains(other.ChatLines, x => x.StartsWith("gmsg ") && x.EndsWith(" Hello guild"));
			BubbleChat[] bubbles = chat.bubblesChatContainer.GetComponentsInChildren<BubbleChat>();
			// The game's own message shows as a Mine bubble, and the answer as an Other bubble
			// with the sender's name.
			Assert.Equal(Player.PlayerId, bubbles.Single(x => x.MessageType == BubbleChatMessageType.Mine).PlayerId);
			Assert.Equal("Ann", bubbles.Single(x => x.MessageType == BubbleChatMessageType.Other).PlayerName);

			other.LeaveChat();
			// When the other player leaves, it drops out of the online list.
			WaitFor(game, () => !ChatClient.Instance.GuildUsersOnlineIds.Contains(other.PlayerId), "the offline notice");
			NoExceptions(game);
		}
	}

	[Fact]
	public void APrivateMessageBetweenTwoPlayersIsKeptInTheHistory()
	{
		using (TestGame game = new TestGame())
		using (SecondPlayer other = new SecondPlayer(game.Server, "Ann"))
		{
			StartPastTutorial(game);
			other.ConnectChat();
			// A prv line addressed by player id reaches the game as one unread message.
			other.Say("prv " + Player.PlayerId + " Hi, how are you?");
			WaitFor(game, () => PrivateChatsData.Instance.GetUnreadMessagesCount() == 1, "the private message");

			CommunicationsScreen communications = CommunicationsScreen.Instance;
			communications.openButton.onClick.Invoke();
			communications.privateChatTab.toggle.isOn = true;
			game.Settle();
			CommunicationsPrivateChatTab tab = communications.privateChatTab;
			Assert.True(tab.gameObject.activeSelf);
			// Opening the chat marks its messages read.
			tab.chatsList.Items.Single().button.onClick.Invoke();
			Assert.Equal(0, PrivateChatsData.Instance.GetUnreadMessagesCount());
			tab.messageTextInput.text = "Fine, thanks";
			tab.sendButton.onClick.Invoke();
			// The history holds the incoming and the sent message, and the other player hears the
			// reply.
			WaitFor(game, () => PrivateChatsData.Instance.GetChatByPlayerId(other.PlayerId).Messages.Count == 2 && other.Heard("prv") != null, "the answer and its echo");

			Assert.EndsWith(" Fine, thanks", other.Heard("prv"));
			Assert.Contains(" " + Player.PlayerId + " ", other.Heard("prv"));
			List<PrivateChatMessageData> messages = PrivateChatsData.Instance.GetChatByPlayerId(other.PlayerId).Messages;
			// Messages are kept in the order sent, incoming first.
			Assert.Equal(new[] { other.PlayerId, Player.PlayerId }, messages.Select(x => x.playerId));
			Assert.Equal("Ann", PrivateChatsData.Instance.GetChatByPlayerId(other.PlayerId).playerName);

			// A message to a player who is not online is not delivered and says so.
			other.LeaveChat();
			// The pause gives the server time to register the disconnect before the next send.
			Thread.Sleep(100);
			tab.messageTextInput.text = "Still there?";
			tab.sendButton.onClick.Invoke();
			// A Server bubble reports that the recipient is not online.
			WaitFor(game, () => tab.bubblesChatContainer.GetComponentsInChildren<BubbleChat>().Any(x => x.MessageType == BubbleChatMessageType.Server), "the not-online notice");
			// The undelivered message is not added to the history.
			Assert.Equal(2, PrivateChatsData.Instance.GetChatByPlayerId(other.PlayerId).Messages.Count);

			// The history is kept on the device for the next start.
			string playerId = Player.PlayerId;
			// The history is reloaded from the device at the next start.
			game.StartToMain();
			Assert.Equal(new[] { "Hi, how are you?", "Fine, thanks" }, PrivateChatsData.Instance.GetChatByPlayerId(other.PlayerId).Messages.Select(x => x.message));
			NoExceptions(game);
		}
	}

	[Fact]
	public void NotificationsArriveByCronAndAreAcceptedOrRejected()
	{
		using (TestGame game = new TestGame())
		{
			StartPastTutorial(game);
			int gold = Player.Gold;
			lock (game.Server.State.Sync)
			{
				// Notifications are added straight into the server state under its lock; the cron
				// then delivers them.
				NotificationCommands.Add(game.Server.State, Player.PlayerId, (int)PlayerNotificationType.Gift, ServerState.Now())["bagId"] = "daily-1";
				NotificationCommands.Add(game.Server.State, Player.PlayerId, (int)PlayerNotificationType.Announcement, ServerState.Now())["title"] = "Maintenance";
			}

			ForceCron<UpdateNotificationsCron>(game);

			List<PlayerNotificationData> notifications = GameData.Instance.ActivePlayerNotifications;
			Assert.Equal(2, notifications.Count);
			// Both start unread; showing the notifications tab marks them read.
			Assert.Equal(2, CommunicationsNotificationsTab.GetUnreadNotificationsAmount());
			CommunicationsScreen.Instance.ShowTab(CommunicationsScreen.TAB_NOTIFICATIONS);
			Assert.Contains("Maintenance", CommunicationsScreen.Instance.notificationsTab.notificationsText.text);
			Assert.Equal(0, CommunicationsNotificationsTab.GetUnreadNotificationsAmount());

			// No screen accepts a gift; the call the game makes for one. The announcement is dismissed (rejected).
			PlayerNotificationData gift = notifications.Single(x => x.NotificationType == PlayerNotificationType.Gift);
			PlayerNotificationData announcement = notifications.Single(x => x.NotificationType == PlayerNotificationType.Announcement);
			GameServer.Instance.ProcessNotifications(gift, PlayerNotificationRequestType.ACCEPT, Now, (res, response) => Assert.True(res));
			// The announcement is dismissed locally, and the test expects the server's copy to be
			// cleared as well.
			GameData.Instance.DeleteNotifications(new List<PlayerNotificationData> { announcement });
			game.Settle();

			Assert.Empty(GameData.Instance.ActivePlayerNotifications);
			// Accepting the gift adds 100 gold on both client and server.
			Assert.Equal(gold + 100, Player.Gold);
			Assert.Equal(gold + 100, (int)game.ServerPlayer()["gold"]);
			Assert.Empty(game.Server.State.Notifications);
			NoExceptions(game);
		}
	}

	[Fact]
	public void TheEventCenterListsTheRunningEventsAndOpensOne()
	{
		using (TestGame game = new TestGame())
		{
			StartPastTutorial(game);

			// The event center opens as a popup from the team screen.
			Gui<TeamScreen>("Team").eventCenterButton.onClick.Invoke();
			game.Settle();

			EventCenterPopup popup = (EventCenterPopup)GUI3DPopupManager.Instance.GetShowingPopup("EventCenter");
			// data/masterlists: vault 1, pack offer 2 and dungeon 1 run until 2000000000, the server sends no generic
			// event, and playerLevels unlock the special dungeons (every feature) from level 0. Highest id first.
			string[] listed = popup.eventsScrollList.DataItems.Select(x => x.GetType().Name + " " + x.Id).ToArray();
			// The highest id is listed first, so the pack offer leads.
			Assert.Equal("PackOfferData 2", listed[0]);
			Assert.Equal(new[] { "DungeonData 1", "PackOfferData 2", "VaultData 1" }, listed.OrderBy(x => x));
			VaultData vault = GameData.Instance.ActiveVaults[0];
			// Tapping the vault row closes the event center and shows the vault's info popup.
			popup.eventsScrollList.Items.Single(x => x.DataItem == vault).button.onClick.Invoke();
			game.Settle();

			Assert.False(GUI3DPopupManager.Instance.IsShowing("EventCenter"));

			// The vault's info popup closed by its Close button: the event center again.
			Tap(Popup("ShopGatchaInfoPopup").CloseButton);
			game.Settle();
			Assert.True(GUI3DPopupManager.Instance.IsShowing("EventCenter"));
			NoExceptions(game);
		}
	}
}
