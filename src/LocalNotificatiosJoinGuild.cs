/// <summary>
/// Scheduled notification that fires only for players not in any guild, on top of the base checks.
/// </summary>
public class LocalNotificatiosJoinGuild : LocalNotificationScheduledBase
{

	public LocalNotificatiosJoinGuild(string extraData, string localizationNumber, int daysFromStartToFireNotification) : base(extraData, localizationNumber, daysFromStartToFireNotification)
	{
	}

	public override bool WillSchedule()
	{
		// Checked first so that the GuildData read below never runs on null player data.
		if (GameData.Instance.PlayerData == null) 
		{
			return false;
		}
		
		bool willSchedule = base.WillSchedule();
		if (GameData.Instance.PlayerData.GuildData == null && willSchedule)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
