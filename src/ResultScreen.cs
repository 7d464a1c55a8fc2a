using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// This screen shows up at the end of the game after the player wins or loss. It contains continue and
/// other buttons as well as all the effect of victory or defeat.
/// </summary>
public class ResultScreen : GUI3DScreen {

    /// <summary>
    /// The Button that takes the user to the team selection
    /// </summary>
    public Button teamButton;
    public Button worldMapButton;
    public Button pvpButton;
    public Button nextOpponentButton;

    /// <summary>
    /// The Button to continue to the next state.
    /// </summary>
    public Button continueButton;

    /// <summary>
    /// The Button that replays the currently active offline level.
    /// </summary>
    public Button replayButton;
    public Button nextLevelButton;
    
    public Button freeEnergyAdButton;

    /// <summary>
    /// Transition showing the results of the battle.
    /// </summary>
    public GUI3DTransition resultsContainerTransition;

    /// <summary>
    /// Layout that contains the reward information
    /// </summary>
    public GUI3DLayout rewardsLayout;

    /// <summary>
    /// Text containing the amount of gold won
    /// </summary>
    public GUI3DText goldWon;

    /// <summary>
    /// Text containing the amount of SP won
    /// </summary>
    public GUI3DText energyWon;

    /// <summary>
    /// Text containing the amount of gems won
    /// </summary>
    public GUI3DText gemsWon;

    public GUI3DText honorPointsWon;

    /// <summary>
    /// Text with the amount of remaining special energy.
    /// </summary>
    public GUI3DText remainingSpEnergy;

    /// <summary>
    /// Text with the amount of remaining multiplayer energy.
    /// </summary>
    public GUI3DText remainingMpEnergy;

    /// <summary>
    /// The layout containing the victory or defeat specific animations,
    /// matching the Victory / Defeat names.
    /// </summary>
    public GUI3DLayout resultLayout;

    /// <summary>
    /// The Game Object containing the victory or defeat specific animation.
    /// It is generated using the resultLayout
    /// </summary>
    public GameObject postResultGameObject;

    /// <summary>
    /// The layout containing the extra buttons related to the game mode and the state of the game play.
    /// Using the postResultGameObject
    /// </summary>
    public GUI3DLayout postResultLayout;

    /// <summary>
    /// Text showing the replay energy cost in the current game mode.
    /// </summary>
    public GUI3DText replayEnergyCost;

    /// <summary>
    /// Text showing the energy cost of the next level to play.
    /// </summary>
    public GUI3DText nextEnergyCost;

    /// <summary>
    /// Text with the name of the level played.
    /// </summary>
    public GUI3DText levelNameText;

    /// <summary>
    /// List of all hero progress GUIs used on this screen to show the experience gain;
    /// </summary>
    public HeroProgressGUI[] heroProgressGUIs;

    /// <summary>
    /// Layout used for the hero list.
    /// </summary>
    public GUI3DLayout heroesLayout;

    /// <summary>
    /// The timer that allows the animation to start.
    /// </summary>
    private CounterTimer timer;
    private bool waitingServer;
    private GUI3DPopup waitingServerPopup;

    /// <summary>
    /// The battle configuration parameters used on the current/last battle
    /// </summary>
    private BattleConfigurationParameters currentBattleParameters;
    private bool showedLevelUp;
    private bool showedPrizes;

    private SoundChannel soundXpGainLoop;

    protected override void OnAwake() {
        teamButton.onClick.AddListener(OnTeamButton);
        worldMapButton.onClick.AddListener(OnWorldMapButton);
        pvpButton.onClick.AddListener(OnPvpButton);
        nextOpponentButton.onClick.AddListener(OnNextOpponentButton);
        continueButton.onClick.AddListener(OnContinue);
        replayButton.onClick.AddListener(OnReplayButton);
        nextLevelButton.onClick.AddListener(OnNextLevelButton);
        freeEnergyAdButton.onClick.AddListener(OnFreeEnergyAdButton);
    }

