/*
 * Keeps a top-of-screen bar in sync with the player's gold, gems, power rating, two energy pools,
 * level, XP, name and portrait, and decides whether the bar shows and which layout it uses.
 * Refresh compares each value with the last one it wrote and only touches the widgets whose value
 * changed. Update runs Refresh every frame, then hides the container or picks one of three named
 * layouts from the game state and the open screens. The buy and settings buttons are wired once in
 * Awake and open the shop or the settings screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/**
 * A bar on top of the screen with player info and the current game state
 */
public class TopBar : MonoBehaviour
{
    public const String GUI_NAME = "TopBar";

    public const String LAYOUT_SHOW_GOLD_GEMS = "ShowGoldGems";
    public const String LAYOUT_DEFAULT = "Default";
    public const String LAYOUT_PVP = "Pvp";


    public GameObject container;
    public GUI3DLayout layout;

    public Button buyGoldButton;
    public GUI3DText playerGold;

    public Button buyGemsButton;
    public GUI3DText playerGems;

    public GUI3DText playerPowerRating;

    public Button buySinglePlayerEnergyButton;
    public GUI3DText singlePlayerEnergy;
    public GUI3DText fullSinglePlayerEnergyText;
    public GUI3DText singlePlayerEnergyTimer;

    public Button buyMultiplayerEnergyButton;
    public GUI3DText multiplayerEnergy;
    public GUI3DText fullMultiplayerEnergyText;
    public GUI3DText multiplayerEnergyTimer;

    public Button settingsButton;

    public GUI3DText playerLevelText;
    public GUI3DText playerNameText;
    public Image playerPortraitImage;
    public GUI3DProgressBar playerXpProgress;

    public NotificationIconGUI helpshiftNotificationGUI;

    /// <summary>
    /// Cached copies of the last displayed values; the -1 starting values make the first Refresh
    /// write any non-negative reading to its widget.
    /// </summary>
    private int lastGold = -1;
    private int lastGems = -1;
    private long lastPowerRating = -1;
    private int lastSinglePlayerEnergy = -1;
    private int lastMultiplayerEnergy = -1;
    private string lastPlayerName = String.Empty;
    private int lastLevel = -1;
    private int lastXp = -1;
    private string lastPlayerPortraitId = String.Empty;

    /// <summary>
    /// Listeners are added here only, so each click runs its handler once per click.
    /// </summary>
    public void Awake()
    {
        buyGoldButton.onClick.AddListener(OnBuyGoldButtonClick);
        buyGemsButton.onClick.AddListener(OnBuyGemsButtonClick);
        buySinglePlayerEnergyButton.onClick.AddListener(OnBuySinglePlayerEnergyButtonClick);
        buyMultiplayerEnergyButton.onClick.AddListener(OnBuyMultiplayerEnergyButtonClick);
        settingsButton.onClick.AddListener(OnSettingsButtonClick);
    }

    /// <summary>
    /// Fills the widgets before the first frame, where the data is already loaded.
    /// </summary>
    public void Start()
    {
        Refresh();
    }

