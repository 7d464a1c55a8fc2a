/// <summary>
/// Scheduled notification with no logic of its own; all behaviour comes from
/// LocalNotificationScheduledBase.
/// </summary>
public class LocalNotificationGearsInformation : LocalNotificationScheduledBase
{
	public LocalNotificationGearsInformation(string extraData, string localizationNumber, int daysFromStartToFireNotification) : base(extraData, localizationNumber, daysFromStartToFireNotification)
	{
	}
}