    /// <summary>
    /// Initializes the GUI3D, selecting the correct victory or defeat animation / layout,
    /// loading the rewards layout information and awarding the rewards gained.
    /// </summary>
    protected override void OnGui3DInit() {
        postResultGameObject.SetActive(false);

        if (GameLogic.Instance.BattleMode.BattleData.result.result == BattleResultDataType.PlayerWon) {
            resultLayout.LoadFromLayout("Victory");
            MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdGame>(SndIdGame.SND_BATTLE_WON);
        }
        else {
            resultLayout.LoadFromLayout("Defeat");
            MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdGame>(SndIdGame.SND_BATTLE_LOST);
        }

        if (GameLogic.Instance.BattleMode is GameBattleModeMultiplayer) {
            rewardsLayout.LoadFromLayout("Rewards_PVP");
        }
        else {
            rewardsLayout.LoadFromLayout("Rewards_Campaign");
        }

        goldWon.SetTags(GameLogic.Instance.BattleMode.UpdateBattleResultResponse.GetTotalWonGold());
        gemsWon.SetTags(GameLogic.Instance.BattleMode.UpdateBattleResultResponse.GetTotalWonGems());
        energyWon.SetTags(GameLogic.Instance.BattleMode.UpdateBattleResultResponse.GetTotalWonEnergy());
        honorPointsWon.SetTags(GameLogic.Instance.BattleMode.UpdateBattleResultResponse.honorPointsDelta);

        if (GameLogic.Instance.BattleMode is GameBattleModeSinglePlayer) {
            currentBattleParameters = new BattleConfigurationParameters(((GameBattleModeSinglePlayer)GameLogic.Instance.BattleMode).SinglePlayerParameters);
        }
        else if (GameLogic.Instance.BattleMode is GameBattleModeDungeon) {
            currentBattleParameters = new BattleConfigurationParameters(((GameBattleModeDungeon)GameLogic.Instance.BattleMode).DungeonStageData);
        }
        else if (GameLogic.Instance.BattleMode is GameBattleModeMultiplayer) {
            currentBattleParameters = null;
        }

        // Heroes with a negative Id are left out, so the layout name counts only real heroes, e.g.
        // three real heroes load "3-heroes".
        var playerHeroes = GameLogic.Instance.BattleMode.BattleData.playerSquadData.Heroes.FindAll(x => x.Id >= 0);
        heroesLayout.LoadFromLayout(playerHeroes.Count + "-heroes");
        for (int i = 0; i < playerHeroes.Count; ++i) {
            // Heroes beyond the number of progress GUIs are not shown; the loop stops rather than
            // index past the array.
            if (i >= heroProgressGUIs.Length) {
                break;
            }
            heroProgressGUIs[i].Init(playerHeroes[i], null);
        }

        // The one second delay lets the victory or defeat animation play before the experience
        // bars start to fill.
        timer = new CounterTimer(1.0f);

        showedLevelUp = false;
        showedPrizes = false;

        // Update AppRaterManager with the result of pvp battles
        if (GameLogic.Instance.BattleMode is GameBattleModeMultiplayer) {
            MonoBehaviorSingleton<AppRaterManager>.Instance.UpdateArenaWins(GameLogic.Instance.BattleMode.BattleData.result.result == BattleResultDataType.PlayerWon);
        }
    }

    /// <summary>
    /// When the timer is finished the animation of experience gain of each hero should start.
    /// </summary>
    public void Update() {
        // The timer is set to null once it fires, so the experience animation starts only once per
        // init.
        if (timer) {
            timer.Update(Time.deltaTime);
            if (timer.Finished) {
                var heroesWonXp = GameLogic.Instance.BattleMode.UpdateBattleResultResponse.wonXpByHero;
                for (int i = 0; i < heroProgressGUIs.Length; ++i) {
                    // Inactive GUIs belong to hero slots the loaded layout does not use, so they
                    // get no experience animation.
                    if (!heroProgressGUIs[i].gameObject.activeSelf)
                        continue;
                    for (int j = 0; j < heroesWonXp.Length; ++j) {
                        if (heroesWonXp[j].heroId == heroProgressGUIs[i].HeroData.Id) {
                            heroProgressGUIs[i].AnimateExperience(heroesWonXp[j].wonXp);
                        }
                    }
                }
                timer = null;

                // One shared loop sound plays if at least one hero is animating, starting at half
                // pitch and rising while bars fill.
                for (int i = 0; i < heroProgressGUIs.Length; ++i) {
                    if (heroProgressGUIs[i].IsAnimatingExperience) {
                        soundXpGainLoop = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdGame>(SndIdGame.SND_XP_LOOP);
                        soundXpGainLoop.Pitch = 0.5f;
                        break;
                    }
                }
            }
        }
        // This runs every frame so the sound follows the animation even after the timer has been
        // cleared.
        if (soundXpGainLoop != null)
            UpdateSoundXpGainLoop();
    }

