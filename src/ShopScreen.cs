/*
 * Shop popup with a row of tab toggles, each switching a ShopTab page, plus live currency
 * counters. ShopScreenParameters carries the tab to open and whether the other tabs are locked.
 * OnPopupInit applies these parameters, or defaults when none are given, and moves to Summons when
 * the featured tab has nothing to show and no tutorial is active. Tab state lives only in the
 * toggles: array index i must match ShopScreenTabIndex value i. Update polls player data every
 * frame and rewrites a counter only when its value changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopScreenParameters : GUI3DPopupParameters
{
	public ShopScreenTabIndex tabIndex = ShopScreenTabIndex.Featured;
	/// <summary>
	/// When true, OnPopupInit leaves only the chosen tab's toggle interactable.
	/// </summary>
	public bool exclusiveTab;

	public ShopScreenParameters() : base() {}
	public ShopScreenParameters(ShopScreenTabIndex index) : base()
	{
		tabIndex = index;
	}
}

public class ShopScreen : GUI3DPopup 
{
	public const string POPUP_ID = "Shop";

	public Button backButton;

	public GUI3DText playerGold;
	public GUI3DText playerGems;
	public GUI3DText playerEnergy;
	public GUI3DText playerMultiplayerEnergy;

	/// <summary>
	/// The list of shop tabs displayed in the header and toggled in the page
	/// </summary>
	public ShopTab[] shopTabs;

	/// <summary>
	/// Sentinels of -1 make the first UpdateCurrencies call write every counter, unless a real
	/// value is -1.
	/// </summary>
	int lastGold = -1;
	int lastGems = -1;
	int lastEnergy = -1;
	int lastMultiplayerEnergy = -1;

	public bool IsSummoningComplete
	{
		// The cast assumes that the element at the Summons index is a ShopSummonTab.
		get { return ((ShopSummonTab) shopTabs[(int) ShopScreenTabIndex.Summons]).IsSummoningComplete; }
	}

	protected override void OnAwake()
	{
		backButton.onClick.AddListener(OnBackButton);

		for (int i = 0; i < shopTabs.Length; ++i)
		{
			shopTabs[i].toggle.onValueChanged.AddListener(OnTabToggleClicked);
			shopTabs[i].Init();
		}
	}

	/// <summary>
	/// Acts only on true and reads every toggle, so the argument does not say which tab changed;
	/// false values are ignored.
	/// </summary>
	private void OnTabToggleClicked(bool clicked)
	{
		if (clicked)
		{
			for (int i = 0; i < shopTabs.Length; ++i)
			{
				if (shopTabs[i].toggle.isOn) shopTabs[i].Show(this);
				else shopTabs[i].Hide();
			}
		}
	}

	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{
		ShopScreenParameters param = null;
		if (parameters is ShopScreenParameters)
			param = (ShopScreenParameters) parameters;
		else
			param = new ShopScreenParameters();

		// Unlocks every toggle first, so a lock left by an earlier exclusive opening is cleared.
		for (int i = 0; i < shopTabs.Length; ++i)
		{
			shopTabs[i].toggle.interactable = true;
		}

		// If there is nothing to feature, disable the featured tab.
		if (MonoBehaviorSingleton<TutorialManager>.Instance.IsActive == false &&
		    ShopFeaturedTab.GetEntriesToShow().Count == 0)
		{
			((ShopFeaturedTab)shopTabs[(int) ShopScreenTabIndex.Featured]).toggle.interactable = false;

			// Also force tab to summons, if its featured.
			if (param.tabIndex == ShopScreenTabIndex.Featured)
				param.tabIndex = ShopScreenTabIndex.Summons;
		}

		for (int i = 0; i < shopTabs.Length; ++i)
		{
			if (param.exclusiveTab)
				shopTabs[i].toggle.interactable = ((int) param.tabIndex == i);
			
			// Exactly the toggle whose index equals tabIndex is on; an index outside the array
			// leaves all of them off.
			shopTabs[i].toggle.isOn = ((int) param.tabIndex == i);
		}

		// Shows the chosen tab and hides the others directly, whatever listeners fired while isOn
		// was being set.
		OnTabToggleClicked(true);
	}

	/// <summary>
	/// Changes only which tab is on and leaves interactable as it is, so an exclusive lock stays in
	/// place.
	/// </summary>
	public void OpenTab(ShopScreenTabIndex tabIndex)
	{
		for (int i = 0; i < shopTabs.Length; ++i)
		{
			shopTabs[i].toggle.isOn = ((int) tabIndex == i);
		}
		OnTabToggleClicked(true);
	}

	public ShopScreenTabIndex GetCurrentTabIndex()
	{
		for (int i = 0; i < shopTabs.Length; ++i)
		{
			if (shopTabs[i].toggle.isOn)
				return (ShopScreenTabIndex) i;
		}

		// Fallback when no toggle is on.
		return ShopScreenTabIndex.Gems;
	}

	public ShopTab GetCurrentTab()
	{
		return shopTabs[(int) GetCurrentTabIndex()];
	}

	void OnBackButton()
	{
		Close(PopupResult.Yes, false);

		// Update the team on ui close (if required).
		TeamScreen.ForceRefresh();
	}

	/// <summary>
	/// Also since the data changes are quite frequent, 
	/// we do not want to spam heap with temp memory allocs,
	/// plus we ignore common case if no new data.
	/// </summary>
	public void Update()
	{
		UpdateCurrencies();
	}

	private void UpdateCurrencies()
	{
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

		// Energy is derived from server time, so it can change between frames even when stored
		// player data does not.
		int energy = GameData.Instance.PlayerData.GetSinglePlayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
		if (lastEnergy != energy)
		{
			lastEnergy = energy;
			playerEnergy.SetTags(lastEnergy, GameData.Instance.PlayerData.GetMaxEnergy());
		}

		int multiplayerEnergy = GameData.Instance.PlayerData.GetMultiplayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
		if (lastMultiplayerEnergy != multiplayerEnergy)
		{
			lastMultiplayerEnergy = multiplayerEnergy;
			playerMultiplayerEnergy.SetTags(lastMultiplayerEnergy, GameData.Instance.PlayerData.GetMaxMultiplayerEnergy());
		}
	}

	public static void Show(OnPopupCloseHandler onClose = null)
	{
		GUI3DPopupManager.Instance.ShowPopup(ShopScreen.POPUP_ID, onClose);
	}

	public static void Show(ShopScreenTabIndex tabIndex, OnPopupCloseHandler onClose = null, bool exclusiveTab = false)
	{
		ShopScreenParameters param = new ShopScreenParameters();
		param.tabIndex = tabIndex;
		param.exclusiveTab = exclusiveTab;
		GUI3DPopupManager.Instance.ShowPopup(ShopScreen.POPUP_ID, null, null, null, onClose, param);
	}

	public static bool IsVisible()
	{
		return (GUI3DPopupManager.Instance.IsShowing(ShopScreen.POPUP_ID));		
	}

	public static bool IsTransitioning()
	{
		GUI3DPopup screen = GUI3DPopupManager.Instance.GetShowingPopup(ShopScreen.POPUP_ID);
		if (screen)
			return screen.GetComponent<ShopScreen>().MainTransition.IsTransitioning();

		return false;
	}
}
