/*
 * Shows a grid of every hero marked for the collection, faction-filtered by toggles, with owned
 * heroes at full color and the rest dimmed. OnAwake wires the close button and toggles and builds
 * a pool of tiles under gridParent. The first OnGui3DInit binds one tile per collectable hero,
 * growing the pool if needed, then calls ShowHeroes; later opens only call ShowHeroes. ShowHeroes
 * decides visibility and color per tile and writes the owned and shown counts. Toggle changes
 * re-run the filter and keep at least one faction selectable.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class CollectionScreen : GUI3DScreenWithParameters<GUI3DScreenParameters>
{
	[Serializable]
	public class FactionToggle
	{
		public string factionId;
		public Toggle toggle;
	}

	/// <summary>
	/// Tiles built up front in OnAwake; InitHeroes instantiates more only when the collectable list
	/// is longer than this.
	/// </summary>
	private const int precreateAmount = 167;

	public const string SCREEN_ID = "Collection";

	public Button closeButton;
	public GUI3DText progressionText;
	public FactionToggle[] factionToggles;

	public RectTransform gridParent;
	public HeroGUI heroGUIPrefab;
	
	/// <summary>
	/// Set false on the first OnGui3DInit so InitHeroes binds tiles only once per screen instance.
	/// </summary>
	private bool firstTime = true;
	
	private List<HeroGUI> heroGUIList = new List<HeroGUI>();

	protected override void OnAwake()
	{
		closeButton.onClick.AddListener(Close);
		for (int i=0; i<factionToggles.Length; ++i)
		{
			factionToggles[i].toggle.onValueChanged.AddListener(OnToggleSwitch);
		}

		for (int i=0; i<precreateAmount; ++i)
		{
			HeroGUI newInstance = ((HeroGUI)Instantiate(heroGUIPrefab)).GetComponent<HeroGUI>();
			newInstance.transform.SetParent(gridParent);
			newInstance.transform.localRotation = Quaternion.identity;
			newInstance.transform.localScale = new Vector3(1.25f,1.25f,1f);
			
			RectTransform newInstanceRectTransform = newInstance.GetComponent<RectTransform>();
			newInstanceRectTransform.anchorMin = Vector2.one*0.5f;
			newInstanceRectTransform.anchorMax = Vector2.one*0.5f;
			newInstanceRectTransform.pivot = Vector2.one*0.5f;
			newInstanceRectTransform.anchoredPosition = Vector2.zero;
			heroGUIList.Add(newInstance);
		}
	}
	
	protected override void OnGui3DInit (GUI3DScreenParameters parameters)
	{
		// The first pass passes false to ShowHeroes, so portraits are not refreshed a second time
		// right after binding; later opens refresh them.
		if (firstTime)
		{
			firstTime = false;

			InitHeroes();
			ShowHeroes(false);
		}
		else
		{
			ShowHeroes();
		}
	}
	
	/// <summary>
	/// Walks the avatar master list in order, skipping entries not flagged ShowInCollection, and
	/// binds each remaining entry to the next tile by index. Tiles past the last bound index keep
	/// whatever data they had.
	/// </summary>
	private void InitHeroes()
	{
		List<AvatarEntry> collectableHeroes = MasterList<AvatarMasterList,AvatarEntry>.Instance.Entries;
		int heroGUIIndex = 0;
		for (int i=0; i<collectableHeroes.Count; ++i)
		{
			if (!collectableHeroes[i].ShowInCollection)
				continue;

			HeroData newHero = new HeroData(-1);
			newHero.SetAvatar(collectableHeroes[i]);
			newHero.SetLevel(0);
			newHero.SetQuality(collectableHeroes[i].NaturalQuality);
			HeroGUI newInstance;
			// Grows the pool one tile at a time: with 167 pooled tiles and 170 collectable heroes,
			// the last three are created here.
			if (heroGUIIndex >= heroGUIList.Count)
			{
				newInstance = ((HeroGUI)Instantiate(heroGUIPrefab)).GetComponent<HeroGUI>();
				newInstance.transform.SetParent(gridParent);
				newInstance.transform.localRotation = Quaternion.identity;
				newInstance.transform.localScale = new Vector3(1.25f,1.25f,1f);
				
				RectTransform newInstanceRectTransform = newInstance.GetComponent<RectTransform>();
				newInstanceRectTransform.anchorMin = Vector2.one*0.5f;
				newInstanceRectTransform.anchorMax = Vector2.one*0.5f;
				newInstanceRectTransform.pivot = Vector2.one*0.5f;
				newInstanceRectTransform.anchoredPosition = Vector2.zero;
				
				heroGUIList.Add(newInstance);
				heroGUIIndex++;
			}
			else
			{
				newInstance = heroGUIList[heroGUIIndex];
				heroGUIIndex++;
			}
			
			newInstance.Init(newHero, SelectHero);
		}
	}
	
	public void Close()
	{
		GUI3DManager.Instance.ExecuteTransition("back", null, false, null);
	}

	/// <summary>
	/// Owned status comes from the player's collection avatar ids. A tile is shown only when it has
	/// HeroData and its faction toggle is on; all others are deactivated and not counted.
	/// </summary>
	public void ShowHeroes(bool refreshPortraits=true)
	{
		List<string> heroesAvatar = GameData.Instance.PlayerData.Collection.AvatarIds;
		int unlockedCount = 0;
		int shownCount = 0;
		for (int i=0; i<heroGUIList.Count; ++i)
		{
			HeroGUI currentHero = heroGUIList[i];
			if (currentHero.HeroData != null && IsFactionToggleOn(currentHero.HeroData.Parameters.FactionType))
			{
				currentHero.gameObject.SetActive(true);
				bool unlocked = heroesAvatar.Contains(currentHero.HeroData.AvatarId);
				shownCount++;
				
				if (refreshPortraits)
					currentHero.RefreshPortrait();
				
				if (unlocked)
				{
					unlockedCount++;
					currentHero.SetEnabledColor();
				}
				else
				{
					currentHero.SetDisabledColor();
				}
			}
			else
			{
				currentHero.gameObject.SetActive(false);
			}
		}
		
		// For example, 40 heroes shown with 12 owned gives the tags 12 and 40, in that order.
		progressionText.SetTags(new object[]{unlockedCount,shownCount});
	}

	/// <summary>
	/// The first toggle whose factionId matches decides the result. A faction with no toggle
	/// returns false, so its heroes are never shown.
	/// </summary>
	private bool IsFactionToggleOn(string faction)
	{
		for (int i=0; i<factionToggles.Length; ++i)
		{
			if (factionToggles[i].factionId == faction)
			{
				if (factionToggles[i].toggle.isOn)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The toggleOn argument is ignored; the state is read from all toggles instead.
	/// </summary>
	public void OnToggleSwitch(bool toggleOn)
	{
		ShowHeroes();
		// Moves the grid back to its origin so the filtered list starts from the top.
		gridParent.anchoredPosition = Vector2.zero;
		int counter = 0;
		Toggle offToggle = null;
		for (int i=0; i<factionToggles.Length; ++i)
		{
			if (factionToggles[i].toggle.isOn)
			{
				counter++;
				offToggle = factionToggles[i].toggle;
			}
		}
		// When exactly one toggle is on, it is made non-interactable so the user cannot switch off
		// the last faction. With two or more on, every toggle is unlocked again.
		if (counter == 1)
		{
			offToggle.interactable = false;
		}
		else
		{
			for (int i=0; i<factionToggles.Length; ++i)
			{
				factionToggles[i].toggle.interactable = true;
			}
		}
	}
	
	public void SelectHero(HeroData hero)
	{
		GenericHeroDataScreen.Show(hero);
	}
}
