/// <summary>
/// Scheduled notification that only forwards its constructor arguments to its base class.
/// </summary>
public class LocalNotificationPowerUp : LocalNotificationScheduledBase
{
	public LocalNotificationPowerUp(string extraData, string localizationNumber, int daysFromStartToFireNotification) : base(extraData, localizationNumber, daysFromStartToFireNotification)
	{
	}
}
