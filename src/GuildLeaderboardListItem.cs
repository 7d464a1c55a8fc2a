/*
 * Fills one guild leaderboard row with the guild's name, rank, total power rating and member count
 * against its maximum.
 */
using UnityEngine;

public class GuildLeaderboardListItem : GUI3DScrollListItem<GuildLeaderboardEntryData>
{
	public GUI3DText nameText;
	public GUI3DText positionText;
	public GUI3DText powerRatingText;
	public GUI3DText membersText;
	
	protected override void OnInit()
	{
		nameText.SetTags(dataItem.GuildName);
		// Position is zero-based, so position 0 is shown as rank 1.
		positionText.SetTags(dataItem.Position+1);
		powerRatingText.SetTags(dataItem.TotalPowerRating);
		membersText.SetTags(dataItem.GuildMembers, dataItem.GuildMaxMembers);
	}
}