    /// <summary>
    /// This method handles the continue button. When the user is ready, a message is sent lettings the game
    /// continue to the next possible state. In this case it will show the hero level up animations and
    /// finally the game will show the post battle result screens.
    /// It may also show other screens, such as rewards or player level up.
    /// </summary>
    public void OnContinue() {
        // Continue is ignored until the experience animation has started, so the rewards cannot be
        // skipped before they show.
        if (timer) {
            return;
        }
        // Each step sets its flag and then calls back into OnContinue, so the chain goes level up,
        // then prizes or gear message, then the post result panel, with each shown at most once.
        if (HasToShowLevelUp()) {
            showedLevelUp = true;
            UpdateBattleDataResultResponse result = GameLogic.Instance.BattleMode.UpdateBattleResultResponse;
            LevelUpScreen.ShowLevelUp(result.playerLevelUps, OnContinue);
        }
        else if (HasToShowPrizes()) {
            showedPrizes = true;
            RewardScreen.Show(ShowPrizes, false);
        }
        else if (GameLogic.Instance.BattleMode.BattleData.result.result == BattleResultDataType.PlayerWon) {
            if (HasToShowGearMessage()) {
                // The gear message reuses the prizes flag, so once a prize screen or this popup
                // has shown, neither comes up again.
                showedPrizes = true;
                GUI3DPopupManager.Instance.ShowPopup("GearFullInventoryPopUp", new GearMaxedPopup.GearMaxedPopupParameters(OnContinue));
            }
            else {
                ShowPostResultPanel();
            }
        }
        else {
            ShowPostResultPanel();
        }
    }


    /// <summary>
    /// The message shows when the unequipped runes fill the rune limit; a null rune list counts as
    /// zero.
    /// </summary>
    private bool HasToShowGearMessage() {
        if (showedPrizes)
            return false;
        var runes = new List<RuneData>();
        if (GameData.Instance.PlayerData.SquadData.Runes != null) {
            runes = GameData.Instance.PlayerData.SquadData.Runes.FindAll(rune => !GameData.Instance.PlayerData.SquadData.IsRuneEquipped(rune));
        }
        return runes.Count >= GameConstants.MaxRunes;
    }

    /// <summary>
    /// Returns the first prize that is not a currency already shown in the reward texts, or null if
    /// there is none, so only one extra prize screen ever shows.
    /// </summary>
    private PrizeData GetPrizeToShow() {
        var result = GameLogic.Instance.BattleMode.UpdateBattleResultResponse;
        for (int i = 0; i < result.prizes.Length; ++i) {
            switch (result.prizes[i].PrizeType) {
                case PrizeType.None:
                case PrizeType.Gold:
                case PrizeType.Gems:
                case PrizeType.Energy:
                case PrizeType.MultiplayerEnergy:
                case PrizeType.PvpCurrency:
                    //some prizes alredy shown in a different place
                    break;
                default:
                    return result.prizes[i];
            }
        }
        return null;
    }

    private bool HasToShowPrizes() {
        if (showedPrizes)
            return false;
        return GetPrizeToShow() != null;
    }

    private bool HasToShowLevelUp() {
        return !showedLevelUp && GameLogic.Instance.BattleMode.UpdateBattleResultResponse.playerLevelUps.Length > 0;
    }

    /// <summary>
    /// This is only reached after HasToShowPrizes returned true, so prizeData is not null here.
    /// </summary>
    private void ShowPrizes() {
        var prizeData = GetPrizeToShow();

        var prizeParameters = new GenericDataScreenParameters();
        prizeParameters.prize = prizeData;
        // A pending prize uses the full inventory mode of the data screen.
        if (prizeData.Pending) {
            prizeParameters.mode = GenericDataScreenMode.BattlePrizeFull;
        }
        else {
            prizeParameters.mode = GenericDataScreenMode.BattlePrize;
        }
        prizeParameters.onCloseCallback = ShowPostResultPanel;

        switch (prizeData.PrizeType) {
            case PrizeType.Rune:
                // Only the first rune or hero of the prize is shown.
                prizeParameters.rune = prizeData.RunePrizes[0];
                GenericRuneDataScreen.Show(prizeParameters);
                break;
            case PrizeType.Hero:                
                // The id of -1 marks a preview hero that is not in the player's squad.
                var hd = new HeroData(-1);
                var prize = prizeData.HeroPrizes[0];
                hd.SetAvatarId(prize.AvatarId);
                hd.SetLevel(prize.Level);
                hd.SetQuality(prize.Quality);
                hd.SetShiny(prize.Shiny);
                hd.SetPersonality(prize.Personality);
                prizeParameters.hero = hd;
                GenericHeroDataScreen.Show(prizeParameters);                
                break;
            default:
                //allow for future prize types
                prizeParameters.prize = prizeData;
                GenericPrizeDataScreen.Show(prizeParameters);
                break;
        }
    }

