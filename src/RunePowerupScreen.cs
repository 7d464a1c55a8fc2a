/*
 * Screen for powering up one rune with gold, with an optional lucky stone that raises the shown
 * success chance. Refresh fills in the name, next level, cost, rune view and one stat bar per
 * stat, then the chance. A powerup opens GearUpgradeCinematic, sends the request through
 * GameServer with the chosen stone and sets waitingServer, which blocks closing and further
 * powerups until OnPowerupFinished runs. That callback hands the outcome to the cinematic and, on
 * success, refreshes the screen for the new level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class RunePowerupParameters : GUI3DScreenParameters
{
	public RuneData rune;
}

public class RunePowerupScreen : GUI3DScreenWithParameters<RunePowerupParameters>
{
	public Button goldPowerupButton;
	public Button closeButton;
	public GUI3DText goldCostText;
	public RuneGUI runeGUI;
	public GUI3DText runeNameText;
	public GUI3DText runeLevelText;
	public RunePowerupStatBar[] statBars;
	public Button luckyStoneOpenInfoButton;
	public Button luckyStoneInfo;
	public Button openLuckyStonesButton;
	public GameObject luckyStonesPopup;
	public LuckyStoneScrollList luckyStonesScrollList;
	public Image currentLuckyStoneImage;
	public Button closeLuckyStonesButton;
	public GUI3DText upgradeChanceText;
	public GameObject upgradeChanceContainer;

	private RuneData rune;
	private GUI3DPopup gearUpgradeCinematic;
	/// <summary>
	/// Set while a powerup request is out; OnPowerupFinished resets it whatever the result.
	/// </summary>
	private bool waitingServer = false;
	public static string GUI_NAME = "GearUpgrade";
	private LuckyStoneEntry currentLuckyStone;

	protected override void OnAwake()
	{
		goldPowerupButton.onClick.AddListener(OnPowerupButton);
		closeButton.onClick.AddListener(OnCloseButton);
		luckyStoneOpenInfoButton.onClick.AddListener(OnLuckyStoneInfoButton);
		luckyStoneInfo.onClick.AddListener(OnLuckyStoneInfoButton);
		openLuckyStonesButton.onClick.AddListener(OnOpenLuckyStonesButton);
		closeLuckyStonesButton.onClick.AddListener(OnCloseLuckyStonesButton);
	}

	protected override void OnGui3DInit(RunePowerupParameters parameters)
	{
		this.rune = parameters.rune;

		Refresh();
	}

	public void Refresh()
	{
		// Any chosen lucky stone is dropped on every refresh, including the one after a successful
		// powerup.
		SetCurrentLuckyStone(null);
		luckyStoneInfo.gameObject.SetActive(false);
		luckyStonesPopup.SetActive(false);

		runeNameText.SetTag("SetName", rune.SetParameters.GetName());
		runeNameText.SetTag("GearName", RuneIconFactory.Instance.GetSlotName(rune.slot));

		// Shows the level the rune would reach, one above its current level.
		runeLevelText.SetTags(rune.level + 1);
		goldCostText.SetTags(rune.RuneLevelParameters.CostGold);

		runeGUI.Init(rune);

		List<RuneStat> stats = rune.runeStats;
		// Bars past the existing stats show at most one "new stat" slot. With 3 stats, 5 bars and
		// a new stat due at the next level, bar 3 shows as new and bar 4 is hidden; without the
		// new stat both are hidden.
		bool willGainNewStatIfPossible = rune.WillGainNewStatAtLevel(rune.level + 1);
		bool newStatShown = false;

		for (int i = 0; i < statBars.Length; i++)
		{
			if (i >= stats.Count)
			{
				if (willGainNewStatIfPossible && !newStatShown)
				{
					statBars[i].ShowAsNewStat();
					newStatShown = true;
				}
				else
				{
					statBars[i].Hide();
				}

				continue;
			}

			RuneStat stat = stats[i];
			// Prefix stats are drawn without the upgrade marker; only Secondary stats ask the rune
			// whether they upgrade at the next level.
			if (stat.type == RuneStatType.Main)
			{
				statBars[i].ShowMainStat(rune);
			}
			else if (stat.type == RuneStatType.Prefix)
			{
				statBars[i].ShowSecondaryStat(stat, false);
			}
			else if (stat.type == RuneStatType.Secondary)
			{
				statBars[i].ShowSecondaryStat(stat, rune.WillRuneStatUpgradeOnNextLevel(stat));
			}
		}

		UpdateUpgradeChance();
	}

	void UpdateUpgradeChance()
	{
		// At max level the chance panel is hidden.
		if (rune.IsMaxLevel)
		{
			upgradeChanceContainer.SetActive(false);
		}
		else
		{
			upgradeChanceContainer.SetActive(true);
			// Base chance plus the stone's bonus, capped at 100: a base of 80 with a bonus of 30
			// shows 100.
			int upgradeChance = rune.RuneLevelParameters.PowerupChance;
			if (currentLuckyStone != null)
			{
				upgradeChance += currentLuckyStone.AdditionalChance;
			}
			if (upgradeChance > 100)
			{
				upgradeChance = 100;
			}
			upgradeChanceText.SetTags(upgradeChance);
		}
	}

	void OnCloseButton()
	{
		if (waitingServer)
		{
			return;
		}

		GUI3DManager.Instance.ExecuteTransition("Back");
	}

	void OnPowerupButton()
	{
		if (waitingServer)
		{
			return;
		}
		PowerupRune();
	}

	void PowerupRune()
	{
		// When the powerup is refused, max level gives a message and an unaffordable gold cost
		// opens the currency popup.
		if (!GameData.Instance.PlayerData.CanPowerupRune(rune))
		{
			if (rune.IsMaxLevel)
			{
				GUI3DPopupManager.Instance.ShowPopup("MessagePopup", "Rune is max level");
			}
			else if (!GameData.Instance.PlayerData.ValidatePrice(new PriceData(rune.RuneLevelParameters.CostGold, 0)))
			{
				GetCurrencyPopup.ShowForGold();
			}
		}
		else
		{
			// The cinematic is opened before the request so it is on screen while waiting; its
			// reference is kept for OnPowerupFinished.
			gearUpgradeCinematic = GUI3DPopupManager.Instance.ShowPopup("GearUpgradeCinematic", new GearUpgradeCinematic.Parameters(rune));
			waitingServer = true;
			GameServer.Instance.PowerupRune(rune, false, currentLuckyStone, OnPowerupFinished);
			// The stone is passed to this one request and then cleared, so the next powerup starts
			// without one.
			SetCurrentLuckyStone(null);
		}
	}

	void OnPowerupFinished(bool res, bool successPowerup)
	{
		waitingServer = false;

		// Only when res is true does the cinematic get the outcome and the notification icons
		// update; the screen is redrawn only on a successful powerup.
		if (res)
		{
			gearUpgradeCinematic.GetComponent<GearUpgradeCinematic>().OnWaitingForServerDone(successPowerup);

			if (successPowerup)
			{
				Refresh();
			}

			TeamHeroInfoScreen.UpdateNotificationIconsIfAvailable();
		}
	}

	void OnLuckyStoneInfoButton()
	{
		luckyStoneInfo.gameObject.SetActive(!luckyStoneInfo.gameObject.activeSelf);
	}

	void OnOpenLuckyStonesButton()
	{
		// Opening the picker clears the current stone and rebuilds the list from all lucky stone
		// entries; pressing again while it is open closes it.
		if (!this.luckyStonesPopup.gameObject.activeSelf)
		{
			SetCurrentLuckyStone(null);
			this.luckyStonesPopup.gameObject.SetActive(true);
			this.luckyStonesScrollList.Init(MasterList<LuckyStonesMasterList, LuckyStoneEntry>.Instance.Entries, OnSelectLuckyStone);
		}
		else
		{
			OnCloseLuckyStonesButton();
		}
	}

	void OnCloseLuckyStonesButton()
	{
		this.luckyStonesPopup.gameObject.SetActive(false);
	}

	void OnSelectLuckyStone(LuckyStoneEntry luckyStoneEntry)
	{
		// Choosing a stone closes the picker and updates the chance.
		this.luckyStonesPopup.gameObject.SetActive(false);

		SetCurrentLuckyStone(luckyStoneEntry);
	}

	void SetCurrentLuckyStone(LuckyStoneEntry luckyStone)
	{
		this.currentLuckyStone = luckyStone;

		if (luckyStone == null)
		{
			this.currentLuckyStoneImage.gameObject.SetActive(false);
		}
		else
		{
			this.currentLuckyStoneImage.gameObject.SetActive(true);
			this.currentLuckyStoneImage.sprite = LuckyStonesIconFactory.Instance.GetIcon(luckyStone.Icon);
		}

		// Every change of stone recomputes the shown chance.
		UpdateUpgradeChance();
	}
}
