using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The private chats: the list of conversations, newest first, and the open conversation with its
/// messages and an input to answer. It keeps every private message in the chat history, including
/// the ones that arrive while the tab is closed ("prv" from the other player; "prvto" is the echo
/// of a message the local player sent to the player named in it).
/// </summary>
public class CommunicationsPrivateChatTab : CommunicationsTab, ChatClientListener
{
	public PrivateChatsScrollList chatsList;
	public GameObject conversationContainer;
	public GUI3DText conversationTitleText;
	public BubblesChatContainer bubblesChatContainer;
	public InputField messageTextInput;
	public Button sendButton;
	public Button backButton;

	private PrivateChatData openChat;

	/// <summary>Shows the conversation with the player, started if there was none.</summary>
	public void OpenChat(string playerId, string playerName, string playerPortraitId)
	{
		ShowConversation(PrivateChatsData.Instance.GetOrCreateChatByPlayerId(playerId, playerName, playerPortraitId));
	}

	protected override void OnAwake()
	{
		bubblesChatContainer.Init(null);
		MonoBehaviorSingleton<ChatClient>.Instance.AddListener(this);
		sendButton.onClick.AddListener(OnSendButtonClick);
		messageTextInput.onEndEdit.AddListener(OnMessageTextInputEndEdit);
		backButton.onClick.AddListener(ShowList);
	}

	protected override void OnShow()
	{
		if (openChat != null)
		{
			ShowConversation(openChat);
		}
		else
		{
			ShowList();
		}
	}

	public void OnDestroy()
	{
		// The chat client outlives the tab; it must not call a destroyed listener.
		if (MonoBehaviorSingleton<ChatClient>.IsAvailable())
			MonoBehaviorSingleton<ChatClient>.Instance.RemoveListener(this);
	}

	public void OnChatMessage(int serverTime, string userId, string userName, string userPortrait, string message, ChatMessageType messageType)
	{
		if (messageType != ChatMessageType.Private && messageType != ChatMessageType.PrivateTo)
		{
			return;
		}
		PrivateChatData chat = PrivateChatsData.Instance.GetOrCreateChatByPlayerId(userId, userName, userPortrait);
		PrivateChatMessageData chatMessage;
		if (messageType == ChatMessageType.Private)
		{
			chatMessage = new PrivateChatMessageData(serverTime, userId, userName, userPortrait, message);
		}
		else
		{
			SquadData squad = GameData.Instance.PlayerData.SquadData;
			chatMessage = new PrivateChatMessageData(serverTime, GameData.Instance.PlayerData.PlayerId, squad.Name, squad.PortraitId, message);
		}
		chat.AddMessage(chatMessage);

		if (gameObject.activeInHierarchy && chat == openChat)
		{
			AddBubble(chatMessage);
			chat.MarkAsRead();
		}
		else if (gameObject.activeInHierarchy && openChat == null)
		{
			ShowList();
		}
		if (messageType == ChatMessageType.Private)
		{
			communicationsScreen.overlay.ShowMessage(serverTime, userId, userName, userPortrait, message, messageType);
		}
		PrivateChatsData.Instance.Save();
		UpdateButtons();
	}

	public void OnChatStateChanged(ServerConnectionState state)
	{
		UpdateButtons();
	}

	public void OnChatError(string error)
	{
	}

	public void OnChatGuildStateChanged(bool connected)
	{
	}

	public void OnUserNotOnline(string userId)
	{
		if (openChat != null && openChat.playerId == userId)
		{
			// The message sent was not delivered.
			string text = GUI3DLocalization.Instance.GetText("Communications", "USER_NOT_ONLINE", "{playerName} is not online.").Replace("{playerName}", openChat.playerName);
			bubblesChatContainer.AddMessage(MonoBehaviorSingleton<ChatClient>.Instance.GetServerTimeNow(), "server", "server", "server", text, BubbleChatMessageType.Server);
		}
	}

	private void ShowList()
	{
		openChat = null;
		conversationContainer.SetActive(false);
		chatsList.Init(PrivateChatsData.Instance.GetChatsSortedByLastMessageTime(), ShowConversation);
	}

	private void ShowConversation(PrivateChatData chat)
	{
		openChat = chat;
		chatsList.Hide();
		conversationContainer.SetActive(true);
		conversationTitleText.SetTags(chat.playerName);
		bubblesChatContainer.ClearMessages();
		foreach (PrivateChatMessageData message in chat.Messages)
		{
			AddBubble(message);
		}
		chat.MarkAsRead();
		PrivateChatsData.Instance.Save();
		UpdateButtons();
	}

	private void AddBubble(PrivateChatMessageData message)
	{
		BubbleChatMessageType type = message.playerId == GameData.Instance.PlayerData.PlayerId ? BubbleChatMessageType.Mine : BubbleChatMessageType.Other;
		bubblesChatContainer.AddMessage(message.serverTime, message.playerId, message.playerName, message.playerPortraitId, message.message, type);
	}

	private void OnSendButtonClick()
	{
		string message = messageTextInput.text.Trim();
		if (openChat != null && message.Length > 0 && MonoBehaviorSingleton<ChatClient>.Instance.Connected)
		{
			// The message is kept when the server echoes it back.
			MonoBehaviorSingleton<ChatClient>.Instance.SendPrivateMessage(openChat.playerId, message);
			messageTextInput.text = string.Empty;
		}
	}

	private void OnMessageTextInputEndEdit(string text)
	{
		if (sendButton.IsInteractable())
		{
			OnSendButtonClick();
		}
	}

	private void UpdateButtons()
	{
		bool canSend = openChat != null && MonoBehaviorSingleton<ChatClient>.Instance.Connected;
		sendButton.interactable = canSend;
		messageTextInput.interactable = canSend;
	}
}