    /// <summary>
    /// This method shows the post result buttons (mode related extra options).
    /// </summary>
    private void ShowPostResultPanel() {
        // The reward chest screen is closed here because the prize path leaves it open behind the
        // prize data screen.
        RewardScreen.Hide();
        postResultGameObject.SetActive(true);
        resultsContainerTransition.StartOutroTransition();
        GameLogic.Instance.SwitchToState(GameState.PostEndGamePrizeShown, MainSubState.Team);
        MonoBehaviorSingleton<TutorialManager>.Instance.ValidateTriggers();
        TutorialEventDispatcher.Dispatch(TutorialEventType.ResultPreMenu,string.Empty);
        // The xp loop is faded out here as well in case the player moved on before the bars
        // finished filling.
        if (soundXpGainLoop != null) {
            soundXpGainLoop.FadeOut(0.5f);
            soundXpGainLoop = null;
        }
        ShowPostResultMenu();
    }

    private void ShowPostResultMenu() {
        int singlePlayerEnergy = GameData.Instance.PlayerData.GetSinglePlayerEnergy(GameServer.Instance.GetServerTimeNow());
        int multiplayerEnergy = GameData.Instance.PlayerData.GetMultiplayerEnergy(GameServer.Instance.GetServerTimeNow());
        remainingSpEnergy.SetTags(singlePlayerEnergy, GameData.Instance.PlayerData.GetMaxEnergy());
        remainingMpEnergy.SetTags(multiplayerEnergy, GameData.Instance.PlayerData.GetMaxMultiplayerEnergy());
        int replayCost = 0;
        int nextCost = 0;
        bool canReplay = true;
        string levelName = string.Empty;
        int serverTimeNow = GameServer.Instance.GetServerTimeNow();
        // Multiplayer battles have no parameters, so they fall through to the pvp layout with zero
        // costs and no level name.
        if (currentBattleParameters != null && currentBattleParameters.battleType == BattleConfigurationBattleType.SinglePlayer) {
            replayCost = currentBattleParameters.singlePlayer.EnergyCost;
            if (GameData.Instance.PlayerData.IsInTutorial) {
                postResultLayout.LoadFromLayout("tutorial");
            }
            else {
                SinglePlayerEntry next = currentBattleParameters.singlePlayer.NextSinglePlayerEntry; ;
                if (next != null) {
                    nextCost = next.EnergyCost;
                    postResultLayout.LoadFromLayout("singleplayer");
                    nextLevelButton.interactable = singlePlayerEnergy >= nextCost && next.Unlocked;
                }
                else {
                    postResultLayout.LoadFromLayout("singleplayerlastlevel");
                }
                // The ad button shows only when one free energy grant would cover the higher of
                // the replay and next costs, e.g. 3 energy with costs 5 and 6 needs a grant of at
                // least 3.
                int maxCost = Mathf.Max(nextCost, replayCost);
                freeEnergyAdButton.gameObject.SetActive(singlePlayerEnergy < maxCost && singlePlayerEnergy + GameConstants.AdNetworkFreeEnergyAmount >= maxCost &&
                    MonoBehaviorSingleton<AdNetworkManager>.Instance.Available && MonoBehaviorSingleton<AdNetworkManager>.Instance.RewardVideoAvailable &&
                    GameData.Instance.PlayerData.AdNetworkData.CanUseReward(serverTimeNow) && GameData.Instance.PlayerData.AdNetworkData.freeEnergy.CanUse(serverTimeNow));
            }
            levelName = currentBattleParameters.singlePlayer.Name;
        }
        else if (currentBattleParameters != null && currentBattleParameters.battleType == BattleConfigurationBattleType.Dungeon) {
            DungeonStageData dungeonStageData = currentBattleParameters.dungeonStage;
            replayCost = dungeonStageData.EnergyRequirement;
            // A dungeon stage that is not repeatable can still be replayed until it has been won.
            canReplay = dungeonStageData.Repeatable || !dungeonStageData.Won;
            levelName = currentBattleParameters.dungeonStage.Name;
            if (GameData.Instance.PlayerData.IsInTutorial) {
                postResultLayout.LoadFromLayout("tutorial");
            }
            else {
                DungeonStageData nextDungeonStageData = currentBattleParameters.dungeonStage.NextDungeonStageData;
                if (nextDungeonStageData != null) {
                    nextCost = nextDungeonStageData.EnergyRequirement;
                    postResultLayout.LoadFromLayout("singleplayer");
                    nextLevelButton.interactable = singlePlayerEnergy >= nextCost && nextDungeonStageData.Unlocked;
                }
                else {
                    postResultLayout.LoadFromLayout("singleplayerlastlevel");
                }
                int maxCost = Mathf.Max(nextCost, replayCost);
                // In dungeons the ad button also needs something left to spend the energy on, a
                // next stage or a replay.
                freeEnergyAdButton.gameObject.SetActive((nextDungeonStageData != null || canReplay) && singlePlayerEnergy < maxCost && singlePlayerEnergy + GameConstants.AdNetworkFreeEnergyAmount >= maxCost &&
                    MonoBehaviorSingleton<AdNetworkManager>.Instance.Available && MonoBehaviorSingleton<AdNetworkManager>.Instance.RewardVideoAvailable &&
                    GameData.Instance.PlayerData.AdNetworkData.CanUseReward(serverTimeNow) && GameData.Instance.PlayerData.AdNetworkData.freeEnergy.CanUse(serverTimeNow));
            }
        }
        else {
            if (GameData.Instance.PlayerData.IsInTutorial) {
                postResultLayout.LoadFromLayout("tutorial");
            }
            else {
                postResultLayout.LoadFromLayout("pvp");
            }
        }
        // Replay needs both enough single player energy and permission to replay; in pvp the cost
        // is zero.
        replayButton.interactable = singlePlayerEnergy >= replayCost && canReplay;
        levelNameText.SetTags(levelName);
        replayEnergyCost.SetTags(replayCost);
        nextEnergyCost.SetTags(nextCost);
    }

