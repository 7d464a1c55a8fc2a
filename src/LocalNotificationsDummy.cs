// Stands in for the device's local-notification plugin (none ships with the project).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scheduler for platforms without a notifications plugin: it keeps the scheduled notifications,
/// and one whose fire date has passed counts as received.
/// </summary>
public class LocalNotificationsDummy : ILocalNotifications
{
	private readonly List<LocalNotificationAbs> scheduled = new List<LocalNotificationAbs>();
	private readonly List<LocalNotificationAbs> received = new List<LocalNotificationAbs>();

	public List<LocalNotificationAbs> Scheduled
	{
		get { return scheduled; }
	}

	public List<LocalNotificationAbs> Received
	{
		get { return received; }
	}

	public void Update()
	{
		for (int i = scheduled.Count - 1; i >= 0; i--)
		{
			if (scheduled[i].fireDate <= DateTime.Now)
			{
				received.Add(scheduled[i]);
				scheduled.RemoveAt(i);
			}
		}
	}

	public void ScheduleLocalNotification(LocalNotificationAbs localNotification)
	{
		Debug.Log("Local notification at " + localNotification.fireDate + ": " + localNotification.title);
		scheduled.Add(localNotification);
	}

	public void CancelAllScheduledLocalNotifications()
	{
		scheduled.Clear();
	}

	public void ClearAllReceivedLocalNotifications()
	{
		received.Clear();
	}
}
