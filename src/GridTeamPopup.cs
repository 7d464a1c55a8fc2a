/*
 * Lists the player's squad heroes in a popup, sorted by faction, quality or power rating through
 * three toggles, starting from the saved sort setting. Clicking a hero closes the popup. If the
 * Team screen is active and shows that hero, it also selects the hero there and moves to its hero
 * info screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridTeamPopup : GUI3DPopup
{
	public HeroScrollList heroList;
	public Toggle qualityToggle;
	public Toggle factionToggle;
	public Toggle powerRatingToggle;

	private SortingHeroesTypes sortingType = SortingHeroesTypes.Quality;

	protected override void OnAwake()
	{
		factionToggle.onValueChanged.AddListener((bool enable) => { OnToggleClick(SortingHeroesTypes.Faction); });
		powerRatingToggle.onValueChanged.AddListener((bool enable) => { OnToggleClick(SortingHeroesTypes.PowerRating); });
		qualityToggle.onValueChanged.AddListener((bool enable) => { OnToggleClick(SortingHeroesTypes.Quality); });
	}

	public static void Show()
	{
		GUI3DPopupManager.Instance.ShowPopup("GridTeamPopup");
	}

	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{
		base.OnPopupInit(parameters);

		// The toggle matching the saved order is switched on, and any value other than Faction or
		// Quality falls to the power rating toggle.
		sortingType = GameSettings.Instance.heroesSortingType;

		if (sortingType == SortingHeroesTypes.Faction)
		{
			factionToggle.isOn = true;
		}
		else if (sortingType == SortingHeroesTypes.Quality)
		{
			qualityToggle.isOn = true;
		}
		else
		{
			powerRatingToggle.isOn = true;
		}

		Refresh();
	}

	public void Refresh()
	{
		var heroes = HeroData.SortHeroes(GameData.Instance.PlayerData.SquadData.Heroes, sortingType);
		heroList.Init(heroes, OnHeroClicked);
	}

	private void OnHeroClicked(HeroData heroData)
	{
		// The popup closes before the lookups, so it stays closed even when a check below returns
		// early.
		Close(PopupResult.Yes, true);
		GUI3D gui = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI("Team");
		if (!gui)
		{
			return;
		}

		TeamScreen screen = gui.GetComponent<TeamScreen>();
		if (!screen)
		{
			return;
		}

		HeroView heroView = screen.heroList.GetHeroView(heroData);
		if (heroView == null)
		{
			return;
		}

		screen.heroList.SelectHero(heroView);
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoTeamHeroInfo", new TeamHeroInfoScreenParameters(heroView));
	}

	private void OnToggleClick(SortingHeroesTypes sortingType)
	{
		// An unchanged sort type skips rebuilding the hero list.
		if (this.sortingType == sortingType)
		{
			return;
		}

		this.sortingType = sortingType;
		Refresh();
	}
}