    private void OnTeamButton() {
        GameLogic.Instance.SwitchToState(GameState.Main, MainSubState.Team);
    }

    private void OnWorldMapButton() {
        GameLogic.Instance.SwitchToState(GameState.Main, MainSubState.CampaignSelector);
    }

    private void OnPvpButton() {
        GameLogic.Instance.SwitchToState(GameState.Main, MainSubState.CampaignSelector);
        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoPvpArena", null, true, null);
    }
    private void OnNextOpponentButton() {
        GameLogic.Instance.SwitchToState(GameState.Main, MainSubState.CampaignSelector);
        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoPvpFindOpponent", null, true, null);
    }


    /// <summary>
    /// If we have enough energy, the replay that played is recreated and the app is
    /// switch into battle state.
    /// </summary>
    private void OnReplayButton() {
        // Further presses are ignored while a recreate request is in flight so only one battle is
        // created.
        if (waitingServer) {
            return;
        }

        int currentEnergy = GameData.Instance.PlayerData.GetSinglePlayerEnergy(GameServer.Instance.GetServerTimeNow());
        // Replay is only offered for single player and dungeon battles, where the parameters are
        // set.
        int cost = currentBattleParameters.GetEnergyCost();
        if (currentEnergy >= cost) {
            RecreateBattle();
        }
        else {
            // We need more energy told the user in a popup
            GUI3DPopupManager.Instance.ShowPopup("MessagePopup", "Not enough energy");
        }
    }

    /// <summary>
    /// Sends a request to the server to recreate the last battle to be played.
    /// </summary>
    private void RecreateBattle() {
        waitingServer = true;
        waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");
        switch (currentBattleParameters.battleType) {
            case BattleConfigurationBattleType.SinglePlayer:
                GameBattleModeFactory.CreateSinglePlayerBattle(
                    currentBattleParameters.singlePlayer,
                    GameLogic.Instance.BattleMode.PlayerHeroes,
                    null,
                    false,
                    OnBattleRecreated);
                break;
            case BattleConfigurationBattleType.Dungeon:
                GameBattleModeFactory.CreateDungeonBattle(
                    currentBattleParameters.dungeonStage,
                    GameLogic.Instance.BattleMode.PlayerHeroes,
                    null,
                    false,
                    OnBattleRecreated);
                break;
        }
    }

