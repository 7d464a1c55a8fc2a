/*
 * A detail panel for one guild from the search list. Show stores the guild and callback, makes the
 * panel visible and fills the labels and member list. Join and cancel both report through that
 * callback with true or false, and the caller decides whether to hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class JoinGuildViewGuildGUI : MonoBehaviour
{
	public GUI3DText guildNameText;
	public GUI3DText membersText;
	public GUI3DText guildModeText;
	public GUI3DText minPowerRatingText;
	public GUI3DText locationText;
	public GUI3DText powerRatingText;
	public Button joinButton;
	public Button cancelButton;
	
	GuildData guild;
	Action<GuildData, bool> onJoinGuild;
	public GuildMemberScrollList guildMembersScrollList;
	
	public void Awake()
	{
		joinButton.onClick.AddListener(OnJoinButtonClick);
		cancelButton.onClick.AddListener(OnCancelButtonClick);
	}
	
	public void Show(GuildData guild, Action<GuildData, bool> onJoinGuild)
	{
		this.guild = guild;
		this.onJoinGuild = onJoinGuild;
		this.gameObject.SetActive(true);
		
		guildNameText.SetTags(guild.Name);
		membersText.SetTags(guild.Members.Count, guild.GetMaxMembers(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) );
		guildModeText.SetTags(GuildData.GetModeDescription(guild.Mode));
		minPowerRatingText.SetTags(guild.MinimumPowerRating);
		locationText.SetTags(MasterList<CountryMasterList, CountryEntry>.Instance.GetNameById(guild.Country));
		powerRatingText.SetTags(guild.TotalPowerRating);
		
		// Member rows get no click handler, so tapping a member does nothing here.
		guildMembersScrollList.Init(guild.Members, null);
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	/// <summary>
	/// Relies on Show having set guild and onJoinGuild first.
	/// </summary>
	void OnJoinButtonClick()
	{
		onJoinGuild(guild, true);
	}
	
	void OnCancelButtonClick()
	{
		onJoinGuild(guild, false);
	}
}
