/*
 * Serves both creating a guild and editing the player's current one. OnShow chooses between them
 * by whether the player already has guild data: it either loads that guild's values and shows the
 * update and cancel buttons, or resets to defaults and shows the create button. The button
 * handlers change the local mode, minimum power rating and country fields and refresh their
 * labels. The country picker overlay writes the country as entries are tapped, but the location
 * label only refreshes when the overlay closes. Create and update send these fields to GameServer
 * and set waitingServer until the callback, so repeated clicks are ignored meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GuildCreateGuildTab : GuildScreenTab
{
	/// <summary>
	/// Range for the minimum power rating a joiner needs; the increase and decrease handlers clamp
	/// into it after every step.
	/// </summary>
	const long MIN_POWER_RATING	= 0;
	const long MAX_POWER_RATING	= 1000000000;
	/// <summary>
	/// Amount each button press moves the minimum power rating, e.g. 1000 becomes 1500 or 500.
	/// </summary>
	const int POWER_RATING_STEP	= 500;
	
	public InputField guildNameField;
	public GUI3DText guildModeText;
	public Button nextGuildMode;
	public Button prevGuildMode;
	public GUI3DText minPowerRatingToJoinText;
	public Button increasePowerRatingButton;
	public Button decreasePowerRatingButton;
	public Button updateButton;
	public Button cancelUpdateButton;
	public Button locationButton;
	public Image locationIcon;
	public GUI3DText locationText;
	public Button createGuildButton;
	public GUI3DText createGuildCost;
	
	public GameObject countrySelectorContainer;
	public CountryScrollList countryScrollList;
	public Button countrySelectorOkButton;
	public Button countrySelectorCloseButton;

	/// <summary>
	/// True from sending a create or update request until its callback; both request handlers
	/// return early while it is set.
	/// </summary>
	bool waitingServer;
	
	string guildLogo = "paladin";
	/// <summary>
	/// Unlike the other fields, OnShow in create mode only replaces this when it is empty, so the
	/// last chosen country survives reopening the tab.
	/// </summary>
	string guildCountry = string.Empty;
	GuildMode guildMode;
	long minPowerRating;
	
	protected override void OnAwake()
	{
		createGuildButton.onClick.AddListener(OnCreateGuildButtonClicked);
		createGuildCost.SetTags(GameConstants.CreateGuildCostGold);
		updateButton.onClick.AddListener(OnUpdateButtonClicked);
		cancelUpdateButton.onClick.AddListener(OnCancelUpdateButtonClicked);
		nextGuildMode.onClick.AddListener(OnNextGuildModeButtonClicked);
		prevGuildMode.onClick.AddListener(OnPrevGuildModeButtonClicked);
		increasePowerRatingButton.onClick.AddListener(OnIncreasePowerRatingButtonClicked);
		decreasePowerRatingButton.onClick.AddListener(OnDecreasePowerRatingButtonClicked);
		locationButton.onClick.AddListener(OnLocationButtonClicked);
		countrySelectorOkButton.onClick.AddListener(OnCountrySelectorOkButtonClicked);
		// Closing uses the same handler as OK, so the overlay also keeps whatever country was
		// tapped, because OnCountryClicked has already stored it.
		countrySelectorCloseButton.onClick.AddListener(OnCountrySelectorOkButtonClicked);		
	}
	
	protected override void OnShow()
	{
		// Edit mode loads the existing guild's values and locks the name field, since the update
		// request sends the name taken from that field.
		if(GameData.Instance.PlayerData.GuildData != null)
		{
			guildNameField.text = GameData.Instance.PlayerData.GuildData.Name;
			guildNameField.interactable = false;
			guildCountry = GameData.Instance.PlayerData.GuildData.Country;
			guildMode	= GameData.Instance.PlayerData.GuildData.Mode;
			guildLogo = GameData.Instance.PlayerData.GuildData.Logo;
			minPowerRating = GameData.Instance.PlayerData.GuildData.MinimumPowerRating;
			createGuildButton.gameObject.SetActive(false);
			updateButton.gameObject.SetActive(true);
			cancelUpdateButton.gameObject.SetActive(true);
		}
		else
		{
			guildNameField.text = string.Empty;
			guildNameField.interactable = true;
			// Create mode picks the country in order: last choice, then the player's own country,
			// then "US" when neither names an entry in the country master list.
			if(string.IsNullOrEmpty(guildCountry))
			{
				guildCountry = GameData.Instance.Country;
			}
			
			if(string.IsNullOrEmpty(guildCountry) || MasterList<CountryMasterList, CountryEntry>.Instance.GetEntryById(guildCountry) == null)
			{
				guildCountry = "US";
			}
			
			guildMode = GuildMode.Open;
			guildLogo = "paladin";
			minPowerRating = 0;
			createGuildButton.gameObject.SetActive(true);
			updateButton.gameObject.SetActive(false);
			cancelUpdateButton.gameObject.SetActive(false);
		}
		
		// Labels are filled once here; after this each handler refreshes only the label it
		// changed.
		guildModeText.SetTags(GuildData.GetModeDescription(guildMode));	
		minPowerRatingToJoinText.SetTags(minPowerRating);
		UpdateLocation(); 
		// The country picker always starts closed when the tab is shown.
		countrySelectorContainer.SetActive(false);
	}
	
	void UpdateLocation()
	{
		// The name and the flag both come from guildCountry; the flag is hidden when there is no
		// entry or the entry has no icon.
		locationText.SetTags(MasterList<CountryMasterList, CountryEntry>.Instance.GetNameById(guildCountry));
		
		CountryEntry entry = MasterList<CountryMasterList, CountryEntry>.Instance.GetEntryById(guildCountry);
		
		if( entry != null && !string.IsNullOrEmpty(entry.Icon))
		{
			locationIcon.gameObject.SetActive(true);
			locationIcon.sprite = MonoBehaviorSingleton<FlagIconFactory>.Instance.GetIcon(entry.Icon);
		}
		else
		{
			locationIcon.gameObject.SetActive(false);
		}
	}
	
	void OnCreateGuildButtonClicked()
	{
		if(waitingServer)
			return;
		
		string name = guildNameField.text;
		// The tag sent to the server is the guild name itself.
		string tag = name;
		
		// Repeats the check that Update uses to enable the create button; when it fails, only an
		// error is logged.
		if(guildNameField.text != string.Empty && GameData.Instance.PlayerData.CanCreateGuild())
		{
			MonoBehaviorSingleton<GameServer>.Instance.CreateGuild(name, tag, guildLogo, guildCountry, guildMode, minPowerRating, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnGuildCreated);
			waitingServer = true;
			guildScreen.ShowWaitingBlocker();
		}
		else
		{
			Debug.LogError("can't create guild");
		}
	}
	
	void OnGuildCreated(bool res, GuildData guild)
	{
		waitingServer = false;
		guildScreen.HideWaitingBlocker();
		
		// On failure the blocker is removed and the tab keeps the values the player entered.
		if(res && guild != null)
		{
			guildScreen.OnGuildCreatedOrJoined();
		}
	}
	
	/// <summary>
	/// With two modes, next and previous both just toggle between Open and InvitationOnly, so the
	/// two handlers behave the same.
	/// </summary>
	void OnNextGuildModeButtonClicked()
	{
		if(guildMode == GuildMode.Open)
		{
			guildMode = GuildMode.InvitationOnly;
		}
		else
		{
			guildMode = GuildMode.Open;
		}
		
		guildModeText.SetTags(GuildData.GetModeDescription(guildMode));
	}
	
	void OnPrevGuildModeButtonClicked()
	{
		if(guildMode == GuildMode.Open)
		{
			guildMode = GuildMode.InvitationOnly;
		}
		else
		{
			guildMode = GuildMode.Open;
		}
		
		guildModeText.SetTags(GuildData.GetModeDescription(guildMode));
	}
	
	void OnIncreasePowerRatingButtonClicked()
	{
		// Adds first and then caps, e.g. 999,999,800 plus 500 gives 1,000,000,300, which is
		// reduced to 1,000,000,000.
		minPowerRating += POWER_RATING_STEP;
		minPowerRating = Math.Min(minPowerRating, MAX_POWER_RATING);
		minPowerRatingToJoinText.SetTags(minPowerRating);
	}
	
	void OnDecreasePowerRatingButtonClicked()
	{
		// Subtracts first and then floors, e.g. 300 minus 500 gives -200, which is raised to 0.
		minPowerRating -= POWER_RATING_STEP;
		minPowerRating = Math.Max(minPowerRating, MIN_POWER_RATING);
		minPowerRatingToJoinText.SetTags(minPowerRating);		
	}
	
	void OnLocationButtonClicked()
	{
		countrySelectorContainer.SetActive(true);	
		// Only countries that have a flag icon are offered in the list.
		countryScrollList.Init(MasterList<CountryMasterList, CountryEntry>.Instance.Entries.FindAll ( x => !string.IsNullOrEmpty(x.Icon)), OnCountryClicked);
		
		CountryListItem scrollTo = null;
		
		// Selects the row that matches the current country and remembers it for scrolling; when no
		// row matches, scrollTo stays null.
		foreach(CountryListItem item in countryScrollList.Items)
		{
			if(item.DataItem.Id == guildCountry)
			{
				item.Selected = true;
				scrollTo = item;
			}
			else
			{
				item.Selected = false;
			}
		}
		
		countryScrollList.ScrollTo(scrollTo, false, 0.25f);
	}

	/// <summary>
	/// Tapping only stores the choice and moves the highlight; the location label waits for OK or
	/// close.
	/// </summary>
	void OnCountryClicked(CountryEntry country)
	{
		guildCountry = country.Id;
		
		foreach(CountryListItem item in countryScrollList.Items)
		{
			item.Selected = item.DataItem.Id == guildCountry;
		}
	}
	
	void OnCountrySelectorOkButtonClicked()
	{
		countryScrollList.Hide();
		countrySelectorContainer.SetActive(false);	
		UpdateLocation();
	}

	/// <summary>
	/// Unlike create, this only requires a non-empty name and does not check CanCreateGuild.
	/// </summary>
	void OnUpdateButtonClicked()
	{
		if(waitingServer)
			return;
		
		string name = guildNameField.text;
		string tag = name;
		
		if(guildNameField.text != string.Empty)
		{
			MonoBehaviorSingleton<GameServer>.Instance.UpdateGuild(name, tag, guildLogo, guildCountry, guildMode, minPowerRating, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnGuildUpdated);
			waitingServer = true;
			guildScreen.ShowWaitingBlocker();
		}		
	}
	
	void OnGuildUpdated(bool res)
	{
		waitingServer = false;
		guildScreen.HideWaitingBlocker();
		
		// On success it returns to the guild overview tab; on failure the edit tab stays open.
		if(res)
		{
			guildScreen.ShowTab(GuildScreen.TAB_GUILD_INDEX);
		}		
	}
	
	void OnCancelUpdateButtonClicked()
	{
		guildScreen.ShowTab(GuildScreen.TAB_GUILD_INDEX);
	}
	
	/// <summary>
	/// Runs every frame so both buttons follow the name field; only one of them is visible at a
	/// time, depending on the mode OnShow chose.
	/// </summary>
	public void Update()
	{
		createGuildButton.interactable = ( guildNameField.text != string.Empty && GameData.Instance.PlayerData.CanCreateGuild());
		updateButton.interactable = guildNameField.text != string.Empty;
	}
	
}
