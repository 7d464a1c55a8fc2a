/// <summary>
/// Scheduled notification with no own logic; its constructor only passes arguments to its base
/// class.
/// </summary>
public class LocalNotificationWeeklyRewards : LocalNotificationScheduledBase
{
	public LocalNotificationWeeklyRewards(string extraData, string localizationNumber, int daysFromStartToFireNotification) : base(extraData, localizationNumber, daysFromStartToFireNotification)
	{
	}
}
