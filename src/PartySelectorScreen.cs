/*
 * Lets the player fill party slots with heroes before the battle described by
 * BattleConfigurationParameters. OnGui3DInit stores the parameters, enables only the first
 * GetMaxPlayerHeroes slots and fills in the title, energy cost, enemy showcase and reward icons.
 * OnShowTransitionsEnd then restores the saved party from PlayerPrefs or auto-picks the strongest
 * usable hero. Slot buttons call back into OnAddHeroClick, which opens the hero list and remembers
 * the slot in selectedSlot until a hero is picked or the list is closed. OnAttackClick checks the
 * selection and energy, sets waitingServer and asks GameBattleModeFactory for a battle; hiding the
 * screen saves the party and empties the slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PartySelectorScreen : GUI3DScreenWithParameters<BattleConfigurationParameters> {
    public PartySelectorSlot[] partySlots;
    public FactionWeaknessMetadata[] factionWeaknesses;
    public BattleConfigurationHeroList playerHeroList;
    public GameObject bottomContainer;
    public Button battleButton;
    public GUI3DText teamPowerRatingText;
    public HeroGUI heroGUIPrefab;

    public GameObject enemyBossContainer;
    public GUI3DText battleTitleText;
    public GUI3DText battleEnergyCostText;
    public GUI3DText wavesAmountText;
    public GUI3DText enemiesPowerRatingText;

    public GUI3DTransition heroHideTransition;

    public Button closeHeroListButton;

    /// <summary>
    /// Set on each OnGui3DInit; every other method reads battle data through it.
    /// </summary>
    private BattleConfigurationParameters parameters;
    /// <summary>
    /// Slot currently being filled from the hero list. OnAddHeroClick sets it, and it is cleared
    /// when a hero is picked or the list is closed; otherwise it is null.
    /// </summary>
    private PartySelectorSlot selectedSlot;
    /// <summary>
    /// True from the battle request until OnBattleCreated, so repeated attack clicks send only one
    /// request.
    /// </summary>
    private bool waitingServer;
    private GUI3DPopup waitingServerPopup;

    private bool initializedScrollList;
    private HeroGUI enemyHeroGUI;

    private ServerPrizeGUI[] prizeGUIs;
    /// <summary>
    /// Reused buffers. GetSelectedHeroes hands out tmpSelectedHeroes itself, so its contents change
    /// on the next call.
    /// </summary>
    private List<HeroData> tmpPlayerHeroes = new List<HeroData>();
    private List<HeroData> tmpSelectedHeroes = new List<HeroData>();

    /// <summary>
    /// Upper bound on the reward icons shown, applied after prizes are reduced to one per prize
    /// type.
    /// </summary>
    private int MAX_REWARDS = 3;
    public Transform itemsParent;

    [System.Serializable]
    public class FactionWeaknessMetadata {
        public string factionId;
        public GameObject weaknessImage;
    }

    /// <summary>
    /// Number of usable slots for this battle. It bounds loops that index partySlots, so it must
    /// not exceed partySlots.Length.
    /// </summary>
    int GetMaxPlayerHeroes()
    {
        switch (parameters.battleType)
        {
            case BattleConfigurationBattleType.SinglePlayer:
                return parameters.singlePlayer.PlayerHeroes;
            case BattleConfigurationBattleType.Multiplayer:
                return 5;
            case BattleConfigurationBattleType.Dungeon:
                return parameters.dungeonStage.PlayerHeroes;
        }
        return 0;
    }

    /// <summary>
    /// Picks the enemy to showcase in three passes. First it takes any hero flagged as boss. Next,
    /// in single player only (the only case that sets avatarId), it takes the hero whose AvatarId
    /// equals the mini-boss avatar. Otherwise it takes the first hero after sorting with
    /// HeroDataQualityComparer. Single player and dungeon look only at the last wave, while
    /// multiplayer looks at the whole opposing squad. Returns null when no heroes are found.
    /// </summary>
    public HeroData GetBestEnemyHeroToShow() {
        // First check if the guy is a boss
        HeroData[] enemyHeroes = null;
        string avatarId = null;

        switch (parameters.battleType) {
            case BattleConfigurationBattleType.SinglePlayer:
                EnemiesWave lastWave = parameters.singlePlayer.Waves[parameters.singlePlayer.Waves.Length - 1];
                if (lastWave != null)
                    enemyHeroes = lastWave.GetHeroes();
                avatarId = parameters.singlePlayer.MiniBossAvatarId;
                break;

            case BattleConfigurationBattleType.Dungeon:
                if (parameters.dungeonStage.Waves.Count > 0) {
                    enemyHeroes = parameters.dungeonStage.Waves[parameters.dungeonStage.Waves.Count - 1].ToArray();
                }
                break;

            case BattleConfigurationBattleType.Multiplayer:
                enemyHeroes = parameters.multiplayerOpponent.squad.Heroes.ToArray();
                break;
        }

        if (enemyHeroes == null || enemyHeroes.Length == 0)
            return null;

        for (int i = 0; i < enemyHeroes.Length; i++) {
            if (enemyHeroes[i].Parameters.IsBoss)
                return enemyHeroes[i];
        }

        // Then, check the miniboss avatarId and see what hero it matches
        if (!string.IsNullOrEmpty(avatarId)) {
            for (int i = 0; i < enemyHeroes.Length; i++) {
                if (enemyHeroes[i].AvatarId == avatarId)
                    return enemyHeroes[i];
            }
        }
            
        // If nothing found yet, get the hero with the maximum HP and attack power
        List<HeroData> enemyHeroList = new List<HeroData>(enemyHeroes);
        enemyHeroList.Sort(new HeroDataQualityComparer());
        return enemyHeroList[0];
    }

    /// <summary>
    /// Walks only the usable slots and skips empty ones, so the result is compact and a hero's list
    /// index need not match its slot index.
    /// </summary>
    public List<HeroData> GetSelectedHeroes() {
        tmpSelectedHeroes.Clear();
        for (int i = 0; i < GetMaxPlayerHeroes(); i++) {
            if (partySlots[i].Hero != null)
                tmpSelectedHeroes.Add(partySlots[i].Hero);
        }
        return tmpSelectedHeroes;
    }

    /// <summary>
    /// Only heroes from the player's own squad count, so a party holding just the guild help hero
    /// counts as having none.
    /// </summary>
    private bool HasSelectedHero() {
        return GetSelectedHeroes().FindAll(delegate(HeroData x) { return GameData.Instance.PlayerData.SquadData.Heroes.Contains(x); }).Count > 0;
    }

	/// <summary>
	/// Registers the button and transition listeners; the transition-end handler deactivates the
	/// transition object once it has finished.
	/// </summary>
	protected override void OnAwake() {
        // Events
        closeHeroListButton.onClick.AddListener(OnCloseListButton);
        battleButton.onClick.AddListener(OnAttackClick);
        heroHideTransition.TransitionEndEvent += delegate(GUI3DOnTransitionEndEvent evt) { 
            OnHideTransitionFinished();
        };
    }

    private void OnHideTransitionFinished() {
        heroHideTransition.gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Resets the view for a new configuration. Init clears each slot's hero and callbacks and
	/// marks slot i available only when i &lt; GetMaxPlayerHeroes(); with 3 party heroes, slots 0–2
	/// show 'addhero' and the rest 'notavailable'. The hero list starts hidden, and the transition
	/// object is re-enabled because its previous run deactivated it.
	/// </summary>
	protected override void OnGui3DInit(BattleConfigurationParameters parameters) {
        this.parameters = parameters;

        // GUI
        bottomContainer.SetActive(true);
        playerHeroList.gameObject.SetActive(false);
        heroHideTransition.gameObject.SetActive(true);

        for (int i = 0; i < partySlots.Length; i++) {
            partySlots[i].Init(OnAddHeroClick, OnHeroRemoveClick, i < GetMaxPlayerHeroes());
        }

        // Set info
        switch (parameters.battleType) {
            case BattleConfigurationBattleType.SinglePlayer:
                battleTitleText.SetTags(parameters.singlePlayer.Name);
                break;
            case BattleConfigurationBattleType.Dungeon:
                battleTitleText.SetTags(parameters.dungeonStage.Name);
                break;
            case BattleConfigurationBattleType.Multiplayer:
                battleTitleText.SetTags(parameters.multiplayerOpponent.squad.Name);
                break;
        }

        battleEnergyCostText.SetTags(parameters.GetEnergyCost());

        // Enemy hero / boss
        InitEnemyHero();
        UpdateRewards();
    }

    /// <summary>
    /// A refresh keeps the current picks; only a full show reloads the saved party and runs the
    /// auto-pick.
    /// </summary>
    protected override void OnShowTransitionsEnd(bool refresh) {
        if (refresh)
            return;
 
        // Load player party
        LoadParty();

        // If no one was selected, select the best hero available
        if (!HasSelectedHero()) {
            // Slot 0 receives the best usable hero by HeroDataQualityComparer. With no usable
            // heroes the party stays empty.
            List<HeroData> playerHeroes = new List<HeroData>(GameData.Instance.PlayerData.SquadData.UsableHeroes);
            playerHeroes.Sort(new HeroDataQualityComparer());
            if (playerHeroes.Count > 0) {
                partySlots[0].SetHero(playerHeroes[0]);
            }
        }

        UpdateTeamPowerRating();

        if (heroHideTransition) {
            heroHideTransition.StartIntroTransition(true);
        }
    }

    /// <summary>
    /// Closing the list empties the slot that was being edited, which also destroys its preview.
    /// selectedSlot must already have been set by OnAddHeroClick.
    /// </summary>
    private void OnCloseListButton() {
        selectedSlot.SetHero(null);

        bottomContainer.SetActive(true);
        playerHeroList.Hide();
        playerHeroList.gameObject.SetActive(false);
        selectedSlot = null;
    }

    /// <summary>
    /// Builds the enemy summary. A HeroGUI is instantiated once, centred in enemyBossContainer and
    /// reused on later calls. Then the wave count and total enemy power rating are shown, and the
    /// faction that counters the showcased hero is highlighted.
    /// </summary>
    private void InitEnemyHero() {
        HeroData enemyHero = GetBestEnemyHeroToShow();
        if (enemyHero != null) {
            if (enemyHeroGUI == null) {
                enemyHeroGUI = Object.Instantiate<HeroGUI>(heroGUIPrefab).GetComponent<HeroGUI>();
                enemyHeroGUI.transform.SetParent(enemyBossContainer.transform);
                enemyHeroGUI.transform.localRotation = Quaternion.identity;
                enemyHeroGUI.transform.localScale = Vector3.one;

                enemyHeroGUI.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
                enemyHeroGUI.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
                enemyHeroGUI.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
                enemyHeroGUI.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }

            enemyHeroGUI.Init(enemyHero);

            List<HeroData> enemyHeroList = new List<HeroData>();
            switch (parameters.battleType) {
                case BattleConfigurationBattleType.SinglePlayer:
                    wavesAmountText.SetTags(parameters.singlePlayer.Waves.Length);

                    for (int i = 0; i < parameters.singlePlayer.Waves.Length; i++) {
                        enemyHeroList.AddRange(parameters.singlePlayer.Waves[i].GetHeroes());
                    }
                    break;
                case BattleConfigurationBattleType.Dungeon:
                    wavesAmountText.SetTags(parameters.dungeonStage.Waves.Count);

                    for (int i = 0; i < parameters.dungeonStage.Waves.Count; i++) {
                        enemyHeroList.AddRange(parameters.dungeonStage.Waves[i]);
                    }
                    break;
                case BattleConfigurationBattleType.Multiplayer:
                    wavesAmountText.SetTags(1);

                    enemyHeroList.AddRange(parameters.multiplayerOpponent.squad.Heroes);
                    break;
            }

            // Sums over every wave, not just the last one used for the showcase; each rating is
            // computed against the player's squad data.
            long totalPowerRating = 0;
            for (int i = 0; i < enemyHeroList.Count; i++)
                totalPowerRating += enemyHeroList[i].GetPowerRating(GameData.Instance.PlayerData.SquadData);

            enemiesPowerRatingText.SetTags(totalPowerRating);

            // Show the counter
            // So first get the faction this hero is good against
            string counterFactionId = string.Empty;
            // Finds a faction whose GoodAgainst is the enemy's faction; if several match, the last
            // one in the master list wins.
            for (int i = 0; i < MasterList<FactionMasterList, FactionEntry>.Instance.Entries.Count; i++) {
                if (MasterList<FactionMasterList, FactionEntry>.Instance.Entries[i].GoodAgainst == enemyHero.FactionEntry.Id) {
                    counterFactionId = MasterList<FactionMasterList, FactionEntry>.Instance.Entries[i].Id;
                }
            }

            for (int i = 0; i < factionWeaknesses.Length; i++)
                factionWeaknesses[i].weaknessImage.SetActive(factionWeaknesses[i].factionId == counterFactionId);
        }
        else
            Debug.LogError("Enemy hero is null");
    }

    /// <summary>
    /// Opens the hero list for a slot. The candidates are the usable heroes sorted by quality, with
    /// the guild help hero put first when it is still available ten seconds from now. Every hero
    /// already in a slot is then removed, so no hero can be placed twice.
    /// </summary>
    public void OnAddHeroClick(PartySelectorSlot slot) {
        bottomContainer.SetActive(false);
        playerHeroList.gameObject.SetActive(true);

        // Make a list containing all heroes except already selected
        List<HeroData> selectedHeroes = GetSelectedHeroes();
        tmpPlayerHeroes.Clear();
        tmpPlayerHeroes.AddRange(GameData.Instance.PlayerData.SquadData.UsableHeroes);
        tmpPlayerHeroes.Sort(new HeroDataQualityComparer());
        
        HeroData guildHero = null;
        if(GameData.Instance.PlayerData.HasGuildHelpHero(GameServer.Instance.GetServerTimeNow() + 10))    // We ad 10 seconds so it's selectable till the end
        {
            guildHero = GameData.Instance.PlayerData.GuildHelpHero;
            tmpPlayerHeroes.Insert(0,guildHero);// Insert in first place
        }
        // Runs after the insert, so a guild help hero already placed in another slot is removed
        // again.
        tmpPlayerHeroes.RemoveAll(delegate(HeroData x) {
            return selectedHeroes.Contains(x);
        });

        // Init the list with the new heroes
        playerHeroList.Init(tmpPlayerHeroes, OnPlayerHeroListClick);

        if(guildHero != null && playerHeroList.GetItemFromDataItem(guildHero) != null)
        {
            playerHeroList.GetItemFromDataItem(guildHero).SetLabel("Guild Help");
        }

        // Set the scroll position, otherwise it's off the screen, the first time
        if (!initializedScrollList) {
            playerHeroList.SetHorizontalScrollNormalizedPosition(0);
        }
        initializedScrollList = true;

        // The previously edited slot drops out of 'selecthero'. The new slot switches to that
        // layout itself after this callback returns, so clicking the same slot twice still leaves
        // it selecting.
        if (selectedSlot != null)
            selectedSlot.DeselectSlot();

        this.selectedSlot = slot;
    }

    /// <summary>
    /// Assigns the picked hero to the slot opened by OnAddHeroClick, closes the list and refreshes
    /// the team rating.
    /// </summary>
    public void OnPlayerHeroListClick(HeroData heroToSelect) {
        selectedSlot.SetHero(heroToSelect);

        bottomContainer.SetActive(true);
        playerHeroList.Hide();
        playerHeroList.gameObject.SetActive(false);
        selectedSlot = null;

        UpdateTeamPowerRating();
    }

    public void OnHeroRemoveClick(PartySelectorSlot slot) {
        slot.SetHero(null);

        UpdateTeamPowerRating();
    }

    /// <summary>
    /// Checks in order: a request already pending, at least one own-squad hero, then energy. Single
    /// player and dungeon spend single-player energy at the stage's cost, while multiplayer spends
    /// multiplayer energy at the flat cost of 1. For example, 4 energy against a cost of 6 opens
    /// the energy purchase popup instead.
    /// </summary>
    private void OnAttackClick() {
        if (waitingServer)
            return;

        if (!HasSelectedHero()) {
            GUI3DPopupManager.Instance.ShowPopup("MessagePopup", "Not enough player heroes");
            return;
        }

        // Check for energy
        if (parameters.battleType == BattleConfigurationBattleType.SinglePlayer || 
            parameters.battleType == BattleConfigurationBattleType.Dungeon) {
            if (GameData.Instance.PlayerData.GetSinglePlayerEnergy(GameServer.Instance.GetServerTimeNow()) < parameters.GetEnergyCost()) {
                GetCurrencyPopup.ShowForEnergy();
                return;
            }
        }
        if (parameters.battleType == BattleConfigurationBattleType.Multiplayer &&
            GameData.Instance.PlayerData.GetMultiplayerEnergy(GameServer.Instance.GetServerTimeNow()) < parameters.GetEnergyCost()) {
            GetCurrencyPopup.ShowForMultiplayerEnergy();
            return;
        }

        // Set before the request so OnBattleCreated can clear it and close the waiting popup.
        waitingServer = true;
        waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");

        CreateBattle();
        return;
    }

    /// <summary>
    /// The guild flag is read before RemoveAll, because that call strips every hero not among the
    /// player's usable heroes, the guild help hero included. The server receives the player's own
    /// heroes plus the flag. This check uses the current time, without the ten-second margin used
    /// when listing.
    /// </summary>
    private void CreateBattle() {
        List<HeroData> selectedHeroes = GetSelectedHeroes();
        // Check wether the guild hero is part of the squad
        bool guildHeroSelected = false;
        if(GameData.Instance.PlayerData.HasGuildHelpHero(GameServer.Instance.GetServerTimeNow()) && selectedHeroes.Contains(GameData.Instance.PlayerData.GuildHelpHero))
        {
            guildHeroSelected = true;
        }

        // Remove guild hero from server party
        selectedHeroes.RemoveAll(delegate(HeroData x) {
            return !GameData.Instance.PlayerData.SquadData.UsableHeroes.Contains(x);
        });

        switch (parameters.battleType) {
            case BattleConfigurationBattleType.SinglePlayer:
                GameBattleModeFactory.CreateSinglePlayerBattle(parameters.singlePlayer, selectedHeroes, null, guildHeroSelected, OnBattleCreated);
                break;
            case BattleConfigurationBattleType.Multiplayer:
                GameBattleModeFactory.CreateMultiplayerBattle(parameters.multiplayerOpponent.playerId, selectedHeroes, null, guildHeroSelected, OnBattleCreated);
                break;
            case BattleConfigurationBattleType.Dungeon:
                GameBattleModeFactory.CreateDungeonBattle(parameters.dungeonStage, selectedHeroes, null, guildHeroSelected, OnBattleCreated);
                break;
        }
    }

    /// <summary>
    /// Clears the pending state and closes the waiting popup whether or not creation succeeded.
    /// Only success starts the battle; a failure leaves the screen open for another try.
    /// </summary>
    private void OnBattleCreated(bool res, GameBattleMode battleMode) {
        waitingServer = false;
        if (waitingServerPopup) {
            waitingServerPopup.Close(PopupResult.Cancel);
            waitingServerPopup = null;
        }

        if (res)
        {
            MonoBehaviorSingleton<GameLogic>.Instance.PlayBattleMode(battleMode, true);
        }
    }

    public void UpdateTeamPowerRating() {
        List<HeroData> selectedHeroes = GetSelectedHeroes();
        long totalPR = 0;
        for (int i = 0; i < selectedHeroes.Count; i++)
            totalPR += selectedHeroes[i].GetPowerRating(GameData.Instance.PlayerData.SquadData);

        teamPowerRatingText.SetTags(totalPR);
    }

    // Saving / Loading
    private void SaveParty() {
        for (int i = 0; i < GetMaxPlayerHeroes(); i++) {
            HeroData hero = partySlots[i].Hero;
            string key = "PveParty-Slot" + i;

            if (hero != null && GameData.Instance.PlayerData.SquadData.Heroes.Contains(hero))
                PlayerPrefsWrapper.SetInt(key, hero.Id);
            else
                PlayerPrefsWrapper.SetInt(key, -1);
        }
    }

    /// <summary>
    /// Restores the slots from those keys. It skips missing keys, ids with no squad hero, unusable
    /// heroes and ids already placed in an earlier slot; skipped slots keep their current state.
    /// </summary>
    private void LoadParty() {
        List<int> alreadySelected = new List<int>();
        for (int i = 0; i < GetMaxPlayerHeroes(); i++) {
            string key = "PveParty-Slot" + i;
            if (PlayerPrefsWrapper.HasKey(key)) {
                int heroId = PlayerPrefsWrapper.GetInt(key, -1);
                HeroData heroData = GameData.Instance.PlayerData.SquadData.GetHeroById(heroId);
                if (heroData != null && 
                    heroData.IsUsable && 
                    !alreadySelected.Contains(heroId)) {
                    partySlots[i].SetHero(heroData);
                    alreadySelected.Add(heroId);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the first prize of each type and shows at most MAX_REWARDS of them; for example, gold,
    /// gold, gems, essence, gold becomes gold, gems, essence and three icons. Previously shown
    /// icons go back to the pool before new ones are taken.
    /// </summary>
    private void UpdateRewards() {
        ServerPrizeData[] serverPrizes = parameters.GetServerPrizes();

        // Only show each currency once (gold, gems, essence, etc)
        List<ServerPrizeData> serverPrizesList = new List<ServerPrizeData>();
        List<ServerPrizeType> foundPrizeTypes = new List<ServerPrizeType>();
        for (int i = 0; i < serverPrizes.Length; i++) {
            if (!foundPrizeTypes.Contains(serverPrizes[i].PrizeType)) {
                serverPrizesList.Add(serverPrizes[i]);
                foundPrizeTypes.Add(serverPrizes[i].PrizeType);
            }
        }

        // We need to return current instantiated prizes back to the object pool for correct administration
        MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(prizeGUIs);
        prizeGUIs = MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.GetServerPrizeGUI(Mathf.Min(serverPrizesList.Count, MAX_REWARDS));

        for (int i = 0; i < prizeGUIs.Length; i++) {
            // prizeGUIs is as long as Mathf.Min(serverPrizesList.Count, MAX_REWARDS), so this'd be the same
            if(i == MAX_REWARDS)
                break;

            prizeGUIs[i].Show(serverPrizesList[i]);
            prizeGUIs[i].transform.SetParent(itemsParent, false);
            prizeGUIs[i].transform.localScale = Vector3.one;
            prizeGUIs[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Saves before clearing, because SaveParty reads the heroes from the slots. Clearing also
    /// destroys each slot's preview.
    /// </summary>
    protected override void OnAboutToBeHidden() {
        SaveParty();

        for (int i = 0; i < partySlots.Length; i++) {
            partySlots[i].SetHero(null);
        }
    }

    /// <summary>
    /// Returns the pooled icons when disabled and drops the reference, so a later UpdateRewards
    /// does not hand the same objects back a second time.
    /// </summary>
    void OnDisable()
    {
        if (MonoBehaviorSingleton<ServerPrizeGUIManager>.IsAvailable()) // We check if the manager is available for when the application quits
            MonoBehaviorSingleton<ServerPrizeGUIManager>.Instance.ReturnPoolObjects(prizeGUIs);
        prizeGUIs = null;
    }
}
