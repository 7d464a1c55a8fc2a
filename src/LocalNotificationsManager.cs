using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Schedules the game's local notifications when the game goes to the background, and takes them
/// back when it returns. Each kind decides whether it is due now (WillSchedule); the ones due are
/// handed to the platform's scheduler in fire order, at least MinTimeBetweenLocalNotifications
/// minutes apart.
/// </summary>
public class LocalNotificationsManager : MonoBehaviorSingleton<LocalNotificationsManager>
{
	private ILocalNotifications localNotifications;
	private List<LocalNotificatioBase> kinds;

	/// <summary>
	/// The platform's scheduler.
	/// </summary>
	public ILocalNotifications LocalNotifications
	{
		get { return localNotifications; }
	}

	protected override void Initialize()
	{
		// The project holds no platform plugin for local notifications, so every platform gets
		// the list-keeping scheduler.
		localNotifications = new LocalNotificationsDummy();

		// The reminders fire one more day apart each; their texts are NOTIFICATION_<n>.
		kinds = new List<LocalNotificatioBase>
		{
			new LocalNotificationEnergy(),
			new LocalNotificationMultiplayerEnergy(),
			new LocalNotificationComeBack("comeBack", "1", 1),
			new LocalNotificationPowerUp("powerUp", "2", 2),
			new LocalNotificationPromote("promote", "3", 3),
			new LocalNotificationSkills("skills", "4", 4),
			new LocalNotificationGearsInformation("gearsInformation", "5", 5),
			new LocalNotificationUpgradeGears("upgradeGears", "6", 6),
			new LocalNotificationGearSets("gearSets", "7", 7),
			new LocalNotificationHeroesGeared("heroesGeared", "8", 8),
			new LocalNotificatiosJoinGuild("joinGuild", "9", 9),
			new LocalNotificationHelpGuild("helpGuild", "10", 10),
			new LocalNotificationWeeklyRewards("weeklyRewards", "11", 11),
			new LocalNotificationsFactionSystem("factionSystem", "12", 12),
		};

		// Opening the game takes back what was scheduled when it last went away.
		localNotifications.CancelAllScheduledLocalNotifications();
		localNotifications.ClearAllReceivedLocalNotifications();
	}

	public void Update()
	{
		localNotifications.Update();
	}

	public void OnApplicationPause(bool pause)
	{
		localNotifications.CancelAllScheduledLocalNotifications();
		if (pause)
		{
			ScheduleLocalNotifications();
		}
		else
		{
			localNotifications.ClearAllReceivedLocalNotifications();
		}
	}

	private void ScheduleLocalNotifications()
	{
		List<LocalNotificationAbs> notifications = new List<LocalNotificationAbs>();
		for (int i = 0; i < kinds.Count; i++)
		{
			if (kinds[i].WillSchedule())
			{
				notifications.Add(kinds[i].GetLocalNotification());
			}
		}
		notifications.Sort((a, b) => a.fireDate.CompareTo(b.fireDate));

		// One that would fire too soon after the one before it is moved later.
		for (int i = 1; i < notifications.Count; i++)
		{
			DateTime earliest = notifications[i - 1].fireDate.AddMinutes(GameConstants.MinTimeBetweenLocalNotifications);
			if (notifications[i].fireDate < earliest)
			{
				notifications[i].fireDate = earliest;
			}
		}
		for (int i = 0; i < notifications.Count; i++)
		{
			localNotifications.ScheduleLocalNotification(notifications[i]);
		}
	}
}
