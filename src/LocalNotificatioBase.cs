/// <summary>
/// A kind of local notification: whether it is to be scheduled now, and the notification itself.
/// WillSchedule runs first; GetLocalNotification may use what it found.
/// </summary>
public abstract class LocalNotificatioBase
{
	public abstract bool WillSchedule();

	public abstract LocalNotificationAbs GetLocalNotification();
}
