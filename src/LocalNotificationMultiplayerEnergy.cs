/// <summary>
/// Builds an "energy full" reminder for multiplayer energy. WillSchedule caches the player data,
/// and GetLocalNotification reads that cache, so it must be called only after WillSchedule has got
/// past its null check.
/// </summary>
public class LocalNotificationMultiplayerEnergy : LocalNotificatioBase
{
	private const float MINIMUM_MINUTES = 30F; // set minimum 30 minutes for pvp
	private PlayerData playerDataInstance;

	public override bool WillSchedule()
	{
		if (GameData.Instance.PlayerData == null)
		{
			return false;
		}

		this.playerDataInstance = GameData.Instance.PlayerData;

		// The value is in minutes. For example, 3600 seconds gives 60, which is above the
		// 30-minute floor, while 1800 seconds gives exactly 30 and fails.
		float totalSecondsToFillEnergy = ( (float) playerDataInstance.GetSecondsToFillMultiplayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) / 60F );
		bool isTotalSecondsGreaterThanMinimum = totalSecondsToFillEnergy > MINIMUM_MINUTES;
		// The start tutorial must also be finished, and more than 2 seconds must remain to fill
		// all energies.
		return playerDataInstance.IsTutorialFinished(TutorialStepMasterList.TUTORIAL_START) && playerDataInstance.GetSecondsToFillAllEnergies(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) > 2 && isTotalSecondsGreaterThanMinimum;
	}

	public override LocalNotificationAbs GetLocalNotification()
	{
		LocalNotificationAbs notification = new LocalNotificationAbs();
		int now = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		// The fire time is server time now plus the multiplayer fill time, converted to local
		// time.
		notification.fireDate = MonoBehaviorSingleton<GameServer>.Instance.GetLocalTimeFromServerTime(now + playerDataInstance.GetSecondsToFillMultiplayerEnergy(now));
		notification.extraData = "energy";
		notification.title = GUI3DLocalization.Instance.GetText("LocalNotifications", "ENERGY_FULL_TITLE", "!NO_TEXT!");
		notification.body = GUI3DLocalization.Instance.GetText("LocalNotifications", "ENERGY_FULL_BODY", "!NO_TEXT!");
		return notification;
	}
}
