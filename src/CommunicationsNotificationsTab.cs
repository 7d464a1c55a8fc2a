/*
 * Counts and lists the player's notifications that have not expired at the server's current time.
 * A per-player preference stores the server time at which the tab was last shown. Notifications
 * created after that time count as unread. OnShow lists their titles and then moves that stored
 * time to now.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's notifications, newest first. The ones created since the tab was last shown count
/// as unread.
/// </summary>
public class CommunicationsNotificationsTab : CommunicationsTab
{
	private const string LAST_SEEN_KEY = "NotificationsLastSeenTime-";

	public GUI3DText notificationsText;
	public GameObject noNotificationsContainer;

	/// <summary>Live notifications created since the player last looked at them.</summary>
	public static int GetUnreadNotificationsAmount()
	{
		// With no stored time the default of 0 makes every live notification unread.
		int lastSeen = PlayerPrefsWrapper.GetInt(LAST_SEEN_KEY + GameData.Instance.PlayerData.PlayerId, 0);
		return GetLiveNotifications().FindAll(x => x.CreationTime > lastSeen).Count;
	}

	protected override void OnAwake()
	{
	}

	protected override void OnShow()
	{
		List<PlayerNotificationData> notifications = GetLiveNotifications();
		// Subtracting x from y orders by creation time, largest first.
		notifications.Sort((x, y) => y.CreationTime - x.CreationTime);

		List<string> titles = new List<string>();
		foreach (PlayerNotificationData notification in notifications)
		{
			titles.Add(notification.GetTitle());
		}
		noNotificationsContainer.SetActive(notifications.Count == 0);
		notificationsText.SetTags(string.Join("\n", titles.ToArray()));

		// This runs after the list is built, so what was just shown counts as read; only later
		// notifications count again.
		PlayerPrefsWrapper.SetInt(LAST_SEEN_KEY + GameData.Instance.PlayerData.PlayerId, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
		PlayerPrefsWrapper.Save();
	}

	private static List<PlayerNotificationData> GetLiveNotifications()
	{
		int now = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		return GameData.Instance.ActivePlayerNotifications.FindAll(x => !x.IsExpired(now));
	}
}
