/*
 * One row of the guild's help-request list, showing who asked and, once the request is answered,
 * the responder's name and portrait. Update re-runs UpdateButtons about once per second of real
 * time. This lets the row's clickability and responded marker follow the request and the server
 * clock without rebuilding the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildHelpRequestListItem : GUI3DScrollListItem<GuildHelpRequestData>
{
	public Image icon;
	public GUI3DText descriptionText;
	public GameObject respondedContainer;
	public GUI3DText respondedText;

	/// <summary>
	/// Real-time moment after which Update refreshes the row again; 0 means the first frame
	/// refreshes it.
	/// </summary>
	float nextUpdateTime = 0;
	
	protected override void OnInit()
	{
		descriptionText.SetTags(GameData.Instance.PlayerData.GuildData.GetMemberNameByPlayerId(dataItem.playerId));
		
		respondedContainer.SetActive(dataItem.IsResponded());
		
		if(dataItem.IsResponded())
		{
			respondedText.SetTags(GameData.Instance.PlayerData.GuildData.GetMemberNameByPlayerId(dataItem.response.playerId));
			icon.sprite = MonoBehaviorSingleton<PlayerPortraitFactory>.Instance.GetIcon(GameData.Instance.PlayerData.GuildData.GetMemberPortraitIdByPlayerId(dataItem.response.playerId));
		}
	
		UpdateButtons();
	}
	
	void UpdateButtons()
	{
		// Clickable only while this player can answer the request at current server time and the
		// requester is still in the guild.
		button.interactable = dataItem.CanBeRepondedByPlayer(GameData.Instance.PlayerData.PlayerId, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow())
			&& GameData.Instance.PlayerData.GuildData.IsPlayerInGuild(dataItem.playerId);
		
		if(dataItem.IsResponded())
		{
			// The responder name and portrait are set only when the marker first turns on, so they
			// are not looked up again every second.
			if(!respondedContainer.activeSelf)
			{			
				respondedContainer.SetActive(true);				
				respondedText.SetTags(GameData.Instance.PlayerData.GuildData.GetMemberNameByPlayerId(dataItem.response.playerId));
				icon.sprite = MonoBehaviorSingleton<PlayerPortraitFactory>.Instance.GetIcon(GameData.Instance.PlayerData.GuildData.GetMemberPortraitIdByPlayerId(dataItem.response.playerId));
			}
		}
		else
		{
			respondedContainer.SetActive(false);
		}
		
		
		// Uses realtimeSinceStartup, so the one-second interval is unaffected by Time.timeScale.
		nextUpdateTime = Time.realtimeSinceStartup + 1;
	}
	
	public void Update()
	{
		if(Time.realtimeSinceStartup>nextUpdateTime)
		{
			UpdateButtons();
		}
	}
}
