/// <summary>
/// Scheduled notification whose behaviour comes entirely from LocalNotificationScheduledBase.
/// </summary>
public class LocalNotificationSkills : LocalNotificationScheduledBase
{
	public LocalNotificationSkills(string extraData, string localizationNumber, int daysFromStartToFireNotification) : base(extraData, localizationNumber, daysFromStartToFireNotification)
	{
	}
}