    /// <summary>
    /// Every section reads the shared PlayerData and updates its widget only when the reading
    /// differs from the cached one, so repeated calls each frame cost little.
    /// </summary>
    private void Refresh()
    {
        // Returns before touching any cache, so a later call once data exists still writes every
        // value.
        if (GameData.Instance.PlayerData == null)
            return;

        if (lastGold != GameData.Instance.PlayerData.Gold)
        {
            lastGold = GameData.Instance.PlayerData.Gold;
            playerGold.SetTags(lastGold);
        }
        if (lastGems != GameData.Instance.PlayerData.Gems)
        {
            lastGems = GameData.Instance.PlayerData.Gems;
            playerGems.SetTags(lastGems);

        }

        // Power rating is computed from the squad on every call rather than read from a stored
        // field, so it is cached by value like the others.
        long currentPowerRating = GameData.Instance.PlayerData.SquadData.GetPowerRating();
        if (lastPowerRating != currentPowerRating)
        {
            lastPowerRating = currentPowerRating;
            playerPowerRating.SetTags(currentPowerRating);
        }

        // One server timestamp feeds both energy pools and both timers, so they are computed
        // against the same instant.
        int currentTime = GameServer.Instance.GetServerTimeNow();
        int singlePlayerEnergyCurrent = GameData.Instance.PlayerData.GetSinglePlayerEnergy(currentTime);
        if (lastSinglePlayerEnergy != singlePlayerEnergyCurrent)
        {
            lastSinglePlayerEnergy = singlePlayerEnergyCurrent;
            singlePlayerEnergy.SetTags(singlePlayerEnergyCurrent, GameData.Instance.PlayerData.GetMaxEnergy());
        }
        // The full/timer toggle and the countdown run on every call, not only on change, because
        // the seconds until the next slot tick down while the energy count stays the same.
        if (singlePlayerEnergyCurrent >= GameData.Instance.PlayerData.GetMaxEnergy())
        {
            fullSinglePlayerEnergyText.gameObject.SetActive(true);
            singlePlayerEnergyTimer.gameObject.SetActive(false);
        }
        else
        {
            fullSinglePlayerEnergyText.gameObject.SetActive(false);
            singlePlayerEnergyTimer.gameObject.SetActive(true);

            // The remaining seconds are formatted as minutes and seconds; for example, 125 seconds
            // is shown as 2 minutes and 5 seconds.
            int singlePlayerEnergySeconds = GameData.Instance.PlayerData.GetSecondsToFillNextSinglePlayerEnergySlot(currentTime);
            singlePlayerEnergyTimer.SetTags(DateUtil.FormatTimeToMS(singlePlayerEnergySeconds));
        }

        int multiplayerEnergyCurrent = GameData.Instance.PlayerData.GetMultiplayerEnergy(currentTime);
        if (lastMultiplayerEnergy != multiplayerEnergyCurrent)
        {
            lastMultiplayerEnergy = multiplayerEnergyCurrent;
            multiplayerEnergy.SetTags(multiplayerEnergyCurrent, GameData.Instance.PlayerData.GetMaxMultiplayerEnergy());
        }
        if (multiplayerEnergyCurrent >= GameData.Instance.PlayerData.GetMaxMultiplayerEnergy())
        {
            fullMultiplayerEnergyText.gameObject.SetActive(true);
            multiplayerEnergyTimer.gameObject.SetActive(false);
        }
        else
        {
            fullMultiplayerEnergyText.gameObject.SetActive(false);
            multiplayerEnergyTimer.gameObject.SetActive(true);

            int multiplayerEnergySeconds = GameData.Instance.PlayerData.GetSecondsToFillNextMultiplayerEnergySlot(currentTime);
            multiplayerEnergyTimer.SetTags(DateUtil.FormatTimeToMS(multiplayerEnergySeconds));
        }

        // The label shows one more than the stored level; for example, a stored Level of 4
        // displays 5.
        if (lastLevel != GameData.Instance.PlayerData.Level)
        {
            lastLevel = GameData.Instance.PlayerData.Level;
            playerLevelText.SetTags(lastLevel + 1);
        }
        if (lastXp != GameData.Instance.PlayerData.XP)
        {
            lastXp = GameData.Instance.PlayerData.XP;
            if (GameData.Instance.PlayerData.HasNextLevel)
            {
                // Integer arithmetic gives a whole percentage that truncates; for example, 999 XP
                // of 1000 gives 99, not 100. With no next level the bar is pinned full.
                playerXpProgress.progress = GameData.Instance.PlayerData.XP * 100 / GameData.Instance.PlayerData.NextLevelXP;
            }
            else
            {
                playerXpProgress.progress = 100f;
            }

        }
        if (lastPlayerName != GameData.Instance.PlayerData.SquadData.Name)
        {
            lastPlayerName = GameData.Instance.PlayerData.SquadData.Name;
            playerNameText.SetTags(lastPlayerName);
        }
        if (lastPlayerPortraitId != GameData.Instance.PlayerData.SquadData.PortraitId)
        {
            lastPlayerPortraitId = GameData.Instance.PlayerData.SquadData.PortraitId;
            playerPortraitImage.sprite = PlayerPortraitFactory.Instance.GetIcon(lastPlayerPortraitId);
        }

        // The notification count is pushed on every call, with no cache.
        helpshiftNotificationGUI.Show(HelpshiftSDK.Instance.NotificationsCount);

    }

