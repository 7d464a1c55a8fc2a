/// <summary>
/// A reminder that fires a number of days from the time it is scheduled, for a player past the
/// start tutorial. Its title and body are the LocalNotifications texts
/// NOTIFICATION_&lt;number&gt;_TITLE and NOTIFICATION_&lt;number&gt;_BODY.
/// </summary>
public abstract class LocalNotificationScheduledBase : LocalNotificatioBase
{
	private readonly string extraData;
	private readonly string localizationNumber;
	private readonly int daysFromStartToFireNotification;

	protected LocalNotificationScheduledBase(string extraData, string localizationNumber, int daysFromStartToFireNotification)
	{
		this.extraData = extraData;
		this.localizationNumber = localizationNumber;
		this.daysFromStartToFireNotification = daysFromStartToFireNotification;
	}

	public override bool WillSchedule()
	{
		PlayerData playerData = GameData.Instance.PlayerData;
		return playerData != null && playerData.IsTutorialFinished(TutorialStepMasterList.TUTORIAL_START);
	}

	public override LocalNotificationAbs GetLocalNotification()
	{
		LocalNotificationAbs notification = new LocalNotificationAbs();
		int now = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		notification.fireDate = MonoBehaviorSingleton<GameServer>.Instance.GetLocalTimeFromServerTime(now + daysFromStartToFireNotification * GameServerConstants.SecondsInDay);
		notification.extraData = extraData;
		notification.title = GUI3DLocalization.Instance.GetText("LocalNotifications", "NOTIFICATION_" + localizationNumber + "_TITLE", "!NO_TEXT!");
		notification.body = GUI3DLocalization.Instance.GetText("LocalNotifications", "NOTIFICATION_" + localizationNumber + "_BODY", "!NO_TEXT!");
		return notification;
	}
}
