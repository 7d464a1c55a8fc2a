/*
 * Popup that shows one hero's model, stats, XP, level, name and skills. In BattlePrizeFull mode it
 * offers to sell the prize hero or to buy more squad capacity. After a purchase it claims the
 * prize, then shows the reward screen and reopens itself in BattlePrize mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class GenericHeroDataScreen : GenericDataScreen
{
	/// <summary>
	/// Name given to GUI3DManager to activate this popup.
	/// </summary>
	public static string GUI_NAME = "HeroGenericPopUp";
	
	public HeroGUI heroGUIPrefab;
	public GameObject heroGUIContainer;

	public HeroStatGUI[] stats;
	public GUI3DProgressBar xpBar;
	public GUI3DText levelText;
	public GUI3DText heroNameText;
	public SkillButton[] skillButtons;

	public GUI3DLayout infoLayout;
	public GUI3DText zodDescriptionText;

	public Button sellButton;
	public GUI3DText sellAmountText;
	public Button expandButton;
	public GUI3DText expandCostText;

	private HeroData hero;
	private GUI3DTransition transition;
	private PrizeData prizeData;
	/// <summary>
	/// The hero model created by the last init. It is destroyed on the next init so models do not
	/// pile up.
	/// </summary>
	private HeroGUI currentHeroGUI;

	protected override void OnAwake()
	{
		base.OnAwake();

		transition = GetComponent<GUI3DTransition>();

		expandButton.onClick.AddListener(OnExpandButton);
		sellButton.onClick.AddListener(OnSellButton);
	}

	public static void Show(GenericDataScreenParameters p)
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME,p);	
	}

	/// <summary>
	/// Convenience overload for showing a hero with the Default layout and no prize.
	/// </summary>
	public static void Show(HeroData hero)
	{
		GenericDataScreenParameters p = new GenericDataScreenParameters();
		p.hero = hero;
		p.mode = GenericDataScreenMode.Default;
		MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME,p);	
	}

	protected override void OnGui3DInit (GenericDataScreenParameters parameters)
	{
		base.OnGui3DInit (parameters);

		hero = parameters.hero;
		prizeData = parameters.prize;
		if (currentHeroGUI != null)
		{
			Destroy(currentHeroGUI.gameObject);
		}
		HeroGUI heroGUI = Instantiate<HeroGUI>(heroGUIPrefab).GetComponent<HeroGUI>();
		currentHeroGUI = heroGUI;
		heroGUI.transform.SetParent(heroGUIContainer.transform);
		heroGUI.transform.localRotation = Quaternion.identity;
		heroGUI.transform.localScale = Vector3.one;
		// Centers the model in its container, with anchors and pivot at 0.5 and position zero.
		heroGUI.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
		heroGUI.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
		heroGUI.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
		heroGUI.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		heroGUI.Init(hero, null);
		
		ShowStats();

		// Progress is a percentage. For example, Xp 50 with NextLevelXp 200 gives 25.
		xpBar.progress = (((float)hero.Xp) / ((float)hero.ParametersLevel.NextLevelXp)) * 100;

		// Levels are shown from 1. For example, Level 0 of MaxLevel 9 shows as 1 and 10.
		levelText.SetTags(hero.Level + 1, hero.MaxLevel + 1);
		
		heroNameText.SetTags(hero.Parameters.NameLocalizable);

		List<SkillEntry> skillsList = hero.Parameters.AllSkills;
		// There is one button per skill. Buttons beyond the number of skills are hidden.
		for (int i = 0; i < skillButtons.Length; i++)
		{
			if (i < skillsList.Count)
			{
				skillButtons[i].Show(skillsList[i], hero, null, OnSkillButtonPointerDown);
			}
			else
			{
				skillButtons[i].Hide();
			}
		}

		if (parameters.mode == GenericDataScreenMode.BattlePrizeFull)
		{
			infoLayout.LoadFromLayout("HeroSlotsFull");

			sellAmountText.SetTags(hero.SellPrice);

			SquadData squadData = GameData.Instance.PlayerData.SquadData;

			// Finds the capacity level that fits one more hero. A result of -1 means no level can,
			// so the expand button is hidden.
			int nLevel =
				MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetLevelNeededForCapacity(squadData.Heroes.Count + 1);
			if (nLevel == -1)
			{
				expandButton.gameObject.SetActive(false);
			}
			else
			{
				// The cost in gems to go from the current capacity level to the level needed.
				expandCostText.SetTags(
					MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetGemsCostToUpgradeToLevel(squadData.CapacityLevel, nLevel));
				expandButton.gameObject.SetActive(true);
			}


		}
		else
		{
			// Heroes with a sacrifice type use the ZodHeads layout, and their description key is
			// built from BaseAvatarId.
			if (hero.Parameters.SacrificeType != SacrificeType.None)
			{
				infoLayout.LoadFromLayout("ZodHeads");

				zodDescriptionText.SetTags(
					new GUI3DLocalizationTextProxy("Avatars", hero.Parameters.BaseAvatarId + "_DESCRIPTION") 
				);
			}
			else
			{
				infoLayout.LoadFromLayout("Default");
			}

		}
		
	}

	private void ShowStats()
	{
		for (int i = 0; i < stats.Length; i++)
		{
			stats[i].Show(hero, hero.Squad, 0, 0, false);
		}
	}
	protected override void Hide()
	{
		this.transition.StartOutroTransition();
	}

	/// <summary>
	/// Finds the button whose Skill is this exact object. If several match, the last one wins. If
	/// none match, no tooltip is shown.
	/// </summary>
	private void OnSkillButtonPointerDown(SkillEntry skill)
	{
		RectTransform button = null;
		for (int i = 0; i < this.skillButtons.Length; i++)
		{
			if (object.ReferenceEquals(this.skillButtons[i].Skill, skill))
			{
				button = this.skillButtons[i].GetComponent<RectTransform>();
			}
		}
		if (button == null)
		{
			return;
		}
		TooltipScreen.Show(button, TooltipPosition.Above, Vector2.zero, skill.GetNiceDescription(this.hero.GetSkillLevel(skill.Id)), skill.NameLocalizable.ToString(), false);
	}

	private void OnExpandButton()
	{
		SquadData squadData = GameData.Instance.PlayerData.SquadData;

		// Computes the needed level again from the squad as it is now.
		int nLevel = MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetLevelNeededForCapacity(squadData.Heroes.Count + 1);

		if (nLevel == -1)
		{
			return; //shouldn't happen
		}

		int cost = MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetGemsCostToUpgradeToLevel(squadData.CapacityLevel, nLevel);
		// If there are not enough gems, the gem purchase popup opens and nothing is bought.
		if (GameData.Instance.PlayerData.ValidatePrice(new PriceData(0, cost)) == false)
		{
			GetCurrencyPopup.ShowForGems();
			return;
		}
		// Sends one level-up request for each level. For example, going from capacity level 2 to
		// level 4 sends two requests.
		for (int i = squadData.CapacityLevel; i < nLevel; i++)
		{
			MonoBehaviorSingleton<GameServer>.Instance.SquadCapacityLevelUp();
		}

		if(prizeData != null)
		{
			MonoBehaviorSingleton<GameServer>.Instance.ClaimPendingPrize(prizeData,MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
		}

		// Hands the close callback to the reopened screen and clears it here, so it runs only when
		// that screen closes.
		GenericDataScreenParameters p = new GenericDataScreenParameters();
		p.onCloseCallback = this.onCloseCallback;
		this.onCloseCallback = null;
		p.hero = this.hero;
		p.mode = GenericDataScreenMode.BattlePrize;

		// Closes this popup and any open reward screen, then shows the reward screen again. When
		// the reward screen finishes, it reopens this hero in BattlePrize mode.
		this.Hide();
		RewardScreen.Hide();

		RewardScreen.Show(() =>
			{
				Show(p);
			}
		);
	}

	/// <summary>
	/// Sells the pending prize if there is one, then closes the popup the usual way, which runs the
	/// close callback.
	/// </summary>
	private void OnSellButton()
	{
		if (prizeData !=null)
		{
			MonoBehaviorSingleton<GameServer>.Instance.SellPendingPrize(prizeData,MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
		}

		OnCloseButton();
	}

}
