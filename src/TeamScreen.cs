/*
 * Runs the main team screen: the hero list and its sort toggles, navigation buttons, quest
 * banners, a row of pooled offer buttons and a chain of automatic popups. OnGui3DInit and
 * OnGui3DRefresh rebuild the hero list, missions, offers and buttons, and the static ForceRefresh
 * lets other code trigger that refresh. Each frame, Update moves the button bar in or out with
 * focus, hides the hero list while the communications or shop screens cover it, resumes pending
 * tutorials and calls ShowPendingPopups. ShowPendingPopups tries the candidates in a fixed
 * priority order and stops at the first that reports it took over. Flags such as
 * restoringPurchases and processingWeeklyRewards keep server round-trips from restarting on every
 * frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamScreen : GUI3DScreenSingleton<TeamScreen>
{
	public const string GUI_NAME = "Team";

	/// <summary>
	/// Shared by all instances and incremented on every init and refresh; once it is above zero,
	/// canShowAppRater is set, so the app rater is not offered on the screen's first opening.
	/// </summary>
	private static int openedCount = 0;

	public TeamHeroList heroList;
	public GUI3DTransition buttonsTransition;
	public Button shopButton;
	public Button mapButton;
	public Button vaultButton;
	public Button friendsButton;
	public Button pvpButton;

	[HideInInspector]
	public bool cheatsButtonVisible = true;
	public Button cheatsButton;
	public Button eventCenterButton;
	public NotificationIconGUI eventCenterNotifications;
	public Button questButton;
	public NotificationIconGUI questNotifications;
	public GameObject questMessagesContainer;
	public GameObject questMessagesNewQuest;
	public GUI3DText questMessagesNewQuestDescription;
	public GameObject questMessagesQuestCompleted;

	public RectTransform offerButtonsContainer;
	public TeamOfferButton offerButtonPrefab;
	/// <summary>
	/// Buttons currently taken from the pool; UpdateOffers returns every one of them before
	/// creating the new set.
	/// </summary>
	private List<TeamOfferButton> offerButtons = new List<TeamOfferButton>();

	private bool canShowAppRater;
	/// <summary>
	/// Once this holds true, later event-center clicks skip rewriting the stored event ids and the
	/// button refresh.
	/// </summary>
	private SessionVariable<bool> lastKnownEventsIdsUpdated;

	public Toggle qualityButton;
	public Toggle factionButton;
	public Toggle powerupButton;

	public Button collectionButton;
	public Button gridViewButton;

	private GUI3DPopup waitingServerPopup;

	private bool askedSyncAccountThisSession;
	/// <summary>
	/// -1 means the refusal count has not yet been loaded from PlayerPrefs.
	/// </summary>
	private int askedSyncAccountTimesCount = -1;
	private bool restoringPurchases;
	/// <summary>
	/// Set from the restore result, so a failed restore leaves it false and the restore is tried
	/// again on later frames.
	/// </summary>
	private SessionVariable<bool> purchasesRestored;
	private string purchasesRestoredInventorySessionCookie;
	private bool processingWeeklyRewards;
    /// <summary>
    /// Shared by every instance, so after one automatic first-time or second-time offer popup
    /// neither offer is shown automatically again while this stays true.
    /// </summary>
    private static bool promptedOffer = false;

    public bool IsFocused()
    {
        return MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState == GUI_NAME;
    }

    protected override void OnAwake()
    {
		mapButton.onClick.AddListener(OnMapButtonClick);
		vaultButton.onClick.AddListener(OnVaultButtonClick);
		collectionButton.onClick.AddListener(OnCollectionButtonClick);
		friendsButton.onClick.AddListener(OnFriendsButtonClick);
		shopButton.onClick.AddListener(OnShopButtonClick);
		questButton.onClick.AddListener(OnQuestButtonClick);
		pvpButton.onClick.AddListener(OnPvpButtonClick);
		cheatsButton.onClick.AddListener(OnCheatsButtonClick);
		eventCenterButton.onClick.AddListener(OnEventCenterButtonClick);
		gridViewButton.onClick.AddListener(OnGridViewButton);
		// The bool argument is ignored, so each toggle re-sorts and scrolls on both on and off
		// changes.
		qualityButton.onValueChanged.AddListener(
			delegate(bool a) 
		{
			UpdateHeroesList(SortingHeroesTypes.Quality);
			heroList.ScrollToFirstHero();
		});
		factionButton.onValueChanged.AddListener(
			delegate(bool a)
		{
			UpdateHeroesList(SortingHeroesTypes.Faction);
			heroList.ScrollToFirstHero();
		});
		powerupButton.onValueChanged.AddListener(
			delegate(bool a)
		{
			UpdateHeroesList(SortingHeroesTypes.PowerRating);
			heroList.ScrollToFirstHero();
		});
    }

	protected override void OnGui3DInit()
	{
		// After this call SetFilterToggleOn may turn a toggle on, which fires its listener and
		// re-sorts by the saved sort type.
		UpdateHeroesList(SortingHeroesTypes.None);
		heroList.ShowOnlySelectedHero = false;
		heroList.SetCameraPosition(0f);
		
		UpdateMissions();
		UpdateOffers();
		UpdateButtons();

		//Can show AppRater
		if (openedCount > 0){canShowAppRater = true;} openedCount++;

		cheatsButton.gameObject.SetActive(GameData.Instance.PlayerData.PlayerType == PlayerType.Developer && cheatsButtonVisible);
	}

	protected override void OnGui3DRefresh()
	{
		// Coming back from the cheats screen clears the hero cache so that the next ShowHeroes
		// call does not reuse cached hero views.
		if(MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.LastState == "Cheats")
			heroList.ClearHeroesCache();

		// The hero list and missions are rebuilt only while the team screen is the current state.
		// Offers and buttons are updated even when ForceRefresh runs under another state.
		if (IsFocused())
		{
			UpdateHeroesList(SortingHeroesTypes.None);
			heroList.ShowOnlySelectedHero = false;
			heroList.SmoothCameraPositionTo(0f, 0.45f);

			UpdateMissions();
		}

		UpdateOffers();
		UpdateButtons();

		//Can show AppRater
		if (openedCount > 0) { canShowAppRater = true; }
		openedCount++;

		cheatsButton.gameObject.SetActive(GameData.Instance.PlayerData.PlayerType == PlayerType.Developer && cheatsButtonVisible);
	}


	public void UpdateHeroesList(SortingHeroesTypes sortType = SortingHeroesTypes.None)
	{
		heroList.ShowHeroes(GameData.Instance.PlayerData.SquadData.Heroes, OnHeroClick, sortType);
		SetFilterToggleOn();
	}

	public void OnDisable()
	{
		// Hero views are destroyed whenever the screen is disabled, so OnGui3DInit or
		// OnGui3DRefresh must rebuild them.
		heroList.DestroyHeroes(true);
	}

	private void OnMapButtonClick()
	{
		MonoBehaviorSingleton<GameLogic>.Instance.SwitchToState(GameState.Main, MainSubState.CampaignSelector);
	}

	private void OnVaultButtonClick()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("govault");
	}

	private void OnCollectionButtonClick()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("gocollection");
	}

	private void OnHeroClick(HeroView heroView)
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoTeamHeroInfo", new TeamHeroInfoScreenParameters(heroView));
	}

    private void OnFriendsButtonClick()
    {
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoFriends");
    }

    private void OnShopButtonClick()
	{
		GUI3DPopupManager.Instance.ShowPopup("Shop");
	}

	private void OnQuestButtonClick()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMissions");
	}

	private void OnGridViewButton()
	{
		GridTeamPopup.Show();
	}

	private void OnEventCenterButtonClick()
	{
		if (!lastKnownEventsIdsUpdated.Value)
		{
			lastKnownEventsIdsUpdated = true;

			// Stores the ids of the events shown now, joined with ';' (ids 4 and 9 become "4;9").
			// UpdateButtons splits this string to count unseen events, so the badge drops to zero.
			PlayerPrefsWrapper.SetString("LastKnownEventsIds", StringUtil.JoinIntArray(EventCenterPopup.GetEventsToShow().ConvertAll(x => x.Id).ToArray(), ";"));
            PlayerPrefsWrapper.Save();

			UpdateButtons();
		}

		GUI3DPopupManager.Instance.ShowPopup("EventCenter");
	}

	private void OnPvpButtonClick()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoPvpArena");
	}

	private void OnCheatsButtonClick()
	{
		if (GameData.Instance.PlayerData.PlayerType == PlayerType.Developer)
		{
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoCheats");
		}
	}

    public void Update()
    {
		// While the server is in error, the whole per-frame update is skipped: no transitions,
		// tutorials, popups or back-key handling.
		if (MonoBehaviorSingleton<GameServer>.Instance.Error)
		{
			return;
		}

		bool isCommContainerVisible = CommunicationsScreen.IsMainContainerVisible();
		// Transition state is checked only when the container is visible; a hidden container
		// counts as not transitioning.
		bool isCommContainerTransitioning = isCommContainerVisible && CommunicationsScreen.IsMainContainerTransitioning();
		bool isShopVisible = ShopScreen.IsVisible();
		bool isShopTransitioning = isShopVisible && ShopScreen.IsTransitioning();
		// Stricter than IsFocused: the bar is also treated as unfocused while the communications
		// container is visible.
		bool isFocused = MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState == GUI_NAME && !isCommContainerVisible;

		//Buttons transition
		if(!buttonsTransition.IsTransitioning())
		{
			if(isFocused)
			{
				buttonsTransition.StartIntroTransition();
			}
			else
			{
				buttonsTransition.StartOutroTransition();
			}
		}

		//Show or hide and update active heroview
		bool isHeroListActive = (!isCommContainerVisible || isCommContainerTransitioning) && (!isShopVisible || isShopTransitioning);
        heroList.gameObject.SetActive(isHeroListActive);
		heroList.heroesScrollContainer.gameObject.SetActive(isHeroListActive);
		heroList.heroesBackgroundScrollContainer.gameObject.SetActive(isHeroListActive);

		ActivatePendingTutorials();
		ShowPendingPopups();

		// The Escape key is checked only on Android or in the editor.
		if (Application.platform == RuntimePlatform.Android || Application.isEditor)
		{
			CheckBackButton();
		}

	}

	private void UpdateButtons()
	{
		List<EventData> eventsToShow = EventCenterPopup.GetEventsToShow();
		if (eventsToShow.Count > 0)
		{
			eventCenterButton.gameObject.SetActive(true);
			int[] lastKnownEventsIds = StringUtil.SplitIntArray(PlayerPrefsWrapper.GetString("LastKnownEventsIds", string.Empty), ';');
			// The badge counts shown events whose id is not in the stored list. With events 3, 4
			// and 9 shown and "4;9" stored, it shows 1.
			eventCenterNotifications.Show(eventsToShow.FindAll(x => Array.IndexOf(lastKnownEventsIds, x.Id) < 0).Count);
		}
		else
		{
			eventCenterButton.gameObject.SetActive(false);
		}

		// The PvP button is interactable only once the PvP feature is unlocked.
		TutorialButton.SetButtonInteractable(pvpButton, GameData.Instance.PlayerData.IsFeatureUnlocked(PlayerFeature.Pvp));
	}

	private void CheckBackButton()
	{
		// The back key asks to quit only when a pending popup could be shown, and not while the
		// communications or expansion screens are open.
		if (Input.GetKeyUp(KeyCode.Escape) && CanShowPendingPopup())
		{
			if (CommunicationsScreen.IsMainContainerVisible() || MonoBehaviorSingleton<GUI3DManager>.Instance.IsActive(BuyExpansionScreen.GUI_NAME))
			{
				return;
			}

			GUI3DPopupManager.Instance.ShowPopup("ConfirmationPopup", new GUI3DLocalizationTextProxy("ConfirmationPopup", "CLOSE_GAME").ToString(), null, null,
				OnCloseGamePopup);
		}
	}

	private void OnCloseGamePopup(GUI3DPopup popup, PopupResult res)
	{
		if (res == PopupResult.Yes)
		{
			Application.Quit();
		}
	}

	private void ShowPendingPopups()
	{
		if (CanShowPendingPopup())
		{
			// The order here sets priority: purchase restore, account sync, the two offers, app
			// rater, daily reward, then the weekly PvP reward.
			if (TryToShowRestoringPurchases())
			{
				return;
			}

			if (TryToShowSyncAccount())
			{
				return;
			}

			if (TryShowFirstTimeOffer())
			{
				return;
			}

			if (TryShowSecondTimeOffer())
			{
				return;
			}

            if (TryShowAppRater())
            {
                return;
            }

			if (TryToShowDailyReward())
			{
				return;
			}

			if (TryToShowPvpWeeklyReward())
			{
				return;
			}
		}
	}

	private bool TryToShowSyncAccount()
	{
		// The refusal count is loaded once, lazily; Max clamps a stored negative value to zero.
		if (askedSyncAccountTimesCount < 0)
		{
			// Retrieve asked sync account times count
			askedSyncAccountTimesCount = Mathf.Max(PlayerPrefsWrapper.GetInt("SyncAccountRefusalCount", 0), 0);
		}
		// If not sync
		if(GameData.Instance.AccountLoginResponseData.synchronizedInCurrentPlatform == false &&
			askedSyncAccountThisSession == false &&
			askedSyncAccountTimesCount < 3)
		{
			// Marked before showing so that later frames do not open the prompt again.
			askedSyncAccountThisSession = true;
			GUI3DPopupManager.Instance.ShowPopup("AskSyncAccountFirst", OnAskSyncAccountFirstClosed);
			return true;
		}
		return false;
	}

	private void OnAskSyncAccountFirstClosed(GUI3DPopup popup, PopupResult res)
	{
		// If ok, show account screen
		if(res == PopupResult.Yes)
		{
			GameSettingsScreen.Show(true);
            return;
		}
		// If no, go for second question
		else if(res == PopupResult.No)
		{
			// Declining the first question leads to a second one. Declining that one reopens the
			// first, so the player can move between the two popups.
			GUI3DPopupManager.Instance.ShowPopup("AskSyncAccountSecond", OnAskSyncAccountSecondClosed);
		}
	}

	private void OnAskSyncAccountSecondClosed(GUI3DPopup popup, PopupResult res)
	{
		// If ok, save and exit
		if(res == PopupResult.Yes)
		{
			// Only confirming the second popup counts as a refusal; three confirmations stop
			// future prompts across sessions.
			askedSyncAccountTimesCount++;
			PlayerPrefsWrapper.SetInt("SyncAccountRefusalCount", askedSyncAccountTimesCount);
            PlayerPrefsWrapper.Save();
		}
		// If no, show first question again
		else if(res == PopupResult.No)
		{
			GUI3DPopupManager.Instance.ShowPopup("AskSyncAccountFirst", OnAskSyncAccountFirstClosed);
		}
	}

	private bool TryToShowRestoringPurchases()
	{
		// No further restore starts once one succeeded or while one is in progress.
		if(purchasesRestored || restoringPurchases)
		{
			return false;
		}
		// Even after starting the restore this returns false, so the remaining candidates are
		// still tried in the same call.
		if (MonoBehaviorSingleton<IAPManager>.Instance.IsInitialized() && MonoBehaviorSingleton<IAPManager>.Instance.HasPendingPurchases())
		{
			restoringPurchases = true;
			waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");
			MonoBehaviorSingleton<IAPManager>.Instance.ProcessPendingPurchases(OnRestorePurchasesComplete);
		}

		return false;
	}

	private void OnRestorePurchasesComplete(bool res, List<PrizeResult> prizes)
	{
		restoringPurchases = false;
		// Set from the result, so a failed restore leaves it false and the restore can run again.
		purchasesRestored = res;

		if (waitingServerPopup != null)
		{
			// The waiting popup is closed and the reference cleared; the weekly-reward flow uses
			// the same field.
			waitingServerPopup.Close(PopupResult.Cancel, true);
			waitingServerPopup = null;
		}
	}

	private bool CanShowPendingPopup()
	{
		// Pending popups need the team screen focused, no tutorial, no splash screen, no open
		// popup and no running or queued transition.
		return 
			IsFocused() && 
			!MonoBehaviorSingleton<TutorialManager>.Instance.IsActive && 
			!SplashScreen.IsVisible() && 
			GUI3DPopupManager.Instance.CurrentPopup == null && 
			!MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.IsExecutingTransition() &&
			!MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.IsWaitingTransition();
	}

	public void RefreshHeroView(HeroData hero)
	{
		heroList.RefreshHeroView(hero);
	}

	/// <summary>
	/// These lists are passed into each mission query and replaced with the returned list.
	/// </summary>
	List<MissionEntry> newMissions = new List<MissionEntry>();
	List<MissionEntry> notClaimedMissions = new List<MissionEntry>();
	private void UpdateMissions()
	{
		// The quest badge counts every mission entry that can currently be claimed.
		int missionsReadyToClaimAmount = MasterList<MissionMasterList, MissionEntry>.Instance.Entries.FindAll(x => x.CanBeClaimed).Count;
		questNotifications.Show(missionsReadyToClaimAmount);

		// All banners are hidden first, then at most one is shown; completed-but-unclaimed
		// missions take precedence over new ones.
		questMessagesContainer.SetActive(false);
		questMessagesNewQuest.SetActive(false);
		questMessagesQuestCompleted.SetActive(false);
		
		notClaimedMissions = MasterList<MissionMasterList, MissionEntry>.Instance.GetNewMissionsNotClaimed(true, notClaimedMissions);
		
		if (notClaimedMissions.Count > 0)
		{
			//New Missions, Not Claimed - MissionCompleted	
			questMessagesContainer.SetActive(true);
			questMessagesQuestCompleted.SetActive(true);
		}
		else
		{
			newMissions = MasterList<MissionMasterList, MissionEntry>.Instance.GetNewMissionsAvailable(true, newMissions);
			
			if (newMissions.Count > 0)
			{
				//New Missions - QuestMessagesNewQuest
				questMessagesContainer.SetActive(true);
				questMessagesNewQuest.SetActive(true);
				// Only the first new mission's description is shown.
				questMessagesNewQuestDescription.SetTags(newMissions[0].DescriptionLocalizable);				
			}
		}
	}

	private void ActivatePendingTutorials()
	{
		// A tutorial step is resumed from the saved id and step only when no tutorial is running
		// and the player is still in a tutorial.
		if (!MonoBehaviorSingleton<TutorialManager>.Instance.IsActive && GameData.Instance.PlayerData.IsInTutorial)
		{
			TutorialStepEntry entryTutorialStep = MasterList<TutorialStepMasterList, TutorialStepEntry>.Instance.GetEntryByIdAndStep(GameData.Instance.PlayerData.ActiveTutorialId, GameData.Instance.PlayerData.ActiveTutorialStep);
			if (entryTutorialStep != null)
			{
				MonoBehaviorSingleton<TutorialManager>.Instance.ExecuteTutorial(entryTutorialStep);
			}
		}
	}

	private bool TryShowFirstTimeOffer()
	{
		if (!GameData.Instance.PlayerData.IsFirstTimeOfferAvailable)
		{
			return false;
		}

        // A first-time offer already shown automatically also blocks the second-time offer,
        // because both checks use the same static flag.
        if (promptedOffer)
        {
            return false;
        }

		ShopEntry shopData = MasterList<ShopMasterList, ShopEntry>.Instance.GetEntryById(GameConstants.FirstTimeOfferShopId);
		if (shopData == null)
		{
			return false;
		}

        promptedOffer = true;
		SpecialOfferPopup.Show(shopData, OnSpecialOfferPopupClosed);
		
		return true;
	}

	private bool TryShowSecondTimeOffer()
	{
		if (!GameData.Instance.PlayerData.IsSecondTimeOfferAvailable)
		{
			return false;
		}

        if (promptedOffer)
        {
            return false;
        }

		ShopEntry shopData = MasterList<ShopMasterList, ShopEntry>.Instance.GetEntryById(GameConstants.SecondTimeOfferShopId);
		if (shopData == null)
		{
			return false;
		}

        promptedOffer = true;
		SpecialOfferPopup.Show(shopData, OnSpecialOfferPopupClosed);

		return true;
	}

    public bool TryShowAppRater()
    {
        if (!canShowAppRater)
        {
			return false;
        }

		// Cleared before the attempt, so there is one try per opening even when the manager
		// declines to show.
		canShowAppRater = false;

        return MonoBehaviorSingleton<AppRaterManager>.Instance.TryToShow();
    }

	private bool TryToShowDailyReward()
	{
		// A non-null DailyRewards opens the popup on every call that reaches this check.
		if (GameData.Instance.DailyRewards != null)
		{
			GUI3DPopupManager.Instance.ShowPopup("DailyRewards");
			return true;
		}
		return false;
	}

	private bool TryToShowPvpWeeklyReward()
	{
		if (processingWeeklyRewards)
		{
			// DailyRewards can't be shown, PvpWeeklyRewards neither
			// "Return true" assures the retry and the priority.
			return true;
		}

		// The first PvP weekly reward notification found is accepted on the server, and a waiting
		// popup stays open until the reply arrives.
		PlayerNotificationData data = GameData.Instance.ActivePlayerNotifications.Find(x => x.NotificationType == PlayerNotificationType.PvpWeeklyReward);
		if (data != null)
		{
			processingWeeklyRewards = true;

			waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");

			PlayerNotificationRequestData req = new PlayerNotificationRequestData();
			req.NotificationId = data.Id;
			req.ProcessMode = PlayerNotificationRequestType.ACCEPT;

			MonoBehaviorSingleton<GameServer>.Instance.ProcessNotifications(new List<PlayerNotificationRequestData> { req }, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnPvpWeeklyRewardProcessed);

			return true;
		}
		return false;
	}

	private void OnPvpWeeklyRewardProcessed(bool res, List<PlayerNotificationResponseData> responses)
	{
		processingWeeklyRewards = false;

		if (waitingServerPopup != null)
		{
			waitingServerPopup.Close(PopupResult.Cancel, true);
			waitingServerPopup = null;
		}

		// Rewards are shown only for a successful reply with exactly one response that carries at
		// least one prize.
		if (res && responses.Count == 1)
		{
			PrizeData[] prizes = responses[0].prizesData;
			if(prizes != null && prizes.Length > 0)
			{
				RewardsClaimed.ShowPopup(responses[0].prizesData, RewardsClaimedType.Arena, null);
			}
		}
	}

	private void OnSpecialOfferPopupClosed(GUI3DPopup popup, PopupResult result)
	{
		if (result == PopupResult.Yes)
		{
			TeamScreen.ForceRefresh();
		}
	}

	public static void ForceRefresh()
	{
		// The check covers a missing or destroyed singleton and an inactive screen, and it skips
		// the refresh in either case.
		if (Instance && Instance.gameObject.activeSelf)
		{
			Instance.OnGui3DRefresh();
		}
	}

	public void UpdateOffers()
	{
		// Return pool gameobjects
		for (int i = 0; i < offerButtons.Count; i++)
		{
			// Old buttons go back to the pool before the row is rebuilt, so repeated calls do not
			// accumulate buttons.
			offerButtons[i].GetComponent<PoolGameObject>().Return();
		}
		offerButtons.Clear();

		if (GameData.Instance.PlayerData.IsFirstTimeOfferAvailable)
		{
			TeamOfferButton firstTimeOfferButton = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(offerButtonPrefab.name).Retrieve().GetComponent<TeamOfferButton>();
			firstTimeOfferButton.InitFirstTimeOffer();

			Transform t = firstTimeOfferButton.transform;
			// SetParent appends each button as the last child, so the row order is first-time
			// offer, second-time offer, then pack offers in data order.
			t.SetParent(offerButtonsContainer.transform);
			t.localScale = Vector3.one;
			t.localRotation = Quaternion.identity;
			t.localPosition = Vector3.one;

			offerButtons.Add(firstTimeOfferButton);
		}

		if (GameData.Instance.PlayerData.IsSecondTimeOfferAvailable)
		{
			TeamOfferButton secondTimeOfferButton = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(offerButtonPrefab.name).Retrieve().GetComponent<TeamOfferButton>();
			secondTimeOfferButton.InitSecondTimeOffer();
			
			Transform t = secondTimeOfferButton.transform;
			t.SetParent(offerButtonsContainer.transform);
			t.localScale = Vector3.one;
			t.localRotation = Quaternion.identity;
			t.localPosition = Vector3.one;

			offerButtons.Add(secondTimeOfferButton);
		}

		// The server time is read once, so every pack offer is judged against the same moment.
		int serverTimeNow = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
		if (GameData.Instance.ActivePackOffersData != null)
		{
			foreach (PackOfferData packOffer in GameData.Instance.ActivePackOffersData)
			{
				if (packOffer.CanBeUsed(serverTimeNow))
				{
					TeamOfferButton offerButton = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(offerButtonPrefab.name).Retrieve().GetComponent<TeamOfferButton>();
					offerButton.InitPackOffer(packOffer);

					Transform t = offerButton.transform;
					t.SetParent(offerButtonsContainer.transform);
					t.localScale = Vector3.one;
					t.localRotation = Quaternion.identity;
					t.localPosition = Vector3.one;

					offerButtons.Add(offerButton);
				}
			}
		}
	}

	private void SetFilterToggleOn()
	{
		// The saved sort type is applied only when no toggle is on. Setting isOn fires that
		// toggle's listener, which re-sorts and scrolls; None maps to the quality toggle.
		if ((qualityButton.isOn || powerupButton.isOn || factionButton.isOn))
			return;

		switch (GameSettings.Instance.heroesSortingType)
		{
			case SortingHeroesTypes.None:
			case SortingHeroesTypes.Quality:
				qualityButton.isOn = true;
				break;
			case SortingHeroesTypes.PowerRating:
				powerupButton.isOn = true;
				break;
			case SortingHeroesTypes.Faction:
				factionButton.isOn = true;
				break;
		}
	}

	public void ClearHeroes()
	{
		// The cache is cleared before the views are destroyed, so the next ShowHeroes builds them
		// fresh.
		heroList.ClearHeroesCache();
		heroList.DestroyHeroes(true);
	}
}