    /// <summary>
    /// Gets called after the new battle has been recreated, if successful the battle is played.
    /// </summary>
    /// <param name="res">True if the battle was recreated successfully</param>
    /// <param name="battleMode">The recreated battle</param>
    private void OnBattleRecreated(bool res, GameBattleMode battleMode) {
        // The flag and popup are cleared on failure too, so the player can try again; a failed
        // recreate just leaves the screen as is.
        waitingServer = false;
        if (waitingServerPopup) {
            waitingServerPopup.Close(PopupResult.Cancel, true);
            waitingServerPopup = null;
        }
        if (res) {
            GameLogic.Instance.PlayBattleMode(battleMode, false);
        }
    }

    /// <summary>
    /// The next level is started (essentially it recreates and plays the next battle configuration.)
    /// </summary>
    private void OnNextLevelButton() {
        if (currentBattleParameters.battleType == BattleConfigurationBattleType.SinglePlayer) {
            SinglePlayerEntry nextEntry = currentBattleParameters.singlePlayer.NextSinglePlayerEntry;
            int currentEnergy = GameData.Instance.PlayerData.GetSinglePlayerEnergy(GameServer.Instance.GetServerTimeNow());
            if (nextEntry != null && currentEnergy >= nextEntry.EnergyCost) {
                GameLogic.Instance.SwitchToState(GameState.Main, MainSubState.CampaignSelector);
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("gopartyselector",
                                                                               null,
                                                                               true,
                                                                               new BattleConfigurationParameters(nextEntry));
            }
            else {
                // We need more energy told the user in a popup
                GUI3DPopupManager.Instance.ShowPopup("MessagePopup", "Not enough energy");
            }
        }
        else if (currentBattleParameters.battleType == BattleConfigurationBattleType.Dungeon) {
            DungeonStageData nextDungeonStageData = currentBattleParameters.dungeonStage.NextDungeonStageData;
            int currentEnergy = GameData.Instance.PlayerData.GetSinglePlayerEnergy(GameServer.Instance.GetServerTimeNow());
            if (nextDungeonStageData != null && currentEnergy >= nextDungeonStageData.EnergyRequirement) {
                GameLogic.Instance.SwitchToState(GameState.Main, MainSubState.CampaignSelector);
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("gopartyselector",
                                                                               null,
                                                                               true,
                                                                               new BattleConfigurationParameters(nextDungeonStageData));
            }
            else {
                // We need more energy told the user in a popup
                GUI3DPopupManager.Instance.ShowPopup("MessagePopup", "Not enough energy");
            }
        }
    }

    private void OnFreeEnergyAdButton() {
        // The button stays disabled until the ad closes, so only one video is requested at a time.
        freeEnergyAdButton.interactable = false;
        MonoBehaviorSingleton<AdNetworkManager>.Instance.ShowVideoReward(OnFreeEnergyAdClosed);
    }

    private void OnFreeEnergyAdClosed(bool res) {
        freeEnergyAdButton.interactable = true;
        if (res) {
            GameServer.Instance.ClaimAdEnergy(GameServer.Instance.GetServerTimeNow(), null);
            // The menu is rebuilt so the energy texts, buttons and ad offer reflect the claimed
            // energy.
            ShowPostResultMenu();
        }
    }

    private void UpdateSoundXpGainLoop() {
        for(int i=0; i<heroProgressGUIs.Length; ++i) {
            if (heroProgressGUIs[i].IsAnimatingExperience) {
                // The pitch rises by 2 per real second up to 2, e.g. from 0.5 it reaches the cap
                // after 0.75 seconds.
                soundXpGainLoop.Pitch = Mathf.Clamp(soundXpGainLoop.Pitch + Time.unscaledDeltaTime * 2.0f, 0.0f, 2.0f);
                return;
            }
        }
        soundXpGainLoop.FadeOut(0.5f);
        soundXpGainLoop = null;
    }

    /// <summary>
    /// Stops the loop if the screen is closed while bars are still filling.
    /// </summary>
    void OnDisable() {
        if (soundXpGainLoop != null) {
            soundXpGainLoop.FadeOut(0.5f);
            soundXpGainLoop = null;
        }
    }
}
