/// <summary>
/// Scheduled notification whose only member passes its arguments to the base constructor.
/// </summary>
public class LocalNotificationGearSets : LocalNotificationScheduledBase
{
	public LocalNotificationGearSets(string extraData, string localizationNumber, int daysFromStartToFireNotification) : base(extraData, localizationNumber, daysFromStartToFireNotification)
	{
	}
}
