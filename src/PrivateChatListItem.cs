using UnityEngine.UI;

/// <summary>A private chat in the chats list: the other player, and how many messages are unread.</summary>
public class PrivateChatListItem : GUI3DScrollListItem<PrivateChatData>
{
	public GUI3DText playerNameText;
	public Image playerPortraitImage;
	public NotificationIconGUI unreadIcon;

	protected override void OnInit()
	{
		playerNameText.SetTags(dataItem.playerName);
		playerPortraitImage.sprite = MonoBehaviorSingleton<PlayerPortraitFactory>.Instance.GetIcon(dataItem.playerPortraitId);
		unreadIcon.Show(dataItem.GetUnreadMessagesCount());
	}
}
