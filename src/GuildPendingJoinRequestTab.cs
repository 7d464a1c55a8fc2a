/*
 * Shows the guild that the player has asked to join, with a countdown until the request expires,
 * and lets the player cancel the request. The guild's details come from a cache held in
 * pendingGuild, or from a server read when the cached guild is missing or differs from the one in
 * the request. Update ticks the countdown once a second and hands control back to the guild screen
 * when the request is gone or has expired; a successful cancel takes that same exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildPendingJoinRequestTab : GuildScreenTab
{
	public GUI3DText guildNameText;
	public GUI3DText membersText;
	public GUI3DText guildModeText;
	public GUI3DText minPowerRatingText;
	public GUI3DText locationText;
	public GUI3DText powerRatingText;
	public GUI3DText remainingTimeText;
	public Button cancelButton;

	float nextUpdateTime;
	SessionVariable<GuildData> pendingGuild;
	bool waitingServer = false;

	protected override void OnAwake ()
	{
		cancelButton.onClick.AddListener(OnCancelButtonClick);
	}

	protected override void OnShow()
	{
		// The cached guild is reused only when it is valid and its id matches the request's guild
		// id; otherwise the guild is read again from the server.
		if(!pendingGuild.IsValid || pendingGuild.Value.Id != GameData.Instance.PlayerData.PendingJoinGuildRequest.guildId)
		{
			guildScreen.ShowWaitingBlocker();
			MonoBehaviorSingleton<GameServer>.Instance.ReadGuild(GameData.Instance.PlayerData.PendingJoinGuildRequest.guildId, OnReadGuildComplete);
		}
		else
		{
			ShowGuild();
		}

		UpdateRemainingTime();
	}

	void OnReadGuildComplete(bool res, GuildData guild)
	{
		guildScreen.HideWaitingBlocker();
		// On a failed read the blocker is removed and the texts keep their earlier values.
		if(res && guild != null)
		{
			pendingGuild = guild;
			ShowGuild();
		}
	}

	void ShowGuild()
	{
		guildNameText.SetTags(pendingGuild.Value.Name);
		// The member limit depends on the server time, so it is worked out again each time the
		// guild is shown.
		membersText.SetTags(pendingGuild.Value.Members.Count, pendingGuild.Value.GetMaxMembers(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()));
		guildModeText.SetTags(GuildData.GetModeDescription(pendingGuild.Value.Mode));
		minPowerRatingText.SetTags(pendingGuild.Value.MinimumPowerRating);
		locationText.SetTags(MasterList<CountryMasterList, CountryEntry>.Instance.GetNameById(pendingGuild.Value.Country));
		powerRatingText.SetTags(pendingGuild.Value.TotalPowerRating);
	}

	void OnCancelButtonClick()
	{
		guildScreen.ShowWaitingBlocker();
		waitingServer = true;
		MonoBehaviorSingleton<GameServer>.Instance.CancelRequestJoinGuild(OnCancelRequestJoinGuildComplete);
	}

	void OnCancelRequestJoinGuildComplete(bool res)
	{
		waitingServer = false;
		guildScreen.HideWaitingBlocker();
		if(res)
		{
			// A successful cancel goes through the same handler on the guild screen that runs when
			// the request expires.
			guildScreen.OnRequestJoinGuildExpired();
		}
	}

	void UpdateRemainingTime()
	{
		// The countdown is the request's expiry time minus the current server time, formatted as
		// hours, minutes and seconds.
		remainingTimeText.SetTags(DateUtil.FormatTimeToHMS(GameData.Instance.PlayerData.PendingJoinGuildRequest.expirationTime - MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()));
		nextUpdateTime = Time.realtimeSinceStartup + 1;
	}

	public void Update()
	{
		// While the server reports an error or a cancel is pending, Update does nothing, so it
		// does not run the expiry path during the cancel call.
		if(MonoBehaviorSingleton<GameServer>.Instance.Error == true)
			return;
		
		if(waitingServer)
			return;

		if((GameData.Instance.PlayerData.PendingJoinGuildRequest != null && 
			!GameData.Instance.PlayerData.PendingJoinGuildRequest.IsExpired(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow())))
		{
			if(Time.realtimeSinceStartup > nextUpdateTime)
				UpdateRemainingTime();
		}
		else
		{
			guildScreen.OnRequestJoinGuildExpired();
		}
	}
}
