/*
 * Skill tab of the hero info screen: lists the hero's skills as buttons, details the selected one,
 * and lets the player pick another hero to sacrifice to raise that skill. Showing the tab runs
 * RefreshSkills to choose a skill, then RefreshSelectedSkillInfo to load the layout, the sacrifice
 * candidates and the stat bars. The bars go through three states: Show sets them from the current
 * level, picking a sacrifice hero previews the next level, and a successful power-up animates them
 * to it before the info is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class TeamHeroInfoSkillTab : TeamHeroInfoTab
{
	/// <summary>
	/// Index of the selected skill's button, used to pick which container transition plays on
	/// upgrade.
	/// </summary>
	private int skillSelectedNum = -1;
	const string LAYOUT_MAX_LEVEL = "maxLevel";
	const string LAYOUT_NO_REQUIREMENTS = "noRequirements";
	const string LAYOUT_UPGRADE = "upgrade";

	public SkillButton[] skillButtons;

	public GUI3DLayout layout;
	public GUI3DText skillTitle;
	public GUI3DText skillDescription;
	public GUI3DText skillCooldownText;
	public GUI3DText skillNoCooldownText;
	public Button findSacrificeHeroButton;
	public GUI3DText sacrificeRequirementsText;
	public SkillHeroScrollList heroScrollList;
	public GUI3DText sacrificeCostText;
	public HeroGUI sacrificeAvatarGUI;
	public TutorialButton powerUpSkillButton;

	private SkillEntry selectedSkill;
	private HeroData heroToSacrifice;

	public GUI3DGenericTransition[] skillsContainersTransitions;

	public SkillUpgradeBar[] skillBars;

	/// <summary>
	/// Chooses which SkillUpgradeBar call UpdateSkillBars makes: Show, HeroSelected or
	/// SkillUpgraded.
	/// </summary>
	private enum State
	{
		Show,
		Select,
		Upgrade
	}

	public override void Awake()
	{
		base.Awake();
		findSacrificeHeroButton.onClick.AddListener(OnFindSacrificeHeroButtonClick);
		powerUpSkillButton.onClick.AddListener(OnPowerUpButtonClick);
	}

	protected override void OnShow()
	{
		selectedSkill = null;
		for (int i = 0; i < skillButtons.Length; i++)
		{
			skillsContainersTransitions[i].Reset();
		}
		Refresh();
	}

	protected override void OnHide()
	{
		for (int i = 0; i < skillButtons.Length; i++)
		{
			skillButtons[i].Hide();
		}
		heroScrollList.Hide();
	}

	private void Refresh()
	{
		if (hero == null) return;
		RefreshSkills();
		RefreshSelectedSkillInfo();
	}

	private void RefreshSelectedSkillInfo()
	{
		for (int i = 0; i < skillButtons.Length; i++)
		{
			if (selectedSkill != null && skillButtons[i].Skill == selectedSkill)
			{
				skillSelectedNum = i;
				skillButtons[i].OnSelect();
			}
			else
			{
				skillButtons[i].OnDeselect();
			}
		}

		if (selectedSkill == null) return;

		// Levels are 0-based and shown plus one: with MaxLevel 5, level 3 can still upgrade (4 <
		// 5), while level 4 gets the max-level layout.
		bool canUpgrade = hero.GetSkillLevel(selectedSkill.Id) + 1 < selectedSkill.MaxLevel;
		// Candidates share the hero's class or are marked skill-sacrifice-only, and never include
		// the hero itself.
		List<HeroData> heroes = GameData.Instance.PlayerData.SquadData.Heroes.FindAll(x =>
			(x.Parameters.IsSameClass(hero.Parameters) || x.Parameters.SacrificeType == SacrificeType.SkillSacrificeOnly) && x != hero
		);
		bool hasHeroesToSacrifice = heroes.Count > 0;
		if (canUpgrade)
		{
			if (hasHeroesToSacrifice)
			{
				layout.LoadFromLayout(LAYOUT_UPGRADE);
			}
			else
			{
				layout.LoadFromLayout(LAYOUT_NO_REQUIREMENTS);
			}
		} 
		else
		{
			layout.LoadFromLayout(LAYOUT_MAX_LEVEL);
		}
		
		skillTitle.SetTag("skillName", selectedSkill.NameLocalizable);
		skillTitle.SetTag("skillLevel", hero.GetSkillLevel(selectedSkill.Id) + 1);
		skillDescription.SetTags(new SkillDescriptionProxy(selectedSkill, hero.GetSkillLevel(selectedSkill.Id)));
		if (selectedSkill.Cooldown != 0)
		{
			skillCooldownText.gameObject.SetActive(true);
			skillNoCooldownText.gameObject.SetActive(false);
			skillCooldownText.SetTags(selectedSkill.Cooldown);
		}
		else
		{
			skillCooldownText.gameObject.SetActive(false);
			skillNoCooldownText.gameObject.SetActive(true);
		}

		if (canUpgrade)
		{
			HeroData levelUpHero = new HeroData(-1);
			// A throwaway HeroData shows which hero is required, using the non-awakened form when
			// the hero is awakened and has one.
			levelUpHero.SetAvatarId(hero.Parameters.IsAwaken && hero.Parameters.NonAwakenAvatarEntry != null ? hero.Parameters.NonAwakenAvatarEntry.Id : hero.Parameters.Id);
			sacrificeAvatarGUI.Init(levelUpHero, null);
			sacrificeRequirementsText.SetTag("heroName", levelUpHero.Parameters.NameLocalizable);
			sacrificeRequirementsText.SetTag("skillName", selectedSkill.NameLocalizable);
			// Level plus two is the display number of the level the upgrade reaches.
			sacrificeRequirementsText.SetTag("skillLevel", hero.GetSkillLevel(selectedSkill.Id) + 2);
			sacrificeCostText.SetTags(hero.ParametersLevel.SacrificeCost);
			heroScrollList.Init(heroes, OnSacrificeHeroClicked);
		}
		// Any earlier sacrifice choice is dropped, and the power-up button stays disabled until a
		// candidate is clicked.
		heroToSacrifice = null;
		powerUpSkillButton.ManuallyInteractable = false; 

		UpdateSkillBars(State.Show);
	}

	private void OnSacrificeHeroClicked(HeroData heroToSacrifice)
	{
		// Deselec Previous
		if (this.heroToSacrifice != null)
		{
			HeroGUI previousGUI = heroScrollList.GetItemFromDataItem(this.heroToSacrifice);
			if (previousGUI) previousGUI.SetSelected(false);
		}

		this.heroToSacrifice = heroToSacrifice;

		// Select new
		if (this.heroToSacrifice != null)
		{
			HeroGUI newGUI = heroScrollList.GetItemFromDataItem(this.heroToSacrifice);
			if (newGUI) newGUI.SetSelected(true);
		}

		// Enabled even when the click passed null; OnPowerUpButtonClick checks for null itself.
		powerUpSkillButton.ManuallyInteractable = true; 

		UpdateSkillBars(State.Select);
	}

	private void RefreshSkills()
	{
		List<SkillEntry> entries = hero.Parameters.AllSkills;

		for (int i = 0; i < skillButtons.Length; i++)
		{
			if (i < entries.Count)
			{
				skillButtons[i].Show(entries[i], hero, OnSkillButtonClick, null);
			}
			else
			{
				skillButtons[i].Hide();
			}
		}

		// Picks the first skill when none is selected or the selected one isn't among the hero's
		// skills; in every other case, including an empty list, the selection becomes null.
		if ((selectedSkill == null || !entries.Contains(selectedSkill)) && entries.Count > 0)
		{
			selectedSkill = entries[0];
		}
		else
		{
			selectedSkill = null;
		}
	}

	private void OnSkillButtonClick(SkillEntry skill)
	{
		selectedSkill = skill;
		RefreshSelectedSkillInfo();
	}

	private void OnFindSacrificeHeroButtonClick()
	{
	}

	private void OnPowerUpButtonClick()
	{
		if (hero != null && heroToSacrifice != null && selectedSkill != null)
		{
			// A gold shortfall opens the currency popup; otherwise CanPowerupHeroSkill must pass
			// before the server call, which gets no callback.
			if (!GameData.Instance.PlayerData.ValidatePrice(GameData.Instance.PlayerData.GetHeroSkillPowerupCost(hero, heroToSacrifice, selectedSkill)))
			{
				GetCurrencyPopup.ShowForGold();
			}
			else
			{
				if (GameData.Instance.PlayerData.CanPowerupHeroSkill(hero, heroToSacrifice, selectedSkill))
				{
					MonoBehaviorSingleton<GameServer>.Instance.PowerupHeroSkill(hero, heroToSacrifice, selectedSkill, null);
					// Bars are told to animate before the info refresh: SkillUpgraded sets
					// updateLevelBar, so the Show calls inside RefreshSelectedSkillInfo leave the
					// running fill alone instead of snapping it.
					UpdateSkillBars(State.Upgrade);
					RefreshSelectedSkillInfo();
					this.infoScreen.UpdateNotificationIcons();
				}
			}
		}
	}

	private void UpdateSkillBars(State state)
	{
		string[] skillStats = selectedSkill.GetAllStatsIds();
		
		int nextBarNum = 0;
		
		// Bars are filled in order with levelable stats only; stats beyond the bar count are
		// dropped, and the unused bars are hidden below.
		for (int i = 0; i < skillStats.Length; i++)
		{
			// Do not show non-skill scaled stats (The 6.6 in "Attack increased by 33%. Attack increase dealt increased by 6.6% per skill level.", e.g.)
			if (selectedSkill.IsStatLeveleable(skillStats[i]) && nextBarNum < skillBars.Length)
			{
				switch (state)
				{
					case State.Show:
						skillBars[nextBarNum].Show(hero, selectedSkill, skillStats[i]);
						break;
					case State.Select:
						skillBars[nextBarNum].HeroSelected();
						break;
					case State.Upgrade:
						// Upgrade also replays the selected skill's container transition, once for
						// each bar shown.
						skillsContainersTransitions[skillSelectedNum].StartIntroTransition();
						skillBars[nextBarNum].SkillUpgraded();
						break;
				}
				nextBarNum++;
			}
		}
		
		// Hide rest of bars
		for (int i = nextBarNum; i < skillBars.Length; i++)
		{
			skillBars[i].Hide();
		}
	}
}
