/*
 * Saves a private chat history to a PlayerPrefs folder made only for this test, then calls Init
 * again to read it back. It checks that names, portrait, last message time, unread counts and the
 * order of chats survive the round trip. The folder is reset and deleted in finally.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PrivateChatTests
{
	[Fact]
	public void ChatHistoryIsSavedAndReadBackWithItsUnreadMessages()
	{
		UnityPlayer.Reset();
		string prefs = Path.Combine(Path.GetTempPath(), "privatechat-" + Path.GetRandomFileName());
		UnityPlayer.SetPlayerPrefsFolder(prefs);
		try
		{
			PrivateChatsData history = PrivateChatsData.Instance;
			history.Init("me");
			PrivateChatData chat = history.GetOrCreateChatByPlayerId("friend", "Friend", "portrait7");
			chat.AddMessage(new PrivateChatMessageData(100, "friend", "Friend", "portrait7", "hi"));
			// Only "hi" is marked read. The read-back counts of 1 show that the player's own
			// message at 110 is not counted, and only "battle?" at 120 is unread.
			chat.MarkAsRead();
			chat.AddMessage(new PrivateChatMessageData(110, "me", "Me", "portrait1", "hello"));
			chat.AddMessage(new PrivateChatMessageData(120, "friend", "Friend", "portrait7", "battle?"));
			history.GetOrCreateChatByPlayerId("other", "Other", "portrait2");
			history.Save();

			// Init reloads from the saved prefs and builds new objects, which the NotSame check
			// relies on.
			history.Init("me");

			PrivateChatData read = history.GetChatByPlayerId("friend");
			Assert.NotSame(chat, read);
			Assert.Equal("Friend", read.playerName);
			Assert.Equal("portrait7", read.playerPortraitId);
			Assert.Equal(120, read.GetLastMessageServerTime());
			Assert.Equal(1, read.GetUnreadMessagesCount());
			Assert.Equal(1, history.GetUnreadMessagesCount());
			Assert.False(read.IsDirty);
			// "friend", last message at 120, comes before "other", which has no messages.
			Assert.Equal(new[] { "friend", "other" }, history.GetChatsSortedByLastMessageTime().ConvertAll(x => x.playerId));
		}
		finally
		{
			UnityPlayer.SetPlayerPrefsFolder(null);
			if (Directory.Exists(prefs))
				Directory.Delete(prefs, true);
		}
	}
}
