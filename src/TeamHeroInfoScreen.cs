/*
 * Shows the details of one hero picked from the team screen's hero list. The details sit on tabs
 * indexed by TeamHeroInfoTabIndex, with badges for awaken, skill and rune power-ups. The selected
 * HeroView comes in with the init parameters. The next and previous buttons or a horizontal swipe
 * can change it, and each of these goes through SwitchToHero, which reselects the hero in the team
 * list, re-checks which tabs are usable, reshows the current tab and refreshes the badges and
 * arrows. The team screen is looked up once in OnAwake. tabIndex remembers the last tab shown, so
 * switching heroes keeps it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamHeroInfoScreen : GUI3DScreenWithParameters<TeamHeroInfoScreenParameters> 
{
	/// <summary>
	/// Longest time in seconds between press and release for a drag to count as a swipe; after that
	/// the swipe is dropped.
	/// </summary>
	private const float swipeMaxDuration = 0.5f;
	/// <summary>
	/// Minimum horizontal travel, in the screen units returned by GetInputPos, for a release to
	/// switch heroes.
	/// </summary>
	private const float swipeThreshold = 50f;

	public static string GUI_NAME = "TeamHeroInfo";

	public UnityEngine.UI.Button backButton;
	public UnityEngine.UI.Button testInBattleButton;
	public RectTransform cameraRect;
	public TeamHeroInfoTab[] tabs;
	public GameObject starUpIcon;
	public GameObject skillUpIcon;
	public GameObject gearUpIcon;
	public UnityEngine.UI.Button nextHeroButton;
	public UnityEngine.UI.Button prevHeroButton;
	public RectTransform swipeAreaRect;

	private HeroView heroView;
	public HeroView HeroView
	{
		get { return heroView; }
	}

	/// <summary>
	/// Stays None until a tab is shown through its toggle, then holds that tab's position so
	/// SwitchToHero can reshow it for the next hero.
	/// </summary>
	private TeamHeroInfoTabIndex tabIndex = TeamHeroInfoTabIndex.None;

	private TeamScreen teamScreen;

	private CounterTimer swipeTimer = new CounterTimer(swipeMaxDuration);

	private Vector2 startPos;
	private bool swiping;

	public TeamHeroInfoTab GetTab(TeamHeroInfoTabIndex index)
	{
		// The enum value is used directly as an array index, so tabs must be laid out in the same
		// order as the TeamHeroInfoTabIndex values.
		return tabs[(int)index];
	}

	/// <summary>
	///
	/// Events
	///
	/// </summary>
	#region Events
	protected override void OnAwake()
	{
		backButton.onClick.AddListener(OnBackButtonClick);
		testInBattleButton.onClick.AddListener(OnTestInBattleButtonClick);
		nextHeroButton.onClick.AddListener(SwitchToNextHero);
		prevHeroButton.onClick.AddListener(SwitchToPreviousHero);
		// Looked up once and kept, so the "Team" GUI has to be active when this screen wakes.
		teamScreen = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI("Team").GetComponent<TeamScreen>();
	}
	
	private void Start()
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			// Every toggle feeds the same handler, which rescans all toggles instead of relying on
			// which one fired.
			tabs[i].toggle.onValueChanged.AddListener(OnTabToggleClicked);
			tabs[i].Init();
		}
	}
	
	/// <summary>
	/// Calls with false are ignored. On true, the scan shows the tab whose toggle is on, records
	/// its position as tabIndex and hides every other tab.
	/// </summary>
	private void OnTabToggleClicked(bool clicked)
	{
		if (clicked)
		{
			for (int i = 0; i < tabs.Length; i++)
			{
				if (tabs[i].toggle.isOn)
				{
					tabs[i].Show(heroView.Hero, this);
					tabIndex = (TeamHeroInfoTabIndex)i;
				}
				else
				{
					tabs[i].Hide();
				}
			}
		}
	}
	
	public void ShowTab(TeamHeroInfoTabIndex index)
	{
		// Skips work when the same tab already shows this hero. On the first call tabIndex is
		// None, and Hide clears a tab's hero to null, so a hidden tab never matches.
		if (heroView != null && index == tabIndex && tabs[(int)index].Hero == HeroView.Hero)
			return;
		tabs[(int)index].toggle.isOn = true;
		// Called directly because setting isOn to the value it already has raises no
		// onValueChanged, and the tab would then not refresh for a new hero.
		OnTabToggleClicked(true);
	}
	
	protected override void OnGui3DInit(TeamHeroInfoScreenParameters parameters)
	{
		// heroView must be set before ShowTab, because the toggle handler reads heroView.Hero.
		this.heroView = parameters.heroView;
		this.heroView.ShowIdleAttitude();

		teamScreen.heroList.SmoothCameraPositionTo(2f, 0.45f);
		
		ShowTab(TeamHeroInfoTabIndex.PowerUp);
		UpdateTogglesAvailability();
		UpdateNotificationIcons();
		((TeamHeroInfoRuneTab)GetTab(TeamHeroInfoTabIndex.Gear)).CheckIfRunesMaxed();
		UpdateSwitchArrowVisibility();
	}

	public void UpdateNotificationIcons()
	{
		HeroData h = heroView.Hero;
		PlayerData playerData = GameData.Instance.PlayerData;
		
		// The star badge is on only when the player can awaken this hero.
		starUpIcon.gameObject.SetActive(playerData.CanAwakeHero(h));
		
		// The skill badge needs another squad hero that can feed this one. Only the first such
		// hero found is then tested against each skill.
		HeroData otherHero = playerData.SquadData.Heroes.Find(x => x != h && playerData.CanUseHeroToPowerupHeroSkill(h, x));
		
		int availableSkillCount = 0;
		if (otherHero != null)
		{
			foreach (var skillEntry in h.Parameters.AllSkills)
			{
				if (playerData.CanPowerupHeroSkill(h, otherHero, skillEntry))
				{
					availableSkillCount++;
				}
			}
		}
		
		skillUpIcon.gameObject.SetActive(availableSkillCount > 0);
		
		int availableGearCount = 0;
		// Counts equipped runes that resolve to a squad rune and can be powered up; ids that don't
		// resolve are skipped.
		if (h.EquippedRunes != null)
		{
			foreach (var equippedRune in h.EquippedRunes)
			{
				RuneData rune = playerData.SquadData.GetRuneById(equippedRune.runeId);
				if (rune != null && playerData.CanPowerupRune(rune))
				{
					availableGearCount ++;
				}
			}
		}

		gearUpIcon.gameObject.SetActive(availableGearCount > 0);
	}

	/// <summary>
	/// Lets other code refresh the badges without holding a reference; it does nothing when this
	/// GUI is not active.
	/// </summary>
	public static void UpdateNotificationIconsIfAvailable()
	{
		GUI3D gui = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI(GUI_NAME);
		if (gui)
		{
			gui.GetComponent<TeamHeroInfoScreen>().UpdateNotificationIcons();
		}
	}

	private void UpdateTogglesAvailability()
	{
		// A hero whose SacrificeType is not None loses the Skill and Gear tabs. It keeps Promote
		// only if it is already awakened or has an awaken id.
		if (heroView.Hero.Parameters.SacrificeType != SacrificeType.None)
		{
			GetTab(TeamHeroInfoTabIndex.Skill).toggle.interactable = false;
			GetTab(TeamHeroInfoTabIndex.Gear).toggle.interactable = false;
			GetTab(TeamHeroInfoTabIndex.Promote).toggle.interactable = heroView.Hero.Parameters.IsAwaken || !string.IsNullOrEmpty(heroView.Hero.Parameters.AwakenId);
		}
		else
		{
			// Every tab is re-enabled first, because a previously shown sacrifice hero may have
			// disabled some of them; Gear is then gated by whether runes are enabled.
			for (int i = 0; i < tabs.Length; i++)
			{
				tabs[i].toggle.interactable = true;
			}

			GetTab(TeamHeroInfoTabIndex.Gear).toggle.interactable = GameData.Instance.PlayerData.IsRunesEnabled;
		}
	}

	protected override void OnGui3DRefresh()
	{
		teamScreen.heroList.SmoothCameraPositionTo(2f, 0.45f);
	}
	#endregion

	#region Transitions
	protected override void OnShowTransitionsEnd(bool refresh)
	{
		// Hides the other heroes only if this screen is still the current state when its show
		// transition ends, so leaving quickly does not leave them hidden.
		if (MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState == GUI_NAME)
			teamScreen.heroList.ShowOnlySelectedHero = true;
	}
	#endregion

	private void OnBackButtonClick()
	{
		// The list is refreshed and all heroes are shown again before the back transition runs.
		teamScreen.UpdateHeroesList(SortingHeroesTypes.None);
		teamScreen.heroList.ShowOnlySelectedHero = false;
		MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.ExecuteTransition("Back");
	}
	
	private void OnTestInBattleButtonClick()
	{
		// teams gets one list holding a single HeroData(-1) with avatar "dummy-blue", while
		// humansTeam holds only the hero on display.
		List<List<HeroData>> teams = new List<List<HeroData>>();
		
		List<HeroData> humansTeam = new List<HeroData>();
		humansTeam.Add(heroView.Hero);
		teams.Add(new List<HeroData>());
		teams[0].Add(new HeroData(-1));
		teams[0][0].SetAvatarId("dummy-blue");
		MonoBehaviorSingleton<HeroFactory>.Instance.RandomizeDummyId();

		GameBattleModeFactory.CreateDummyBattle(teams, humansTeam, OnDummyBattleCreated);
	}

	private void OnDummyBattleCreated(bool res, GameBattleMode battleMode)
	{
		// On failure the callback simply returns and no battle starts.
		if (!res)
		{
			return;
		}

		MonoBehaviorSingleton<GameLogic>.Instance.PlayBattleMode(battleMode, true);
	}

	#region Hero Switch
	public void Update()
	{
		// Checked every frame: the test button shows only for a usable hero and only while the
		// Gear tab is not visible.
		testInBattleButton.gameObject.SetActive(this.HeroView.Hero.IsUsable && !GetTab(TeamHeroInfoTabIndex.Gear).gameObject.activeInHierarchy);
		
		if (GetInputDown())
		{
			Vector2 mousePos = GetInputPos();
			
			// A swipe starts only when the press lands inside swipeAreaRect, tested with the
			// camera of that rect's parent canvas.
			if (RectTransformUtility.RectangleContainsScreenPoint(swipeAreaRect, mousePos, MonoBehaviorSingleton<GUI3DManager>.Instance.GetParentCanvasCamera(swipeAreaRect.gameObject)))
			{
				StartSwipe();
			}
		}
		
		if (swiping)
		{
			if (GetInputUp())
			{
				Vector2 mousePos = GetInputPos();
				
				// Example: a press at x=400 and release at x=320 give dist=-80, which is beyond
				// 50, so a left drag selects the next hero and a right drag the previous one. A
				// release within 50 units does nothing.
				float dist = mousePos.x - startPos.x;
				if (Mathf.Abs(dist) > swipeThreshold)
				{
					if (dist < 0)
					{
						SwitchToNextHero();
					}
					else
					{
						SwitchToPreviousHero();
					}
				}

				swiping = false;
			}

			// Runs on unscaled time, so it still advances when the time scale is zero. Once 0.5 s
			// pass the swipe is dropped even if the press is still held.
			swipeTimer.Update(Time.unscaledDeltaTime);
			if (swipeTimer.Finished)
			{
				swiping = false;
			}
		}
	}

	/// <summary>
	/// Finds the current view by reference. Nothing happens when it is the last entry or is not in
	/// the list.
	/// </summary>
	public void SwitchToNextHero()
	{
		List<HeroView> views = teamScreen.heroList.HeroesViews;
		for (int i = 0; i < views.Count; i++)
		{
			if (views[i] == heroView)
			{
				if (i >= teamScreen.heroList.HeroesViews.Count - 1)
				{
					return;
				}

				SwitchToHero(views[i+1]);
				return;
			}
		}
	}
	
	/// <summary>
	/// Mirror of SwitchToNextHero; nothing happens at the first entry or when the view is not
	/// found.
	/// </summary>
	public void SwitchToPreviousHero()
	{
		List<HeroView> views = teamScreen.heroList.HeroesViews;
		for (int i = 0; i < views.Count; i++)
		{
			if (views[i] == heroView)
			{
				if (i == 0)
				{
					return;
				}
				
				SwitchToHero(views[i-1]);
				return;
			}
		}
	}
	
	/// <summary>
	/// The parameter shadows the field, so this.heroView is the one updated.
	/// </summary>
	public void SwitchToHero(HeroView heroView)
	{
		teamScreen.heroList.SelectHero(heroView);
		this.heroView = heroView;
		
		teamScreen.heroList.SmoothCameraPositionTo(2f, 0.45f);
		
		// Tab availability is recomputed before the current tab's interactable flag is read; if
		// that tab is no longer allowed for the new hero, PowerUp is shown instead.
		UpdateTogglesAvailability();
		TeamHeroInfoTab tab = GetTab(tabIndex);
		if (tab.toggle.interactable)
		{
			// Shown directly because its toggle is already on, and re-setting it would raise no
			// event.
			tab.Show(heroView.Hero, this);
		}
		else
		{
			ShowTab(TeamHeroInfoTabIndex.PowerUp);
		}

		UpdateNotificationIcons();
		((TeamHeroInfoRuneTab)GetTab(TeamHeroInfoTabIndex.Gear)).CheckIfRunesMaxed();
		UpdateSwitchArrowVisibility();
	}

	public void StartSwipe()
	{
		swiping = true;
		startPos = GetInputPos();
		swipeTimer.Reset();
	}

	/// <summary>
	/// On Android and iOS this returns the first touch, falling back to the mouse position when
	/// there are no touches.
	/// </summary>
	public Vector2 GetInputPos()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Input.touchCount > 0)
			{
				return Input.touches[0].position;
			}
		}

		return Input.mousePosition;
	}

	public bool GetInputUp()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// A touch counts as released when the first touch Ended or was Canceled; with no
			// touches this is false.
			return (Input.touchCount == 0) ? false : (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) ? true : false;
		}

		return Input.GetMouseButtonUp(0);
	}

	public bool GetInputDown()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return (Input.touchCount == 0) ? false : (Input.GetTouch(0).phase == TouchPhase.Began) ? true : false;
		}
		
		return Input.GetMouseButtonDown(0);
	}

	public void UpdateSwitchArrowVisibility()
	{
		// Expects a non-empty hero list. The previous arrow hides at the first hero and the next
		// arrow at the last, so a one-hero list hides both.
		if (teamScreen.heroList.HeroesViews[0] == heroView)
		{
			prevHeroButton.gameObject.SetActive(false);
		}
		else
		{
			prevHeroButton.gameObject.SetActive(true);
		}

		if (teamScreen.heroList.HeroesViews[teamScreen.heroList.HeroesViews.Count-1] == heroView)
		{
			nextHeroButton.gameObject.SetActive(false);
		}
		else
		{
			nextHeroButton.gameObject.SetActive(true);
		}
	}
	#endregion
}
