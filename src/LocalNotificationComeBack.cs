/// <summary>
/// Scheduled notification that only passes its constructor arguments to
/// LocalNotificationScheduledBase.
/// </summary>
public class LocalNotificationComeBack : LocalNotificationScheduledBase
{
	public LocalNotificationComeBack(string extraData, string localizationNumber, int daysFromStartToFireNotification) : base(extraData, localizationNumber, daysFromStartToFireNotification)
	{
	}
}
