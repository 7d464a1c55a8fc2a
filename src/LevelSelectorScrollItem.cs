/*
 * Fills one battle row: locked or unlocked layout and interactivity, a clear or ready marker,
 * energy cost, name, and a pooled portrait of the most notable enemy in the last wave. The power
 * rating adds up every hero's rating across all waves, measured against the player's squad. The
 * weakness layout follows the shown enemy's faction.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectorScrollItem : GUI3DScrollListItem<SinglePlayerEntry>
{

	public HeroGUI heroGUIPrefab;
	public GameObject enemyBossContainer;
	public GUI3DText battleTitleText;
	public GUI3DText battleEnergyCostText;
	public GUI3DText enemyPowerRatingText;
	public GUI3DLayout layout;
	public GUI3DLayout weaknessLayout;

	private PoolGameObject enemyHeroGUI;
	public GameObject clearTxt;
	public GameObject readyTxT;

	#region implemented abstract members of GUI3DScrollListItem

	protected override void OnInit () {
		if(this.dataItem.Unlocked) {
			// readyTxT is toggled only when clearTxt is assigned; the two show won and not won.
			if( clearTxt != null ) {
				this.clearTxt.SetActive( this.dataItem.Won );
				this.readyTxT.SetActive(!this.dataItem.Won);
			}
			this.layout.LoadFromLayout("unlocked");
			this.button.interactable = true;
		} else {
			this.layout.LoadFromLayout("locked");
			this.button.interactable = false;
		}

		this.InitEnemyHero();

		this.battleEnergyCostText.SetTags(this.dataItem.EnergyCost);
		this.battleTitleText.SetTags(this.dataItem.Name);
	}

	private void InitEnemyHero() {
		// The scroll list reuses rows, so any earlier portrait goes back to its pool before a new
		// one is taken.
		if(this.enemyHeroGUI != null) {
			this.enemyHeroGUI.Return();
			this.enemyHeroGUI = null;
		}

		HeroData enemyHero = this.GetBestEnemyHeroToShow();
		if(enemyHero != null) {

			this.enemyHeroGUI = MonoBehaviorSingleton<PoolManager>.Instance.GetPool( this.heroGUIPrefab.name ).Retrieve();
			this.enemyHeroGUI.transform.SetParent(this.enemyBossContainer.transform);
			this.enemyHeroGUI.transform.localRotation = Quaternion.identity;
			this.enemyHeroGUI.transform.localScale = Vector3.one;
			// Anchors, pivot and position at 0.5 and zero put the portrait in the centre of the
			// boss container.
			this.enemyHeroGUI.GetComponent<RectTransform>().anchorMin = 0.5f * Vector2.one;
			this.enemyHeroGUI.GetComponent<RectTransform>().anchorMax = 0.5f * Vector2.one;
			this.enemyHeroGUI.GetComponent<RectTransform>().pivot = 0.5f * Vector2.one;
			this.enemyHeroGUI.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			this.enemyHeroGUI.GetComponent<HeroGUI>().Init(enemyHero, null);

			List<HeroData> battleEnemies = new List<HeroData>();
			for(int i=0; i<this.dataItem.Waves.Length; ++i) {
				battleEnemies.AddRange( this.dataItem.Waves[i].GetHeroes() );
			}

			// Summed as a long over every wave, for example enemies rated 1200, 1500 and 900 give
			// 3600.
			long powerRaging = 0;
			for(int i=0; i<battleEnemies.Count; ++i) {
				powerRaging += battleEnemies[i].GetPowerRating(GameData.Instance.PlayerData.SquadData);
			}
			this.enemyPowerRatingText.SetTags(powerRaging);

			FactionEntry weaknessFaction = enemyHero.Parameters.GetWeaknessFaction();
			// With no weakness faction, the weakness layout is left as it was.
			if(weaknessFaction != null) {
				weaknessLayout.LoadFromLayout(weaknessFaction.Id);
			}
		} else {
			Debug.LogError("Enemy hero is null");
		}
	}

	/// <summary>
	/// Looks only at the last wave. Returns the first boss, otherwise the first hero whose AvatarId
	/// matches MiniBossAvatarId, otherwise the first hero after sorting a copy with
	/// HeroDataQualityComparer. Returns null when the last wave is missing or empty.
	/// </summary>
	private HeroData GetBestEnemyHeroToShow() {
		HeroData[] enemies = null;

		var lastWave = dataItem.Waves[dataItem.Waves.Length-1];
		if(lastWave != null) {
			enemies = lastWave.GetHeroes();
		}

		string preferedHeroToShow = this.dataItem.MiniBossAvatarId;

		// Not enemies
		if(enemies == null || enemies.Length == 0) {
			return null;
		}

		// Boss first
		for(int i=0; i<enemies.Length; ++i) {
			if(enemies[i].Parameters.IsBoss) {
				return enemies[i];
			}
		}

		// Then other imporatant heroes
		if(!string.IsNullOrEmpty(preferedHeroToShow)) {
			for(int i=0; i<enemies.Length; ++i) {
				if(enemies[i].AvatarId == preferedHeroToShow) {
					return enemies[i];
				}
			}
		}

		// Finally, the first hero sorted by quality
		List<HeroData> heroList = new List<HeroData>(enemies);
		heroList.Sort(new HeroDataQualityComparer());
		return heroList[0];
	}

	#endregion
}
