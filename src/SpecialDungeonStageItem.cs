/*
 * Scroll list row for one battle stage, backed by a single player entry or by dungeon stage data,
 * with the single player entry checked first throughout. OnInit fills the title, energy cost, lock
 * state and clear markers. InitEnemyHero then swaps in a pooled HeroGUI for the featured enemy,
 * sums the power rating of every enemy in every wave, and picks a weakness layout.
 * GetBestEnemyHeroToShow chooses the featured enemy from the last wave only.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpecialDungeonStageItem : GUI3DScrollListItem<SpecialDungeonStageData>
{
    //Configuration
    public HeroGUI heroGUIPrefab;

    //UI references
    public GameObject enemyBossContainer;
    public GUI3DText battleTitleText;
    public GUI3DText battleEnergyCostText;
    public GUI3DText enemyPowerRatingText;
    public GUI3DLayout layout;
    public GUI3DLayout weaknessLayout;

    //Internal
    private PoolGameObject enemyHeroGUI;
    /// <summary>
    /// Optional markers: when clearTxt is unassigned, neither marker is touched, so readyTxT is
    /// only set alongside it.
    /// </summary>
    public GameObject clearTxt, readyTxT;

    protected override void OnInit()
    {
        if (this.dataItem.singlePlayerEntry != null)
            UpdateTitle();
        else if (this.dataItem.dungeonStageData != null)
            UpdateDungeon();
        // Runs on every init, so the pooled hero view from the previous data item is returned
        // before a new one is taken.
        InitEnemyHero();
    }

    private void UpdateTitle()
    {
        var dataItem = this.dataItem.singlePlayerEntry;
        // Locked stages use the locked layout and disable the row's button. The clear and ready
        // markers change only for unlocked stages.
        if (dataItem.Unlocked)
        {
            if (clearTxt != null)
            {
                clearTxt.SetActive(dataItem.Won);
                readyTxT.SetActive(!dataItem.Won);
            }
            this.layout.LoadFromLayout("unlocked");
            this.button.interactable = true;
        }
        else
        {
            this.layout.LoadFromLayout("locked");
            this.button.interactable = false;
        }
        this.battleEnergyCostText.SetTags(dataItem.EnergyCost);

        this.battleTitleText.SetTags(dataItem.Name);
    }

    /// <summary>
    /// Same steps as UpdateTitle for dungeon stages, with EnergyRequirement as the cost.
    /// </summary>
    private void UpdateDungeon()
    {
        var dataItem = this.dataItem.dungeonStageData;
        if (dataItem.Unlocked)
        {
            if (clearTxt != null)
            {
                clearTxt.SetActive(dataItem.Won);
                readyTxT.SetActive(!dataItem.Won);
            }
            this.layout.LoadFromLayout("unlocked");
            this.button.interactable = true;
        }
        else
        {
            this.layout.LoadFromLayout("locked");
            this.button.interactable = false;
        }
        this.battleEnergyCostText.SetTags(dataItem.EnergyRequirement);

        this.battleTitleText.SetTags(dataItem.Name);
    }

    private void InitEnemyHero()
    {
        //Return previous hero
        if (this.enemyHeroGUI != null)
        {
            this.enemyHeroGUI.Return();
            this.enemyHeroGUI = null;
        }

        HeroData heroToShow = GetBestEnemyHeroToShow();

        if (heroToShow != null)
        {
            //Retrieve new hero
            this.enemyHeroGUI = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(this.heroGUIPrefab.name).Retrieve();
            // The pooled view is reparented and reset in rotation and scale, with centred anchors
            // and pivot at zero anchored position, so it sits in the middle of enemyBossContainer.
            this.enemyHeroGUI.transform.SetParent(this.enemyBossContainer.transform);
            this.enemyHeroGUI.transform.localRotation = Quaternion.identity;
            this.enemyHeroGUI.transform.localScale = Vector3.one;
            this.enemyHeroGUI.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
            this.enemyHeroGUI.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
            this.enemyHeroGUI.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
            this.enemyHeroGUI.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            this.enemyHeroGUI.GetComponent<HeroGUI>().Init(heroToShow, null);

            // Show power rating for enemy team
            List<HeroData> enemyLineup = new List<HeroData>();

            // The lineup covers all waves, not only the last wave the featured hero came from.
            if (this.dataItem.singlePlayerEntry != null)
            {
                for (int i = 0; i < this.dataItem.singlePlayerEntry.Waves.Length; i++)
                {
                    enemyLineup.AddRange(this.dataItem.singlePlayerEntry.Waves[i].GetHeroes());
                }
            }
            else if (this.dataItem.dungeonStageData != null)
            {
                for (int i = 0; i < this.dataItem.dungeonStageData.Waves.Count; i++)
                {
                    enemyLineup.AddRange(this.dataItem.dungeonStageData.Waves[i]);
                }
            }

            // Calculate power rating
            long powerRating = 0;
            for (int i = 0; i < enemyLineup.Count; i++)
            {
                // Each rating is computed against the player's current squad data and summed into
                // a long; enemies rated 1200, 1500 and 900 total 3600.
                powerRating += enemyLineup[i].GetPowerRating(GameData.Instance.PlayerData.SquadData);
            }

            this.enemyPowerRatingText.SetTags(powerRating);

            // Show weakness
            FactionEntry weaknessFaction = heroToShow.Parameters.GetWeaknessFaction();
            // With no weakness faction, the weakness layout keeps whatever the previous data item
            // set.
            if (weaknessFaction != null)
            {
                this.weaknessLayout.LoadFromLayout(weaknessFaction.Id);
            }
        }
        else
        {
            Debug.LogError("Enemy hero is null");
        }
    }

    /// <summary>
    /// Looks at the last wave: it returns the first boss, otherwise the first hero whose AvatarId
    /// equals the mini boss id, otherwise the first hero after sorting with
    /// HeroDataQualityComparer. It returns null when there is no data or that wave is empty.
    /// </summary>
    private HeroData GetBestEnemyHeroToShow()
    {
        HeroData[] heroes = null;
        String miniBossAvatar = null;

        if (this.dataItem.singlePlayerEntry != null)
        {
            miniBossAvatar = this.dataItem.singlePlayerEntry.MiniBossAvatarId;
            heroes = this.dataItem.singlePlayerEntry.Waves[this.dataItem.singlePlayerEntry.Waves.Length - 1].GetHeroes();
        }
        else if (this.dataItem.dungeonStageData != null)
        {
            miniBossAvatar = this.dataItem.dungeonStageData.MiniBossAvatarId;
            heroes = this.dataItem.dungeonStageData.Waves[this.dataItem.dungeonStageData.Waves.Count - 1].ToArray();
        }

        if (heroes == null || heroes.Length == 0)
            return null;

        //Boss check
        for (int i = 0; i < heroes.Length; i++)
        {
            if (heroes[i].Parameters.IsBoss)
                return heroes[i];
        }

        //Wave mini boss check
        if (!string.IsNullOrEmpty(miniBossAvatar))
        {
            // Skipped when the mini boss id is null or empty.
            for (int i = 0; i < heroes.Length; i++)
            {
                if (heroes[i].AvatarId == miniBossAvatar)
                    return heroes[i];
            }
        }

        //Quality search
        List<HeroData> tempHeroList = new List<HeroData>(heroes);
        // Sorting a copy leaves the heroes array in its original order.
        tempHeroList.Sort(new HeroDataQualityComparer());

        return tempHeroList[0];
    }
}
