/*
 * Popup for answering a guild member's help request with one of the local player's usable heroes.
 * Show stores the member and the callback, lists the heroes, and greys out those that cannot
 * answer now. Clicking a hero selects it only if it passes the same check. Send reports only once
 * a hero is chosen, close reports false with no hero, and the caller hides the popup.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class RespondHelpRequestGUI : MonoBehaviour 
{

	public Button sendButton;
	public Button closeButton;
	
	public HeroScrollList heroScrollList;

	public GUI3DText titleText;

	GuildMemberData memberToHelp;
	HeroData selectedHero;
	Action<bool, GuildMemberData, HeroData> onRespondHelpRequest;
	
	
	public void Awake()
	{
		sendButton.onClick.AddListener(OnSendButtonClick);
		closeButton.onClick.AddListener(OnCloseButtonClick);
	}
	
	public void Show(GuildMemberData memberToHelp, Action<bool, GuildMemberData, HeroData> onRespondHelpRequest)
	{
		this.memberToHelp = memberToHelp;
		// Reset so that a hero picked in an earlier opening is never sent.
		this.selectedHero = null;
		titleText.SetTags(memberToHelp.Name);
		gameObject.SetActive(true);
		this.onRespondHelpRequest = onRespondHelpRequest;

		heroScrollList.Init(GameData.Instance.PlayerData.SquadData.UsableHeroes, OnSelectHeroClicked);

		int serverTime = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		foreach (var heroGUI in heroScrollList.Items)
		{
			heroGUI.SetSelected(false);
			if (GameData.Instance.PlayerData.GuildData.CanRespondGuildHelpRequestWithHero(GameData.Instance.PlayerData.PlayerId, heroGUI.HeroData.Id, serverTime))
				heroGUI.SetDisabledBackground(false);
			else
                heroGUI.SetDisabledBackground(true);

		}
		    
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	void OnSelectHeroClicked(HeroData hero)
	{
		if (GameData.Instance.PlayerData.GuildData.CanRespondGuildHelpRequestWithHero(
			GameData.Instance.PlayerData.PlayerId, 
			hero.Id, 
			MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()))
		{
			HeroGUI heroGUI = heroScrollList.GetItemFromDataItem(hero);
			// selectedHero is null on the first pick; the check below skips clearing when no
			// matching item is found.
			HeroGUI heroSelectedGUI = heroScrollList.GetItemFromDataItem(selectedHero);
			if (heroGUI)
			{
				if (heroSelectedGUI)
				{
					heroSelectedGUI.SetSelected(false);
				}
				heroGUI.SetSelected(true);

				
				selectedHero = hero;
			}
		}
	}
	
	void OnSendButtonClick()
	{
		// Send is ignored until a hero has been selected.
		if (selectedHero != null)
		{
			onRespondHelpRequest(true, memberToHelp, selectedHero);
		}
	}
	
	void OnCloseButtonClick()
	{
		onRespondHelpRequest(false, memberToHelp, null);
	}
	
}
