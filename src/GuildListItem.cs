/*
 * Fills one guild search-result row with the guild's name, mode, total power rating and member
 * count against its cap, and marks the row when the player's pending join request targets this
 * guild.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GuildListItem : GUI3DScrollListItem<GuildData>
{
	public GUI3DText nameText;
	public GUI3DText typeText;
	public GUI3DText powerRatingText;
	public GUI3DText membersText;
	public GameObject requestSentContainer;
	
	protected override void OnInit()
	{
		nameText.SetTags(dataItem.Name);
		typeText.SetTags(GuildData.GetModeDescription(dataItem.Mode));
		powerRatingText.SetTags(dataItem.TotalPowerRating);
		// The member cap is computed for the current server time.
		membersText.SetTags(dataItem.Members.Count, dataItem.GetMaxMembers(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()));
		
		// The request-sent marker needs a pending request aimed at this guild that has not
		// expired.
		requestSentContainer.SetActive(GameData.Instance.PlayerData.PendingJoinGuildRequest!=null
			&& GameData.Instance.PlayerData.PendingJoinGuildRequest.guildId == dataItem.Id
			&& !GameData.Instance.PlayerData.PendingJoinGuildRequest.IsExpired(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()));
	}
}