    /// <summary>
    /// Refresh runs every frame even while the bar is hidden, so the cached values stay current.
    /// </summary>
    public void Update()
    {
        Refresh();
        // The bar hides outside the main state or when any listed screen is open; the guild screen
        // hides it only when the player has guild data.
        if ((GameLogic.Instance.State != GameState.Main) 
            || GUI3DManager.Instance.IsActive("Shop")
            || (GUI3DManager.Instance.IsActive("GuildScreen") && GameData.Instance.PlayerData.GuildData != null)
            || GUI3DManager.Instance.IsActive("SpecialOfferPopup")
            || GUI3DManager.Instance.IsActive("Cheats")
            || CommunicationsScreen.IsMainContainerVisible())
        {
            if (container.activeSelf)
            {
                container.SetActive(false);
            }
        }
        else
        {
            if (!container.activeSelf)
            {
                // Refresh runs again right after the container is activated, so the bar shows
                // current values from the frame it appears.
                container.SetActive(true);
                Refresh();
            }
        
            // Checks run in priority order: the hero info or pack offer screens win over the PvP
            // screens, and anything else falls back to the default layout.
            if (GUI3DManager.Instance.IsActive(TeamHeroInfoScreen.GUI_NAME) 
                || GUI3DManager.Instance.IsActive("ShopPackOfferInfoPopup"))
            {
                // Each branch loads its layout only when it is not already the active one, which
                // avoids reloading a layout on every frame.
                if (layout.ActiveLayoutId != LAYOUT_SHOW_GOLD_GEMS)
                {
                    layout.LoadFromLayout(LAYOUT_SHOW_GOLD_GEMS);
                }
            }
            else if (GUI3DManager.Instance.IsActive(PvpArenaScreen.GUI_ID)
                || GUI3DManager.Instance.IsActive(PvpDefensesScreen.GUI_ID)
                || GUI3DManager.Instance.IsActive(PvpFindOpponentScreen.GUI_ID)
                || GUI3DManager.Instance.IsActive(PvpWeeklyRewardsScreen.GUI_ID))
            {
                if (layout.ActiveLayoutId != LAYOUT_PVP)
                {
                    layout.LoadFromLayout(LAYOUT_PVP);
                }
            }
            else
            {
                if (layout.ActiveLayoutId != LAYOUT_DEFAULT)
                {
                    layout.LoadFromLayout(LAYOUT_DEFAULT);
                }
            }
        }

    }

    /// <summary>
    /// The three arguments after the tab are the same in every buy handler; only the tab changes.
    /// </summary>
    private void OnBuyGoldButtonClick()
    {
        ShopScreen.Show(ShopScreenTabIndex.Gold, null, true);
    }

    private void OnBuyGemsButtonClick()
    {
        ShopScreen.Show(ShopScreenTabIndex.Gems, null, true);
    }

    private void OnBuySinglePlayerEnergyButtonClick()
    {
        ShopScreen.Show(ShopScreenTabIndex.Energy, null, true);
    }

    /// <summary>
    /// Both energy buttons open the same Energy tab.
    /// </summary>
    private void OnBuyMultiplayerEnergyButtonClick()
    {
        ShopScreen.Show(ShopScreenTabIndex.Energy, null, true);
    }
    
    /// <summary>
    /// Passes false to the settings screen's Show call.
    /// </summary>
    private void OnSettingsButtonClick()
    {
        GameSettingsScreen.Show(false);
    }
}
