/*
 * Shows a pop-up describing one rune and lets the player equip, unequip, power up or sell it.
 * Callers open it through the static ShowForInventory or Show, which pass a
 * GenericDataScreenParameters to the GUI3DManager under GUI_NAME. OnGui3DInit then copies the
 * hero, rune and callbacks into fields and fills the icon, stat rows, set texts and buttons. The
 * button handlers read those fields, so they act on whichever rune the latest init supplied.
 * Equipping over an occupied slot, unequipping and selling each ask for confirmation first; on Yes
 * the handler calls GameServer, runs the caller's callback where one exists, and closes the
 * screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GenericRuneDataScreen : GenericDataScreen
{
	/// <summary>
	/// Both static Show methods pass this name to GUI3DManager to find and activate the screen.
	/// </summary>
	public static string GUI_NAME = "RuneGenericPopUp";

	public GUI3DText runeNameText;

	public GameObject runeGUIContainer;

	public GameObject runeGUIPrefab;

	/// <summary>
	/// Fixed set of stat rows: OnGui3DInit fills one row per rune stat, in order, and hides the
	/// rest, so a rune with more stats than rows has the extra stats left out.
	/// </summary>
	public RuneStatGUI[] runeStatsGUI;

	public Image runesetBackground;

	public GUI3DText runeSetText;

	public Button equipRuneButton;

	public Button unequipRuneButton;

	public Button upgradeRuneButton;

	public Button sellRuneButton;

	public GUI3DText sellAmountText;

	public GUI3DText runeName;

	public GUI3DText runeLevelText;

	public GUI3DText unequipCostText;

	private Action equipCallback;

	private Action unequipCallback;

	private Action<RuneData> powerupCallback;

	private HeroData hero;

	private RuneData rune;

	/// <summary>
	/// Fetched in OnAwake; Hide plays its outro, so Hide depends on this component being present on
	/// the same GameObject.
	/// </summary>
	private GUI3DTransition transition;

	private RuneGUI currentRuneGUI;

	protected override void OnAwake()
	{
		base.OnAwake();

		// Each button is optional; one that is not assigned is simply not wired to a handler.
		if (this.equipRuneButton != null)
		{
			this.equipRuneButton.onClick.AddListener(new UnityAction(this.OnEquipButton));
		}

		if (this.unequipRuneButton != null)
		{
			this.unequipRuneButton.onClick.AddListener(new UnityAction(this.OnUnequipButton));
		}

		if (this.upgradeRuneButton != null)
		{
			this.upgradeRuneButton.onClick.AddListener(new UnityAction(this.OnPowerUpButton));
		}

		if (this.sellRuneButton != null)
		{
			this.sellRuneButton.onClick.AddListener(new UnityAction(this.OnSellRuneButton));
		}
		
		transition = GetComponent<GUI3DTransition>();
	}

	/// <summary>
	/// RuneInventory mode makes OnGui3DInit show either the equip or the unequip button, depending
	/// on whether the hero already wears this rune.
	/// </summary>
	public static void ShowForInventory(HeroData hero, RuneData rune, Action equipCallback, Action unequipCallback, Action<RuneData> powerupCallback)
	{
		var p = new GenericDataScreenParameters();
		p.hero = hero;
		p.rune = rune;
		p.equipRuneCallback = equipCallback;
		p.unequipRuneCallback = unequipCallback;
		p.powerupRuneCallback = powerupCallback;
		p.mode = GenericDataScreenMode.RuneInventory;

		MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME, (GUI3DScreenParameters) p);
	}

	public static void Show(GenericDataScreenParameters p)
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME, (GUI3DScreenParameters) p);
	}

	/// <summary>
	/// Closes by playing the outro transition rather than deactivating at once; the equip, unequip
	/// and power-up paths all end here.
	/// </summary>
	protected override void Hide()
    {
    	transition.StartOutroTransition();
	}

	protected override void OnGui3DInit(GenericDataScreenParameters parameters)
	{
		base.OnGui3DInit(parameters);

		this.hero = parameters.hero;
		this.rune = parameters.rune;
		this.equipCallback = parameters.equipRuneCallback;
		this.unequipCallback = parameters.unequipRuneCallback;
		this.powerupCallback = parameters.powerupRuneCallback;

		// A new icon is instantiated on every init and the previous one is removed first.
		if (this.currentRuneGUI != null)
		{
			Destroy(this.currentRuneGUI.gameObject);
		}
		RuneGUI runeGUI = Instantiate(this.runeGUIPrefab).GetComponent<RuneGUI>();
		this.currentRuneGUI = runeGUI;
		runeGUI.transform.SetParent(this.runeGUIContainer.transform);
        runeGUI.transform.localRotation = Quaternion.identity;
        runeGUI.transform.localScale = Vector3.one;
		// Centres the icon in the container by putting anchors and pivot at the middle with a zero
		// offset.
		runeGUI.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
		runeGUI.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
		runeGUI.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
		runeGUI.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		runeGUI.Init(rune, false);

		
		List<RuneStat> runeStats = rune.runeStats;
		
		// Example: with four rows and a rune of two stats, rows 0 and 1 show stats 0 and 1, and
		// rows 2 and 3 are hidden.
		for (int i = 0; i < this.runeStatsGUI.Length; i++)
		{
			if (i >= runeStats.Count)
			{
				this.runeStatsGUI[i].Hide();
			}
			else
			{
				this.runeStatsGUI[i].Show(runeStats[i], rune);
			}
		}

		this.runeNameText.SetTag("SetName", rune.SetParameters.GetName());
		this.runeNameText.SetTag("GearName", MonoBehaviorSingleton<RuneIconFactory>.Instance.GetSlotName(rune.slot));

		this.runeSetText.SetTag("amount", rune.SetParameters.RequiredCount);
		this.runeSetText.SetTag("description", new RuneSetDescriptionProxy(rune.SetParameters));

		this.runesetBackground.color = MonoBehaviorSingleton<RuneIconFactory>.Instance.GetSetColor(rune.SetParameters.Id);

		// The stored level is shown one higher, so a rune at level 0 displays as 1.
		this.runeLevelText.SetTags(rune.level + 1);
		
		// Only RuneInventory toggles the equip and unequip buttons, and only BattlePrize sets the
		// sell price; any other mode leaves both texts and buttons as they were.
		if (parameters.mode == GenericDataScreenMode.RuneInventory)
		{
			if (hero.HasRuneEquipped(rune))
			{
				this.equipRuneButton.gameObject.SetActive(false);
				this.unequipRuneButton.gameObject.SetActive(true);
                // The unequip cost is written only when the unequip button is the one shown.
                this.unequipCostText.SetTags(rune.UnequipPrice);
			}
			else
			{
				this.equipRuneButton.gameObject.SetActive(true);
				this.unequipRuneButton.gameObject.SetActive(false);
			}
		}
		else if (parameters.mode == GenericDataScreenMode.BattlePrize)
		{
			this.sellAmountText.SetTags(rune.SellPrice);

			TutorialEventDispatcher.Dispatch(TutorialEventType.RuneBattleDrop);
		}
	}

	/// <summary>
	/// With no callback nothing happens and the screen stays open.
	/// </summary>
	private void OnPowerUpButton()
	{
		if (this.powerupCallback != null)
		{
			this.powerupCallback(this.rune);

			Hide();
		}
	}

	private void OnEquipButton()
	{
		// If the rune's slot is already taken, equipping waits for the confirmation pop-up;
		// otherwise it goes ahead at once.
		var existingRune = hero.GetEquippedRuneAtSlot(rune.slot);
		if (existingRune != null)
		{
			GUI3DPopupManager.Instance.ShowPopup("ConfirmationPopup", new GUI3DLocalizationTextProxy("ConfirmationPopup", "REPLACE_RUNE", "The existing " + "Gear" + " will be discarded! Are you sure?").ToString(), null, null, OnEquipRunePopupClose, null);
			
		}
		else
		{
			EquipRune();
		}
	}

	/// <summary>
	/// Shared by the direct path and the confirmed path: server call, sound, optional callback,
	/// then close.
	/// </summary>
	private void EquipRune()
	{
		MonoBehaviorSingleton<GameServer>.Instance.EquipRune(this.hero, this.rune);
		MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_EQUIP_GEAR);

		if (this.equipCallback != null)
		{
			this.equipCallback();
		}

		Hide();
	}

	/// <summary>
	/// Any result other than Yes leaves the screen open and nothing equipped.
	/// </summary>
	private void OnEquipRunePopupClose(GUI3DPopup popup, PopupResult res)
	{
		if (res == PopupResult.Yes)
		{
			EquipRune();
		}
	}

	private void OnUnequipButton()
	{
		// Affordability is checked before asking; if the player cannot pay, a gold pop-up opens
		// instead and no confirmation is shown.
		var price = new PriceData(rune.UnequipPrice, 0);
		if (!GameData.Instance.PlayerData.ValidatePrice(price)) 
		{
			GetCurrencyPopup.ShowForGold();
			return;
		}

		var parameters = new UnequipRunePopupParameters();
		parameters.rune = this.rune;
		GUI3DPopupManager.Instance.ShowPopup("UnequipRunePopup", OnUnequipRunePopupClose, parameters);
	}

	private void OnUnequipRunePopupClose(GUI3DPopup popup, PopupResult res)
	{
		if (res == PopupResult.Yes)
		{
			MonoBehaviorSingleton<GameServer>.Instance.UnequipRune(this.hero, this.rune);

			if (this.unequipCallback != null)
			{
				this.unequipCallback();
			}

			Hide();
		}
	}

	private void OnSellRuneButton()
    {
    	// The sell pop-up takes a list, so the single rune is wrapped in one.
    	var runeList = new List<RuneData>(); 
    	runeList.Add(rune);
        SellRunePopup.Show(runeList, SellRunes);
    }

    private void SellRunes(GUI3DPopup popup, PopupResult res)
    {
        if (res == PopupResult.Yes)
        {
            // Sells the rune held in the field, then closes through OnCloseButton rather than
            // Hide.
            var runeList = new List<RuneData>();
            runeList.Add(rune);
            MonoBehaviorSingleton<GameServer>.Instance.SellRunes(runeList);

            OnCloseButton();
        }
    }
}
