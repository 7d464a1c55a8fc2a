/// <summary>
/// Builds an "energy full" reminder for single-player energy. WillSchedule caches the player data
/// and decides whether to schedule, and GetLocalNotification reads that cached data, so it must be
/// called only after WillSchedule has passed its null check.
/// </summary>
public class LocalNotificationEnergy : LocalNotificatioBase
{
	private const float MINIMUM_MINUTES = 120F; // set minimum 2 hours
	private PlayerData playerDataInstance;

	public override bool WillSchedule()
	{
		if (GameData.Instance.PlayerData == null)
		{
			return false;
		}

		this.playerDataInstance = GameData.Instance.PlayerData;

		// The value is in minutes. For example, 9000 seconds gives 150, which is above the
		// 120-minute floor, while 7200 seconds gives exactly 120 and fails.
		float totalSecondsToFillEnergy = ( (float) playerDataInstance.GetSecondsToFillSinglePlayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) / 60F );
		bool isTotalSecondsGreaterThanMinimum = totalSecondsToFillEnergy > MINIMUM_MINUTES;
		// The start tutorial must also be finished, and more than 2 seconds must remain to fill
		// all energies.
		return playerDataInstance.IsTutorialFinished(TutorialStepMasterList.TUTORIAL_START) && playerDataInstance.GetSecondsToFillAllEnergies(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) > 2 && isTotalSecondsGreaterThanMinimum;
	}

	public override LocalNotificationAbs GetLocalNotification()
	{
		LocalNotificationAbs notification = new LocalNotificationAbs();
		int now = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		// The fire time is server time now plus the remaining fill time, converted to local time.
		notification.fireDate = MonoBehaviorSingleton<GameServer>.Instance.GetLocalTimeFromServerTime(now + playerDataInstance.GetSecondsToFillSinglePlayerEnergy(now));
		notification.extraData = "energy";
		notification.title = GUI3DLocalization.Instance.GetText("LocalNotifications", "ENERGY_FULL_TITLE", "!NO_TEXT!");
		notification.body = GUI3DLocalization.Instance.GetText("LocalNotifications", "ENERGY_FULL_BODY", "!NO_TEXT!");
		return notification;
	}
}
