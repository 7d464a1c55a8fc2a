using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The communications overlay, kept over the screens: a button opens its panel with the guild
/// chat (tab 1), the private chats (tab 2) and the notifications (tab 3); while the panel is
/// closed, new messages show briefly in the overlay. The open button counts what is unread.
/// </summary>
public class CommunicationsScreen : GUI3DScreenSingleton<CommunicationsScreen>
{
	public const string GUI_NAME = "Communications";

	public const int TAB_GUILD_CHAT = 1;
	public const int TAB_PRIVATE_CHATS = 2;
	public const int TAB_NOTIFICATIONS = 3;

	public GUI3DTransition mainContainer;
	public Button openButton;
	public Button closeButton;
	public NotificationIconGUI unreadIcon;
	public CommunicationsOverlay overlay;
	public CommunicationsGuildChatTab guildChatTab;
	public CommunicationsPrivateChatTab privateChatTab;
	public CommunicationsNotificationsTab notificationsTab;

	private int currentTab = TAB_GUILD_CHAT;

	public static bool IsMainContainerVisible()
	{
		return Instance && Instance.gameObject.activeInHierarchy && Instance.mainContainer.gameObject.activeSelf;
	}

	public static bool IsMainContainerTransitioning()
	{
		return IsMainContainerVisible() && Instance.mainContainer.IsTransitioning();
	}

	/// <summary>Opens the panel on the tab.</summary>
	public void ShowTab(int index)
	{
		currentTab = index;
		if (!mainContainer.gameObject.activeSelf)
		{
			mainContainer.gameObject.SetActive(true);
			mainContainer.StartIntroTransition(true);
			overlay.Hide();
		}
		for (int i = TAB_GUILD_CHAT; i <= TAB_NOTIFICATIONS; i++)
		{
			CommunicationsTab tab = GetTab(i);
			if (i == index)
			{
				tab.Show();
			}
			else
			{
				tab.Hide();
			}
			if (tab.toggle)
			{
				tab.toggle.isOn = i == index;
			}
		}
	}

	/// <summary>Opens the private chat with the player.</summary>
	public void ShowPrivateChat(string playerId, string playerName, string playerPortraitId)
	{
		ShowTab(TAB_PRIVATE_CHATS);
		privateChatTab.OpenChat(playerId, playerName, playerPortraitId);
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		openButton.onClick.AddListener(OnOpenButton);
		closeButton.onClick.AddListener(OnCloseButton);
		for (int i = TAB_GUILD_CHAT; i <= TAB_NOTIFICATIONS; i++)
		{
			int index = i;
			CommunicationsTab tab = GetTab(i);
			tab.Setup(this);
			tab.Hide();
			if (tab.toggle)
			{
				tab.toggle.onValueChanged.AddListener(delegate(bool on)
				{
					if (on && currentTab != index)
					{
						ShowTab(index);
					}
				});
			}
		}
		mainContainer.gameObject.SetActive(false);
		overlay.Hide();
	}

	public void Update()
	{
		if (GameData.Instance.PlayerData == null)
		{
			return;
		}
		unreadIcon.Show(PrivateChatsData.Instance.GetUnreadMessagesCount() + CommunicationsNotificationsTab.GetUnreadNotificationsAmount());
	}

	private void OnOpenButton()
	{
		ShowTab(currentTab);
	}

	private void OnCloseButton()
	{
		// The panel is deactivated when its outro ends.
		mainContainer.StartOutroTransition();
	}

	private CommunicationsTab GetTab(int index)
	{
		switch (index)
		{
		case TAB_GUILD_CHAT:
			return guildChatTab;
		case TAB_PRIVATE_CHATS:
			return privateChatTab;
		default:
			return notificationsTab;
		}
	}
}
