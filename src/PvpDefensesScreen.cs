/*
 * Lets the player choose the heroes who defend them in PvP. Each slot calls back into this screen
 * to add or remove a hero. Adding opens a hero list that leaves out heroes already placed and is
 * sorted by quality; picking a hero fills the pending slot and recomputes the team power rating.
 * The saved defense is cached in a static session variable shared by every instance. It is loaded
 * after the show transition, from the server if the cache is invalid, and the slots are cleared
 * when the screen hides. Back requires at least one hero and saves only when the set has changed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class PvpDefensesScreen : GUI3DScreen
{
    [Serializable]
    public class FactionWeaknessMetadata
    {
        public string factionId;
        public GameObject weaknessImage;
    }

    public PvpDefensesSlot[] partySlots;

    public FactionWeaknessMetadata[] factionWeaknesses;

    public BattleConfigurationHeroList playerHeroList;
    public Button closeHeroListButton;
    public GameObject bottomContainer;
    public Button backButton;
    public GUI3DText teamPowerRatingText;
    public GUI3DText towerDamageAmountText;

    private PvpDefensesSlot selectedSlot;

    /// <summary>
    /// Scratch lists are reused across calls. GetSelectedHeroes returns tmpSelectedHeroes itself,
    /// so a caller's list changes the next time it is called.
    /// </summary>
    List<HeroData> tmpPlayerHeroes = new List<HeroData>();
    List<HeroData> tmpSelectedHeroes = new List<HeroData>();

	private bool waitingServer = false;
    private GUI3DPopup waitingServerPopup;

    private bool initializedScrollList = false;

    /// <summary>
    /// The field is static, so a loaded or saved defense outlives this screen and is reused the
    /// next time it opens.
    /// </summary>
    private static SessionVariable<PlayerDefenseData> playerDefenseData;

    public static new string GUI_ID = "PvpDefenses";

    /// <summary>
    /// Heroes are returned in slot order with empty slots skipped; for example, slots [A, empty, B]
    /// give [A, B].
    /// </summary>
    public List<HeroData> GetSelectedHeroes()
    {
        tmpSelectedHeroes.Clear();

        for (int i = 0; i < partySlots.Length; i++)
        {
            if (partySlots[i].Hero != null)
            {
                tmpSelectedHeroes.Add(partySlots[i].Hero);
            }
        }
        return tmpSelectedHeroes;
    }

    protected override void  OnAwake()
    {
		backButton.onClick.AddListener(OnBackButtonClick);
		closeHeroListButton.onClick.AddListener(OnCloseHeroListClick);

        for (int i = 0; i < partySlots.Length; i++)
        {
            partySlots[i].Init(OnAddHeroClick, OnHeroRemoveClick, true);
        }
    }

    protected override void OnGui3DInit()
    {
        bottomContainer.SetActive(true);
        playerHeroList.gameObject.SetActive(false);
        
        teamPowerRatingText.SetTags("-");        
        towerDamageAmountText.SetTags("-");
    }

    protected override void OnShowTransitionsEnd(bool refresh)
    {
        // A refresh skips the reload, so slots the player has edited are not overwritten from the
        // cache.
        if(!refresh)
            LoadDefenses();
    }

    protected override void OnAboutToBeHidden()
    {
        for (int i = 0; i < partySlots.Length; i++)
        {
            // The slots are emptied so that the next showing starts blank before LoadDefenses
            // fills them again.
            partySlots[i].SetHero(null);
        }
    }

    void OnAddHeroClick(PvpDefensesSlot slot)
    {
        bottomContainer.SetActive(false);
        playerHeroList.gameObject.SetActive(true);

        List<HeroData> selectedHeroes = GetSelectedHeroes();

        tmpPlayerHeroes.Clear();
        tmpPlayerHeroes.AddRange(GameData.Instance.PlayerData.SquadData.UsableHeroes);

        // Heroes already placed in any slot are removed, so the same hero cannot be picked twice.
        tmpPlayerHeroes.RemoveAll(
            delegate(HeroData x)
            {
                return selectedHeroes.Contains(x);
            });

        tmpPlayerHeroes.Sort(new HeroDataQualityComparer());

        playerHeroList.Init(tmpPlayerHeroes, OnPlayerHeroListClick);

        // The scroll position is reset only the first time the list opens; later openings keep
        // where the player left it.
        if (!initializedScrollList)
            playerHeroList.SetHorizontalScrollNormalizedPosition(0f);

        initializedScrollList = true;

        // A slot left in its "selecthero" layout by an earlier click goes back to "addhero" before
        // the new slot becomes the pending one.
        if (selectedSlot != null)
        {
            selectedSlot.DeselectSlot();
        }

        selectedSlot = slot;
    }

    void OnPlayerHeroListClick(HeroData heroToSelect)
    {
        // selectedSlot was set by OnAddHeroClick, which opened the list that raised this click.
        selectedSlot.SetHero(heroToSelect);

        bottomContainer.SetActive(true);
        playerHeroList.Hide();
        playerHeroList.gameObject.SetActive(false);
        
        selectedSlot = null;
        UpdateTeamPowerRating();
	}

	void OnHeroRemoveClick(PvpDefensesSlot slot)
	{
		slot.SetHero(null);
        UpdateTeamPowerRating();
	}

	void UpdateTeamPowerRating()
	{
        List<HeroData> heroes = GetSelectedHeroes();
        // Ratings are summed as a long; for example, heroes rated 1200 and 900 show 2100, and no
        // heroes show 0.
        long teamPowerRating = 0;
        for (int i = 0; i < heroes.Count; i++)
        {
            teamPowerRating += heroes[i].GetPowerRating(GameData.Instance.PlayerData.SquadData);
        }

        teamPowerRatingText.SetTags(teamPowerRating);
	}

    void UpdateTowerDamage()
    {
		towerDamageAmountText.SetTags(MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(GameData.Instance.PlayerData.Level).PvpDefensesDamage);
    }

    void OnBackButtonClick()
    {
		if (waitingServer)
			return;
		
        // A player with no usable heroes can leave without any check or save.
        if (GameData.Instance.PlayerData.SquadData.UsableHeroesCount > 0)
        {
            if (GetSelectedHeroes().Count == 0)
            {
                GUI3DPopupManager.Instance.ShowPopup("MessagePopup", "Not enough heroes");
                return;
            }

            SaveDefenses();
        }

        MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.ExecuteTransition("Back");
    }

	void SaveDefenses()
	{
        List<HeroData> heroes = GetSelectedHeroes();

        bool save = false;

        // Differing counts always mean a save. With equal counts, a save happens only if some
        // selected hero is missing from the stored list. For example, stored [A, B] and selected
        // [B, A] do not save, because order is ignored.
        if (heroes.Count != playerDefenseData.Value.squadData.Heroes.Count)
        {
            save = true;
        }
        else
        {
            save = !heroes.TrueForAll(
            delegate(HeroData x)
            {
                return playerDefenseData.Value.squadData.Heroes.Contains(x);
            });
        }

        if (save)
        {
		    // The cached list is replaced right after the request is sent, so later comparisons
		    // use the new set.
		    MonoBehaviorSingleton<GameServer>.Instance.UpdatePlayerDefense(heroes.ToArray(), MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
            playerDefenseData.Value.squadData.Heroes.Clear();
            playerDefenseData.Value.squadData.Heroes.AddRange(heroes);
        }
	}

	void LoadDefenses()
	{
        // Stored heroes are matched by id against the current squad and placed by their index.
        // Extra stored heroes beyond the slot count are ignored. A hero that is missing or not
        // usable leaves its slot empty.
        if (playerDefenseData.IsValid)
        {			
			int[] heroIds = playerDefenseData.Value.squadData.Heroes.ConvertAll(x => x.Id).ToArray();

            for (int i = 0; i < partySlots.Length; i++)
            {
                if (i < heroIds.Length)
                {
					HeroData hero = GameData.Instance.PlayerData.SquadData.GetHeroById(heroIds[i]);
                    if (hero != null && hero.IsUsable)
                    {
                        partySlots[i].SetHero(hero);
                    }
                }
            }

            UpdateTeamPowerRating();
            UpdateTowerDamage();
        }
        else
        {
		    // waitingServer also blocks Back until the reply arrives.
		    waitingServer = true;
	        waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");
		    MonoBehaviorSingleton<GameServer>.Instance.ReadPlayerDefense(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnReadPlayerDefenseComplete);
        }
	}

    /// <summary>
    /// The parameter hides the static field, which is why the field is assigned through the class
    /// name.
    /// </summary>
    void OnReadPlayerDefenseComplete(bool res, PlayerDefenseData playerDefenseData)
    {
		waitingServer = false;
	    if (waitingServerPopup)
	    {
	        waitingServerPopup.Close(PopupResult.Cancel);
	        waitingServerPopup = null;
	    }

		if (res)
		{
			PvpDefensesScreen.playerDefenseData = playerDefenseData;
			
			// With the cache now set, the reload takes the valid branch. On failure the slots stay
			// empty.
			LoadDefenses();
		}
    }

    void OnCloseHeroListClick()
    {
        // Closing the list without picking a hero empties the pending slot. This relies on
        // selectedSlot having been set by OnAddHeroClick.
        selectedSlot.SetHero(null);
        bottomContainer.SetActive(true);
        playerHeroList.Hide();
        playerHeroList.gameObject.SetActive(false);

        selectedSlot = null;
    }
}
