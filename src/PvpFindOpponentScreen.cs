/*
 * Runs the PvP pre-battle screen: the player fills party slots with heroes, picks an opponent
 * through PvpFindOpponentSelectorPopup, sees the opponent's squad and rewards, then starts a
 * multiplayer battle. On init the screen restores the saved party from PlayerPrefs and opens the
 * selector popup, which hands back its choice through its static LastSelectedOpponent. Attack
 * switches the layout to the fight step, and Fight sends the party to the server. The party is
 * written back to PlayerPrefs on hide and before each fight request.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PvpFindOpponentScreen : GUI3DScreen
{
	public static string GUI_ID = "PvpFindOpponent";

	/// <summary>
	/// Pairs a faction id with the material a slot background uses; the id "disabled" marks the
	/// material for empty slots.
	/// </summary>
	[Serializable]
	public class PvpPartyFactionBackground
	{
		public string factionId;
		public Material backgroundMaterial;
	}
	
	public PvpPartyFactionBackground[] factionsBackgrounds;
	public PvpPartySelectorSlot[] playerSlots;
	public PvpPartySelectorSlot[] opponentSlots;

	public GameObject playerHeroListContainer;
	public BattleConfigurationHeroList playerHeroList;
	public Button closeHeroListButton;
	public GameObject battleInfoContainer;
	public GameObject enemyHeroesBlocker;
	public GameObject fightButtonContainer;
	public Button attackButton;
	public GUI3DText attackEnergyCostText;
	public Button fightButton;
	public GUI3DText fightEnergyCostText;
	public Button changeOpponentButton;
	public GUI3DText playerPowerRatingText;
	public GUI3DText opponentNameText;
	public GUI3DText opponentRankText;
	public GUI3DText opponentHonorPointsText;
	public GUI3DText opponentPowerRatingText;
	public Image opponentPortraitImage;
	public Transform slotsBackgroundContainer;
	public GameObject rewardGoldContainer;
	public GUI3DText rewardGoldText;
	public GameObject rewardHonorPointsContainer;
	public GUI3DText rewardHonorPointsText;
	public GameObject rewardPvpCurrencyContainer;
	public GUI3DText rewardPvpCurrencyText;
	public RenderQueueSetter playerSlotsRenderQueueSetter;
	public RenderQueueSetter opponentSlotsRenderQueueSetter;

	/// <summary>
	/// Slot whose add button opened the hero list; set in OnAddHeroClick and cleared once a hero is
	/// picked or the list is closed.
	/// </summary>
	private PvpPartySelectorSlot selectedSlot;
	/// <summary>
	/// Buffer that is cleared and refilled each time the hero list opens.
	/// </summary>
	private List<HeroData> tmpPlayerHeroes = new List<HeroData>();
	/// <summary>
	/// Set while a battle creation request is pending, so repeated Fight clicks are ignored until
	/// OnBattleCreated.
	/// </summary>
	private bool waitingServer;
	private GUI3DPopup waitingServerPopup;
	private bool initializedScrollList;
	/// <summary>
	/// Opponent currently shown; null until the selector popup first returns Yes, which decides
	/// whether cancelling the popup leaves the screen.
	/// </summary>
	private FindOpponentResultData selectedOpponent;

    /// <summary>
    /// Collects slot heroes in slot order and skips empty slots, so result indexes stop matching
    /// slot indexes once a gap exists.
    /// </summary>
    private List<HeroData> GetSelectedHeroes()
    {
        var selectedHeroes = new List<HeroData>();

        for(var i = 0; i < playerSlots.Length; i++) {
            if(playerSlots[i].Hero != null) {
                selectedHeroes.Add(playerSlots[i].Hero);
            }
        }
        return selectedHeroes;
    }

	protected override void OnAwake()
	{
		attackButton.onClick.AddListener(OnAttackClick);
		fightButton.onClick.AddListener(OnFightClick);
		changeOpponentButton.onClick.AddListener(OnChangeOpponentClick);
		closeHeroListButton.onClick.AddListener(OnCloseHeroListClick);
		
		for (int i = 0; i < playerSlots.Length; i++)
		{
			// Player slots report add and remove clicks back to this screen; opponent slots below
			// get null callbacks, so their buttons do nothing.
			playerSlots[i].Init(OnAddHeroClick, OnHeroRemoveClick, factionsBackgrounds);
		}
		
		for (int i = 0; i < opponentSlots.Length; i++)
		{
			opponentSlots[i].Init(null, null, factionsBackgrounds);
		}
	}
	
	/// <summary>
	/// Resets to the party-editing layout, restores the saved party and opens the opponent
	/// selector; the render queue setters stay off until the show transition ends.
	/// </summary>
	protected override void OnGui3DInit()
	{
		playerHeroListContainer.SetActive(false);
		battleInfoContainer.SetActive(true);
		enemyHeroesBlocker.SetActive(false);
		fightButton.gameObject.SetActive(false);
		fightButtonContainer.SetActive(false);

	    // Both buttons display a fixed cost of 1, matching the energy check in OnAttackClick and
	    // OnFightClick.
	    attackEnergyCostText.SetTags(1);
        fightEnergyCostText.SetTags(1);

		LoadParty();
		UpdatePlayerPowerRating();

        playerSlotsRenderQueueSetter.gameObject.SetActive(false);
        opponentSlotsRenderQueueSetter.gameObject.SetActive(false);
	    selectedOpponent = null;
		ShowOpponentSelectorPopup();
	}

    private void ShowOpponentSelectorPopup()
    {
        GUI3DPopupManager.Instance.ShowPopup("PvpFindOpponentSelectorPopup", OnPvpFindOpponentSelectorPopupClosed);
    }

	/// <summary>
	/// Yes takes the popup's static choice. Any other result leaves the screen if no opponent has
	/// been shown yet, while cancelling after a choice keeps the current opponent.
	/// </summary>
	void OnPvpFindOpponentSelectorPopupClosed(GUI3DPopup popup, PopupResult res)
	{
        if (res == PopupResult.Yes) {
            selectedOpponent = PvpFindOpponentSelectorPopup.LastSelectedOpponent;
            ShowOpponentData(selectedOpponent);
        }
        else if (selectedOpponent == null) {
            // If no selected opponent go back, else (Cancel) just close the popup
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("Back", null, false, null);
        }
    }

    /// <summary>
    /// Render queue setters are switched on only after a fresh show transition, not on a refresh.
    /// </summary>
    protected override void OnShowTransitionsEnd(bool refresh)
    {
        if (!refresh) {
            playerSlotsRenderQueueSetter.gameObject.SetActive(true);
            opponentSlotsRenderQueueSetter.gameObject.SetActive(true);
        }
    }

    protected override void OnAboutToBeHidden()
	{
		// The party must be saved before the slots are emptied below, since SaveParty reads the
		// heroes from the slots.
		SaveParty();

        for (int i = 0; i < playerSlots.Length; i++)
        {
            playerSlots[i].SetHero(null);
        }

        for (int i = 0; i < opponentSlots.Length; i++)
        {
            opponentSlots[i].SetHero(null);
        }

        playerSlotsRenderQueueSetter.gameObject.SetActive(false);
        opponentSlotsRenderQueueSetter.gameObject.SetActive(false);
	}

    void ShowOpponentData(FindOpponentResultData opponent)
    {
        opponentPowerRatingText.SetTags(opponent.squad.GetPowerRating());
        opponentNameText.SetTags(opponent.squad.Name);
        opponentPortraitImage.sprite = MonoBehaviorSingleton<PlayerPortraitFactory>.Instance.GetIcon(opponent.squad.PortraitId

            );
        opponentHonorPointsText.SetTags(opponent.honorPoints);
        if (opponent.leaderboardPosition >= 0) {
            opponentRankText.SetTags(opponent.leaderboardPosition + 1);
        }
        else {
            opponentRankText.SetTags("UNKNOWN");
        }
        List<HeroData> opponentHeroes = opponent.squad.Heroes;
        // Fills opponent slots in squad order and clears any slot beyond the squad size, so a
        // smaller squad does not leave heroes from an earlier opponent.
        for (int i = 0; i < opponentSlots.Length; i++) {
            if (i < opponentHeroes.Count) {
                opponentSlots[i].SetHero(opponentHeroes[i]);
            }
            else {
                opponentSlots[i].SetHero(null);
            }
        }
        opponentSlotsRenderQueueSetter.SetRenderQueue();

        UpdateRewards(opponent.level, opponent.honorPoints, opponent.honorPointsDeltaOnDefeat);
    }

    // Event handlers -------------------------------------------------
	void OnAddHeroClick(PvpPartySelectorSlot slot)
	{
		// The pickable list is the player's usable heroes sorted by HeroDataQualityComparer, with
		// the guild help hero placed first when available, minus heroes already in a slot.
		playerHeroListContainer.SetActive(true);
		List<HeroData> selectedHeroes = GetSelectedHeroes();

        tmpPlayerHeroes.Clear();
        tmpPlayerHeroes.AddRange(GameData.Instance.PlayerData.SquadData.UsableHeroes);
        tmpPlayerHeroes.Sort(new HeroDataQualityComparer());
        HeroData guildHero = null;
        // Availability is checked at server time plus 10, a later time than the one OnFightClick
        // checks with.
        if (GameData.Instance.PlayerData.HasGuildHelpHero(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() + 10))
        {
            guildHero = GameData.Instance.PlayerData.GuildHelpHero;
            tmpPlayerHeroes.Insert(0, guildHero);
        }
        // This also drops the guild hero when it already sits in a slot, so it can be picked only
        // once.
        tmpPlayerHeroes.RemoveAll(x => selectedHeroes.Contains(x));
        playerHeroList.Init(tmpPlayerHeroes, OnPlayerHeroListClick);

        // The lookup can return null when the guild hero was removed above, hence the check before
        // labelling it.
        if (guildHero != null && playerHeroList.GetItemFromDataItem(guildHero) != null) {
            playerHeroList.GetItemFromDataItem(guildHero).SetLabel("Guild Help");
        }

        // The scroll position is reset to the start only the first time the list opens; later
        // opens keep where the player left it.
        if (!initializedScrollList) {
            playerHeroList.SetHorizontalScrollNormalizedPosition(0);
        }
        initializedScrollList = true;

        if (selectedSlot != null) {
            selectedSlot.DeselectSlot();
        }
        selectedSlot = slot;
	}

    /// <summary>
    /// Relies on OnAddHeroClick having set selectedSlot; the power rating and render order are
    /// refreshed once the slot gets its hero.
    /// </summary>
    void OnPlayerHeroListClick(HeroData heroToSelect)
    {
        selectedSlot.SetHero(heroToSelect);
        playerHeroListContainer.SetActive(false);
        selectedSlot = null;
        UpdatePlayerPowerRating();
        playerSlotsRenderQueueSetter.SetRenderQueue();
    }
	
	void OnHeroRemoveClick(PvpPartySelectorSlot slot)
	{
		slot.SetHero(null);
        UpdatePlayerPowerRating();
        playerSlotsRenderQueueSetter.SetRenderQueue();
	}

	void OnFightClick()
	{
		if (waitingServer)
		{
			return;
		}

        SaveParty();

		// At least one slotted hero must belong to the player's squad; the guild help hero alone
		// does not count.
		List<HeroData> selectedHeroes = GetSelectedHeroes();
        if (selectedHeroes.FindAll(x => GameData.Instance.PlayerData.SquadData.Heroes.Contains(x)).Count == 0) {
            // Not enough player heroes
            GUI3DPopupManager.Instance.ShowPopup("MessagePopup", "Not enough player heroes");
            return;
        }

		// Energy must be at least 1; otherwise the purchase popup opens and no request is sent.
		if (GameData.Instance.PlayerData.GetMultiplayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) < 1)
		{
			GetCurrencyPopup.ShowForMultiplayerEnergy();
			return;
		}

		waitingServer = true;
		waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");

	    bool useGuildHeroHelp = false;
	    // The guild hero is sent as a flag rather than in the hero list, which is then reduced to
	    // the player's own heroes.
	    if (GameData.Instance.PlayerData.HasGuildHelpHero(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) &&
	        selectedHeroes.Contains(GameData.Instance.PlayerData.GuildHelpHero)) {
	        useGuildHeroHelp = true;
	    }
        selectedHeroes.RemoveAll(x => !GameData.Instance.PlayerData.SquadData.Heroes.Contains(x));
		GameBattleModeFactory.CreateMultiplayerBattle(selectedOpponent.playerId, selectedHeroes, null, useGuildHeroHelp, OnBattleCreated);
	}

	/// <summary>
	/// Only checks energy and switches the layout to the fight step: battle info is hidden, enemy
	/// heroes are covered by the blocker and the fight button is shown.
	/// </summary>
	void OnAttackClick()
	{
		if (waitingServer)
		{
			return;
		}

        if (GameData.Instance.PlayerData.GetMultiplayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) < 1) {
            GetCurrencyPopup.ShowForMultiplayerEnergy();
            return;
        }

        battleInfoContainer.SetActive(false);
		enemyHeroesBlocker.SetActive(true);
		fightButton.gameObject.SetActive(true);
		fightButtonContainer.SetActive(true);
	}
	
	/// <summary>
	/// Clears the pending flag and the waiting popup whatever the result. On success the cached
	/// opponent list is invalidated, so the next selector popup fetches fresh opponents, and then
	/// the battle starts.
	/// </summary>
	void OnBattleCreated(bool res, GameBattleMode battleMode)
	{	
		waitingServer = false;
		
		if (waitingServerPopup)
		{
			waitingServerPopup.Close(PopupResult.Cancel, true);
			waitingServerPopup = null;
		}

		if (res)
		{
            PvpFindOpponentSelectorPopup.InvalidateFindOpponentResultData();
            MonoBehaviorSingleton<GameLogic>.Instance.PlayBattleMode(battleMode, true);
		}
	}
	
	void OnChangeOpponentClick()
	{
        ShowOpponentSelectorPopup();
	}

    /// <summary>
    /// Sums the power ratings of all slotted heroes, the guild help hero included, each rated
    /// against the player's squad data; the total is kept in a long.
    /// </summary>
    void UpdatePlayerPowerRating()
    {
        List<HeroData> selectedHeroes = GetSelectedHeroes();

        long playerPowerRating = 0;
        for(int i = 0; i < selectedHeroes.Count; i++) {
            playerPowerRating += selectedHeroes[i].GetPowerRating(GameData.Instance.PlayerData.SquadData);
        }
        playerPowerRatingText.SetTags(playerPowerRating);
    }

	/// <summary>
	/// Stores slotted heroes as semicolon-joined ids, compacted in slot order; heroes not in the
	/// player's squad, such as the guild help hero, are written as -1. Example: slots [A, empty,
	/// guild hero] store A's id followed by -1.
	/// </summary>
	void SaveParty()
	{
        List<HeroData> selectedHeroes = GetSelectedHeroes();

        int[] heroIds = new int[selectedHeroes.Count];
	    for (int i = 0; i < selectedHeroes.Count; i++) {
	        if (GameData.Instance.PlayerData.SquadData.Heroes.Contains(selectedHeroes[i])) {
	            heroIds[i] = selectedHeroes[i].Id;
	        }
	        else {
	            heroIds[i] = -1;
	        }
        }
        
        PlayerPrefsWrapper.SetString("PvpParty", StringUtil.JoinIntArray(heroIds, ";"));
	}
	
	/// <summary>
	/// Restores ids into slots by position, so the compacted list refills the first slots, and an
	/// id whose lookup returns null leaves its slot untouched. Slots are not emptied here;
	/// OnAboutToBeHidden empties them when the screen is hidden.
	/// </summary>
	void LoadParty()
	{
        int[] heroIds = null;
        string key = "PvpParty";
        if (PlayerPrefsWrapper.HasKey(key)) {
            heroIds = StringUtil.SplitIntArray(PlayerPrefsWrapper.GetString(key, string.Empty), ';');
            for (int i = 0; i < heroIds.Length; i++) {
                HeroData hero = GameData.Instance.PlayerData.SquadData.GetHeroById(heroIds[i]);
                if (hero != null) {
                    playerSlots[i].SetHero(hero);
                }
            }
        }

        playerSlotsRenderQueueSetter.SetRenderQueue();
	}

    /// <summary>
    /// Reads rewards for beating an opponent of enemyLevel from the player level master list. Gold
    /// gets the same honor-gap bonus as in FindOpponentResultButton, and each reward block shows
    /// only when its amount is positive.
    /// </summary>
    void UpdateRewards(int enemyLevel, int enemyHonorPoints, int honorPointsDeltaOnDefeat)
    {
        // Add pvp currency
        int pvpCurrency = MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(enemyLevel).PvpCurrencyOnDefeat;

        // Add bonus gold
        int gold = MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(enemyLevel).GoldOnDefeat;
        int bonusGold = 0;

        // Decrease reward if our PlayerData.HonorPoints is different from the opponent honor points.
        int multiplierMin = GameConstants.MultiplayerHonorPointsDifferenceToGold;
        bonusGold = (enemyHonorPoints - GameData.Instance.PlayerData.HonorPoints)
            * multiplierMin / 100;
        if (bonusGold < 0)
        {
            bonusGold = 0;
        }
        
        int wonGold = gold + bonusGold;

        rewardPvpCurrencyContainer.SetActive(pvpCurrency > 0);
        rewardPvpCurrencyText.SetTags(pvpCurrency);
        rewardGoldContainer.SetActive(wonGold > 0);
        rewardGoldText.SetTags(wonGold);
        rewardHonorPointsContainer.SetActive(honorPointsDeltaOnDefeat > 0);
        rewardHonorPointsText.SetTags(honorPointsDeltaOnDefeat);
    }

    /// <summary>
    /// Closing the list without choosing also empties the slot whose add button opened it.
    /// </summary>
    void OnCloseHeroListClick()
    {
        selectedSlot.SetHero(null);
        playerHeroListContainer.SetActive(false);
        selectedSlot = null;
        playerSlotsRenderQueueSetter.SetRenderQueue();
    }
}
