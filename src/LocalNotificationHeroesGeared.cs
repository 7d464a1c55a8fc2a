/// <summary>
/// Scheduled notification with no own logic; it forwards its constructor arguments to
/// LocalNotificationScheduledBase.
/// </summary>
public class LocalNotificationHeroesGeared : LocalNotificationScheduledBase
{
	public LocalNotificationHeroesGeared(string extraData, string localizationNumber, int daysFromStartToFireNotification) : base(extraData, localizationNumber, daysFromStartToFireNotification)
	{
	}
}
