/*
 * Draws an IMGUI debug window during dummy battles that lets the player step through avatar ids,
 * levels and quality values, then rebuild the dummy battle with a single hero made from the chosen
 * values. The battle start and end hooks turn the window on and off. The hero selection fields
 * live on this component, so they carry over between battles. Pressing Reset asks the factory for
 * a new dummy battle with the current enemy waves and, on success, surrenders the running battle
 * and restarts with the new one.
 */
using UnityEngine;

using TurnBattleSimulation;
using System.Collections.Generic;

public class BattleDebug : SimulationSafeView
{

	bool battlePlaying = false;
	bool visible;

	/// <summary>
	/// True only when the battle mode at battle start is a dummy mode; both the hero panel and the
	/// cast in ResetDummyBattle depend on this.
	/// </summary>
	bool dummy = false;

	List<string> heroIds;
	string heroAvatarId;
	int heroLevel;
	HeroQuality heroQuality;

	protected override void OnBattleStarted()
	{
		battlePlaying = true;
		dummy = MonoBehaviorSingleton<GameLogic>.Instance.BattleMode is GameBattleModeDummy;

		// create hero list to cycle
		heroIds = MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries.ConvertAll(x => x.Id);
		// Sorting gives the arrows a stable cycle order; a hero id chosen in an earlier battle is
		// kept rather than reset to the first entry.
		heroIds.Sort((a, b) => a.CompareTo(b));
		if (heroAvatarId == null)
		{
			heroAvatarId = heroIds[0];
		}

		// Visibility is read once per battle, so changing the cheat flag mid-battle takes effect
		// only at the next battle start.
		visible = CheatsScreen.showBattleDebug;
	}

	protected override void OnBattleEnded(EntityTeam winner, int turn)
	{
		battlePlaying = false;
	}

	#region Battle debugging

	public void OnGUI()
	{
		if (!visible || !battlePlaying) return;

		DrawRandomDebug();

		if (dummy)
		{
			DrawDummyHeroDebug();
		}
	}

	void DrawRandomDebug()
	{
	}

	void DrawDummyHeroDebug()
	{
		GUILayout.BeginArea(new Rect(10, 10, 350, 600));
		GUILayout.BeginVertical("Dummy Battle", "Window");

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		bool forceRestart = false;

		// hero
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		int heroIdsIndex = heroIds.IndexOf(heroAvatarId);
		int newIndex = heroIdsIndex;
		int maxLen = heroIds.Count;

		if (GUILayout.Button("<<<", GUILayout.Width(100), GUILayout.Height(50)))
		{
			forceRestart = true;
			// Arrows wrap around: with four ids, '<<<' at index 0 moves to 3 and '>>>' at index 3
			// moves to 0.
			newIndex = newIndex - 1 < 0 ? maxLen - 1 : newIndex - 1;
		}

		GUILayout.Label(heroAvatarId, GUILayout.Width(100));

		if (GUILayout.Button(">>>", GUILayout.Width(100), GUILayout.Height(50)))
		{
			forceRestart = true;
			newIndex = newIndex + 1 > maxLen - 1 ? 0 : newIndex + 1;
		}
		heroAvatarId = heroIds[newIndex];

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		// level
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		// Levels are stored zero-based and cycle from 0 to the current quality's max level minus
		// one; the label shows heroLevel + 1.
		int lvIndex = heroLevel;
		int newLvIndex = lvIndex;
		int maxLvIndex = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(heroQuality);

		if (GUILayout.Button("<<<", GUILayout.Width(100), GUILayout.Height(50)))
		{
			forceRestart = true;
			newLvIndex = newLvIndex - 1 < 0 ? maxLvIndex - 1 : newLvIndex - 1;
		}

		GUILayout.Label("Level " + (heroLevel+1), GUILayout.Width(100));

		if (GUILayout.Button(">>>", GUILayout.Width(100), GUILayout.Height(50)))
		{
			forceRestart = true;
			newLvIndex = newLvIndex + 1 > maxLvIndex - 1 ? 0 : newLvIndex + 1;
		}
		heroLevel = newLvIndex;

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		// quality
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		int qualityIndex = (int)heroQuality;
		int newQualityIndex = qualityIndex;
		// Quality indices cycle over 0 to 5 and are cast back to HeroQuality after the buttons are
		// checked.
		int maxQualityIndex = 6;

		if (GUILayout.Button("<<<", GUILayout.Width(100), GUILayout.Height(50)))
		{
			forceRestart = true;
			newQualityIndex = newQualityIndex - 1 < 0 ? maxQualityIndex - 1 : newQualityIndex - 1;
		}
		
		GUILayout.Label(heroQuality.ToString(), GUILayout.Width(100));
		
		if (GUILayout.Button(">>>", GUILayout.Width(100), GUILayout.Height(50)))
		{
			forceRestart = true;
			newQualityIndex = newQualityIndex + 1 > maxQualityIndex - 1 ? 0 : newQualityIndex + 1;
		}
		heroQuality = (HeroQuality)newQualityIndex;

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();


		// Reset is offered only while the game is in the playing-battle state.
		if (GameLogic.Instance.State == GameState.PlayingBattle)
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			bool reset = GUILayout.Button("Reset", GUILayout.Width(100), GUILayout.Height(50));
			if (reset)
			{
				ResetDummyBattle();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}

		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	private void ResetDummyBattle()
	{
		List<HeroData> heroesData = new List<HeroData>();
		// The new player team holds one hero built from the selected avatar id, level and quality.
		HeroData heroData = new HeroData(-1);
		heroData.SetAvatarId(heroAvatarId);
		heroData.SetLevel(heroLevel);
		heroData.SetQuality(heroQuality);
		heroesData.Add(heroData);

		GameBattleModeFactory.CreateDummyBattle(((GameBattleModeDummy) MonoBehaviorSingleton<GameLogic>.Instance.BattleMode).EnemyHeroesWaves, heroesData, OnDummyBattleCreated);
	}

	private void OnDummyBattleCreated(bool res, GameBattleMode battleMode)
	{
		// On failure the current battle keeps running unchanged.
		if (res)
		{
			MonoBehaviorSingleton<GameLogic>.Instance.SurrenderAndRestart(battleMode);
		}
	}

	#endregion

}
