/*
 * Hero info tab where the player feeds other heroes into this hero. Below max level it offers five
 * empty slots that take any other hero for XP. A maxed hero with a next quality gets
 * SameQualityHeroesRequiredToEvolve starred slots, filled only by same-quality heroes, to star up.
 * Otherwise it shows the capped or need-awaken panel. Picking a hero in the list fills the first
 * empty slot, and clicking a filled slot or the same hero again empties it. Each change runs
 * UpdatePowerUp. Confirming sends the request to GameServer and plays a cinematic, and when it
 * ends OnShow rebuilds the tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

public class TeamHeroInfoPowerUpTab : TeamHeroInfoTab
{
    public GUI3DText heroLevelText;
    public GameObject heroXpContainer;
    public HeroPowerUpXpProgressBar heroXpProgressBar;
    public HeroStatGUI[] stats;
    public GameObject heroCappedContainer;
    public GameObject heroNotCappedContainer;

    public GameObject needAwakenContainer;
    public GUI3DText needAwakenText;

    public PowerUpHeroScrollList heroScrollList;

    public TutorialButton powerUpButton;
    public GUI3DText powerUpCostText;

    public RectTransform slotsContainer;

    public GUI3DText personalityText;

    public HeroPowerUpSlotButton heroPowerUpSlotButtonPrefab;

    public GUI3DText powerUpText;

    public GUI3DLayout layout;

    public GUI3DText zodDescriptionText;
    public GUI3DText zodNameText;

    public PowerUpFakeBar powerUpFakeBar;

    private List<HeroPowerUpSlotButton> slotsGUI = new List<HeroPowerUpSlotButton>();

    public override void Awake()
    {
        base.Awake();
        powerUpButton.onClick.AddListener(OnPowerUpButtonClick);
    }

    protected override void OnShow()
    {
        powerUpFakeBar.gameObject.SetActive(false);
        // There are three cases: not maxed (XP power-up), maxed with a next quality (star-up), and
        // maxed with no next quality (capped or needs awakening).
        if (hero.IsMaxed == false || hero.HasNextQuality == true)
        {
            heroCappedContainer.SetActive(false);
            heroNotCappedContainer.SetActive(true);
            needAwakenContainer.SetActive(false);
            if (hero.IsMaxed == false)
            {
                // Every squad hero except this one can be fed for XP.
                heroScrollList.Init(GameData.Instance.PlayerData.SquadData.Heroes.FindAll(x => x != hero), OnSelectHeroClicked);
                ShowSlots(5, 0);
            }
            else
            {
                heroScrollList.Init(GameData.Instance.PlayerData.SquadData.Heroes.FindAll(x => x != hero && x.Quality == hero.Quality), OnSelectHeroClicked);
                // Stars are quality plus one, so the slots load their rank-up layout. Only
                // same-quality heroes are listed.
                ShowSlots(hero.SameQualityHeroesRequiredToEvolve, ((int)hero.Quality) + 1);
            }
            UpdatePowerUp();
        }
        else
        {
            // At MaxNonAwakenQuality the hero must be awakened to go further, so that panel
            // replaces the capped one. The text shows quality plus two.
            if (hero.Quality == GameConstants.MaxNonAwakenQuality)
            {
                heroCappedContainer.SetActive(false);
                heroNotCappedContainer.SetActive(false);
                needAwakenContainer.SetActive(true);
                needAwakenText.SetTags((int)GameConstants.MaxNonAwakenQuality + 2);
            }
            else
            {
                heroCappedContainer.SetActive(true);
                heroNotCappedContainer.SetActive(false);
                needAwakenContainer.SetActive(false);
            }
            ShowStats(0, 0);
        }
        personalityText.SetTags(new GUI3DLocalizationTextProxy("Personality", hero.PersonalityParameters.Name));
        // forceReload makes the bar start again from the hero's stored level and XP, which matters
        // after a power-up changes them.
        ShowXpLevelUpgrade(0, true);
        if (hero.Parameters.SacrificeType != SacrificeType.None)
        {
            layout.LoadFromLayout("ZodHeads");
            zodNameText.SetTags(hero.Parameters.NameLocalizable);
            zodDescriptionText.SetTags(new GUI3DLocalizationTextProxy("Avatars", hero.Parameters.BaseAvatarId + "_DESCRIPTION"));
        }
        else
        {
            layout.LoadFromLayout("Default");
        }
    }

    protected override void OnHide()
    {
        for (int i = 0; i < slotsGUI.Count; i++)
        {
            // Slots go back to the pool, so the next OnShow builds a fresh set.
            slotsGUI[i].GetComponent<PoolGameObject>().Return();
        }

        slotsGUI.Clear();
        heroScrollList.Hide();
    }

    private void ShowXpLevelUpgrade(int wonXp, bool forceReload = false)
    {
        heroXpContainer.SetActive(true);
        heroXpProgressBar.Show(hero, wonXp, forceReload);
    }

    private void ShowQualityUpgrade(bool upgrade)
    {
        heroXpContainer.SetActive(false);

        if (upgrade)
        {
            heroLevelText.SetTags(1, MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(hero.Quality + 1) + 1);
        }
        else
        {
            heroLevelText.SetTags(hero.Level + 1, MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(hero.Quality) + 1);
        }
    }

    /// <summary>
    /// Returns all current slots, retrieves count new ones and starts each one empty with the given
    /// stars. The button stays disabled until UpdatePowerUp finds a valid selection.
    /// </summary>
    private void ShowSlots(int count, int stars)
    {
        for (int i = 0; i < slotsGUI.Count; i++)
        {
            slotsGUI[i].GetComponent<PoolGameObject>().Return();
        }

        slotsGUI.Clear();
        for (int i = 0; i < count; i++)
        {
            HeroPowerUpSlotButton slot = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(heroPowerUpSlotButtonPrefab.gameObject.name).Retrieve().GetComponent<HeroPowerUpSlotButton>();
            slot.transform.SetParent(slotsContainer);
            slot.transform.localScale = Vector3.one;
            slot.Init(null, stars, OnHeroSlotClicked);
            slotsGUI.Add(slot);
        }

        powerUpButton.ManuallyInteractable = false;
    }

    /// <summary>
    /// A hero already in a slot is toggled out. Otherwise it fills the first empty slot. If every
    /// slot is full, nothing changes and the list item stays unselected.
    /// </summary>
    private void OnSelectHeroClicked(HeroData hero)
    {
        if (slotsGUI.Find(x => x.Hero == hero) != null)
        {
            OnHeroSlotClicked(hero);
            return;
        }

        HeroGUI heroGUI = heroScrollList.GetItemFromDataItem(hero);

        for (int i = 0; i < slotsGUI.Count; i++)
        {
			if (slotsGUI[i].Hero == null)
			{
                slotsGUI[i].Init(hero, slotsGUI[i].Stars, OnHeroSlotClicked);
                heroGUI.SetSelected(true);
                UpdatePowerUp();
                break;
			}
        }
    }

    /// <summary>
    /// An empty slot's own button passes null and does nothing. A filled slot is emptied by calling
    /// its OnDisable, which starts it empty again with the same stars and callback.
    /// </summary>
    private void OnHeroSlotClicked(HeroData hero)
	{
		if (hero != null)
		{
            HeroGUI heroGUI = heroScrollList.GetItemFromDataItem(hero);
            if (heroGUI)
            {
                heroGUI.SetSelected(false);
            }
            for (int i = 0; i < slotsGUI.Count; i++)
            {
                if (slotsGUI[i].Hero == hero)
                {
                    slotsGUI[i].OnDisable();
                    break;
                }
            }
            UpdatePowerUp();
        }
    }

    private void ShowStats(int levelDelta, int qualityDelta)
    {
        for (int i = 0; i < stats.Length; i++)
        {
            stats[i].Show(hero, hero.Squad, levelDelta, qualityDelta, false);
        }
    }

    private void UpdatePowerUp()
    {
        // The source heroes are the filled slots, in slot order.
        var sourceHeroes = slotsGUI.FindAll(x => x.Hero != null).ConvertAll(x => x.Hero).ToArray();
        var powerUpCost = GameData.Instance.PlayerData.GetHeroPowerupCost(sourceHeroes);
        powerUpCostText.SetTags(powerUpCost.Gold);
        // A star-up needs a set that CanEvolveFromHeroes accepts, while an XP power-up needs at
        // least one source hero.
        powerUpButton.ManuallyInteractable =
            (hero.IsMaxed && hero.CanEvolveFromHeroes(sourceHeroes)) ||
            (!hero.IsMaxed && sourceHeroes.Length > 0);

        if (!hero.IsMaxed)
        {
            int newLevel;
            int newXp;
            // CapXpToAdd gives the level the gained XP reaches, and the stats show the difference.
            // Going from level 4 to level 7 previews +3.
            hero.CapXpToAdd(hero.GetPowerupXp(sourceHeroes), out newLevel, out newXp);
            ShowStats(newLevel - hero.Level, 0);
            // Without forceReload, the bar animates from the delta shown now toward the new XP
            // total.
            ShowXpLevelUpgrade(hero.GetPowerupXp(sourceHeroes));
            powerUpText.SetTags(new GUI3DLocalizationTextProxy("TeamHeroInfo", "BTN_POWERUP_LABEL", "POWER UP"));
        }
        else if (hero.HasNextQuality == true)
        {
            powerUpText.SetTags(new GUI3DLocalizationTextProxy("TeamHeroInfo", "BTN_STARUP_LABEL", "STAR UP"));
            if (hero.CanEvolveFromHeroes(sourceHeroes))
            {
                // After star-up the level returns to its first value, so the level delta here is
                // the negative of the current level.
                ShowStats(-hero.Level, 1);
                ShowQualityUpgrade(true);
            } else
            {
                ShowStats(0, 0);
                ShowQualityUpgrade(false);
            }
        }
        else
        {
            // A maxed hero with no next quality gets no preview: the stats show no change and the
            // XP delta is zero.
            powerUpText.SetTags(new GUI3DLocalizationTextProxy("TeamHeroInfo", "BTN_STARUP_LABEL", "STAR UP"));
            ShowStats(0, 0);
            ShowXpLevelUpgrade(0);
        }
    }

    private void OnPowerUpButtonClick()
    {
        var sourceHeroes = slotsGUI.FindAll(x => x.Hero != null).ConvertAll(x => x.Hero).ToArray();
        PowerUpConfirmationPopup.Show(hero, sourceHeroes, OnPowerUpHeroConfirm);
    }

    /// <summary>
    /// A star-up changes quality and slot rules, so the whole tab is rebuilt.
    /// </summary>
    private void OnStarUpCinematicEnded()
    {
        OnShow();
    }

    private void OnPowerUpCinematicEnded()
    {
        OnShow();
        // The fill is Xp / NextLevelXp as a fraction, so 50 of 200 gives 0.25. It uses the hero's
        // level and XP at the moment the cinematic ends.
        powerUpFakeBar.InitTransition(hero.Level, hero.MaxLevel, hero.Xp * 100f / hero.ParametersLevel.NextLevelXp / 100f);
        infoScreen.UpdateNotificationIcons();
    }

    private void OnPowerUpHeroConfirm(GUI3DPopup popup, PopupResult res)
    {
        if (res == PopupResult.Yes)
        {
			var sourceHeroes = slotsGUI.FindAll(x => x.Hero != null).ConvertAll(x => x.Hero).ToArray();

			// A hero that is not maxed gets an XP power-up. A maxed hero gets a star-up only when
			// it has a next quality and the sources allow evolving. If the player can't power up
			// the hero, the gold popup opens instead.
			if (!hero.IsMaxed)
			{
				if (GameData.Instance.PlayerData.CanPowerupHero(hero, sourceHeroes))
				{
                    // This snapshot of the hero is taken before the server call, so the cinematic
                    // can show before and after.
                    HeroData originalHero = new HeroData(-1);
                    originalHero.SetAvatarId(hero.AvatarId);
                    originalHero.SetLevel(hero.Level);
                    originalHero.SetQuality(hero.Quality);
                    originalHero.SetXp(hero.Xp);
                    MonoBehaviorSingleton<GameServer>.Instance.PowerupHero(hero, sourceHeroes, false);
                    HeroProgressionCinematic.Show(hero, HeroProgressionCinematic.ProgressionType.SACRIFICE, sourceHeroes, originalHero, OnPowerUpCinematicEnded);
                }
				else
				{
					GetCurrencyPopup.ShowForGold();
				}
			}
			else if (hero.HasNextQuality && hero.CanEvolveFromHeroes(sourceHeroes))
			{
				if (GameData.Instance.PlayerData.CanPowerupHero(hero, sourceHeroes))
				{
                    MonoBehaviorSingleton<GameServer>.Instance.PowerupHero(hero, sourceHeroes, true);
                    HeroProgressionCinematic.Show(hero, HeroProgressionCinematic.ProgressionType.RANK_UP, OnStarUpCinematicEnded);
                }
				else
				{
					GetCurrencyPopup.ShowForGold();
                }
            }
        }
    }
}
