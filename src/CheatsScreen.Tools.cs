/*
 * Draws immediate-mode GUI controls for a debug screen and runs its tools: buttons that send cheat
 * requests to the game server (stat values, guild war member results, tutorial steps), an editor
 * for two local hero lists that are saved to player prefs and launched as a dummy battle, and two
 * automated checks that walk every matching avatar one update call at a time. Init must run before
 * EditHeroes, because the hero editor indexes heroTypes and heroIdsByType, which Init builds once.
 * The automated checks share testingAvatars, testingAvatarNumber and testingAvatarCount: a
 * StartTesting method sets them, the matching Update method advances them, and StopTesting ends
 * the run. The request and popup callbacks clear hideGui so the screen draws again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TurnBattleSimulation;

public partial class CheatsScreen : GUI3DScreen {

	/// <summary>
	/// Sends the absolute new value, not a delta: with value 10 and smallStep 1, "+1" sends 11. The
	/// shown value lags until the server updates the stats.
	/// </summary>
	private void EditStat(string description, string id, int value, int smallStep, int largeStep) {
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("-" + largeStep, GUILayout.MinHeight(50))) {
			// No clamping is applied, so with value 3 and largeStep 10 this sends -7.
			MonoBehaviorSingleton<GameServer>.Instance.Cheat("setStats", (value - largeStep).ToString(), id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
		}
		if (GUILayout.Button("-" + smallStep, GUILayout.MinHeight(50))) {
			MonoBehaviorSingleton<GameServer>.Instance.Cheat("setStats", (value - smallStep).ToString(), id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
		}
		GUILayout.Label(description + ": " + value, GUILayout.Height(50), GUILayout.Width(200));
		if (GUILayout.Button("+" + smallStep, GUILayout.MinHeight(50))) {
			MonoBehaviorSingleton<GameServer>.Instance.Cheat("setStats", (value + smallStep).ToString(), id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
		}
		if (GUILayout.Button("+" + largeStep, GUILayout.MinHeight(50))) {
			MonoBehaviorSingleton<GameServer>.Instance.Cheat("setStats", (value + largeStep).ToString(), id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
		}
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// IMGUI keeps no scroll state, so the caller must store the returned position and pass it back
	/// on the next frame. When either argument is null, nothing is drawn and the position comes
	/// back unchanged.
	/// </summary>
	private Vector2 EditGuildWarMembers(List<GuildWarMemberData> guildMembers, string guildId, Vector2 scrollPos) {
		if (guildMembers == null || guildId == null) {
			return scrollPos;
		}

		// Sums every member's Score for the header; for members scoring 100, 250 and 0, the total
		// shown is 350.
		int guildScore = 0;
		for (int i = 0; i < guildMembers.Count; i++) {
			guildScore += guildMembers[i].Score;
		}

		if (GameData.Instance.PlayerData.GuildId == guildId) {
			GUILayout.Label("Player Guild - Total Score: " + guildScore, GUILayout.ExpandWidth(true));
		} else {
			GUILayout.Label("Enemy Guild - Total Score: " + guildScore, GUILayout.ExpandWidth(true));
		}

		scrollPos = GUILayout.BeginScrollView(scrollPos);
		foreach (GuildWarMemberData member in guildMembers) {
			GUILayout.BeginHorizontal();
			GUILayout.Label(member.Name, GUILayout.Height(50), GUILayout.Width(50));
			// The click is evaluated before the guard, so at 0 defense defeats a click sends
			// nothing. Each payload is five comma-separated fields in this order: attack
			// victories, attack defeats, defense victories, defense defeats, score. Each button
			// changes only one field and resends the other four as they are.
			if (GUILayout.Button("<<", GUILayout.MinHeight(50), GUILayout.Width(50)) && member.DefenseDefeats > 0) {
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarMemberScore", member.PlayerId,
																  string.Join(",", new string[] {
						member.AttackVictories.ToString(),
						member.AttackDefeats.ToString(),
						member.DefenseVictories.ToString(),
						(member.DefenseDefeats - 1).ToString(),
						member.Score.ToString()
					}), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label("Defeats\n" + member.DefenseDefeats, GUILayout.Height(50), GUILayout.Width(50));
			// Defense defeats can be raised only up to 6; at 6 this button does nothing.
			if (GUILayout.Button(">>", GUILayout.MinHeight(50), GUILayout.Width(50)) && member.DefenseDefeats < 6) {
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarMemberScore", member.PlayerId,
																  string.Join(",", new string[] {
						member.AttackVictories.ToString(),
						member.AttackDefeats.ToString(),
						member.DefenseVictories.ToString(),
						(member.DefenseDefeats + 1).ToString(),
						member.Score.ToString()
					}), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}

			// Lowers the score by 100 but not below 0: 250 becomes 150, and 60 becomes 0.
			if (GUILayout.Button("<<", GUILayout.MinHeight(50), GUILayout.Width(50))) {
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarMemberScore", member.PlayerId,
																  string.Join(",", new string[] {
						member.AttackVictories.ToString(),
						member.AttackDefeats.ToString(),
						member.DefenseVictories.ToString(),
						member.DefenseDefeats.ToString(),
						Mathf.Max(member.Score - 100, 0).ToString()
					}), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label("Score\n" + member.Score, GUILayout.Height(50), GUILayout.Width(50));
			// Raising the score by 100 has no upper bound.
			if (GUILayout.Button(">>", GUILayout.MinHeight(50), GUILayout.Width(50))) {
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarMemberScore", member.PlayerId,
																  string.Join(",", new string[] {
						member.AttackVictories.ToString(),
						member.AttackDefeats.ToString(),
						member.DefenseVictories.ToString(),
						member.DefenseDefeats.ToString(),
						(member.Score + 100).ToString()
					}), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}

			// Clicking DEFEATED sends 0 defense defeats, and clicking NOT DEFEATED sends 6, the
			// same ceiling the defeats ">>" button stops at. The button colour comes from
			// IsDefeated, not from the defeats count sent.
			if (member.IsDefeated) {
				GUI.color = Color.red;
				if (GUILayout.Button("DEFEATED", GUILayout.MinHeight(50), GUILayout.Width(70))) {
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarMemberScore", member.PlayerId,
																	  string.Join(",", new string[] {
							member.AttackVictories.ToString(),
							member.AttackDefeats.ToString(),
							member.DefenseVictories.ToString(),
							0.ToString(),
							member.Score.ToString()
						}), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
			} else {
				GUI.color = Color.green;
				if (GUILayout.Button("NOT\nDEFEATED", GUILayout.MinHeight(50), GUILayout.Width(70))) {
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarMemberScore", member.PlayerId,
																	  string.Join(",", new string[] {
							member.AttackVictories.ToString(),
							member.AttackDefeats.ToString(),
							member.DefenseVictories.ToString(),
							6.ToString(),
							member.Score.ToString()
						}), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
			}
			// GUI.color tints every control drawn after it is set, so it is reset here to keep the
			// next row untinted.
			GUI.color = Color.white;

			GUILayout.Space(20);
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();

		return scrollPos;
	}

	/// <summary>
	/// On success, the callback reports a Restart-type error through the server; on failure,
	/// nothing further happens.
	/// </summary>
	private void TestTutorial(string tutorialId, int step) {
		MonoBehaviorSingleton<GameServer>.Instance.Cheat("setTutorialStep", tutorialId, step.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnTutorialStepSet);
	}
	void OnTutorialStepSet(bool res, object data) {
		if (res) {
			MonoBehaviorSingleton<GameServer>.Instance.SetError("Restart", GameServerErrorType.Restart);
		}
	}

	/// <summary>
	/// Runs only when both sides have at least one hero. The lists are saved before ids are
	/// reassigned. Players then get ids 1, 2, ... and enemies 101, 102, ..., so with the editor's
	/// limit of 5 per side, players are 1 to 5 and enemies 101 to 105. The enemy list is wrapped as
	/// the only team.
	/// </summary>
	private void PlayTestMatch() {
		if (testMatchPlayerHeroes.Count > 0 && testMatchEnemyHeroes.Count > 0) {
			SaveTestMatch();
			for (int i = 0; i < testMatchEnemyHeroes.Count; ++i) {
				testMatchEnemyHeroes[i].SetId(i + 101);
			}
			for (int i = 0; i < testMatchPlayerHeroes.Count; ++i) {
				testMatchPlayerHeroes[i].SetId(i + 1);
			}
			GameBattleModeFactory.CreateDummyBattle(new List<List<HeroData>>() { testMatchEnemyHeroes }, testMatchPlayerHeroes, OnDummyBattleCreated);
		}
	}

	/// <summary>
	/// Receives the result of CreateDummyBattle; the battle is played only when creation succeeded.
	/// </summary>
	void OnDummyBattleCreated(bool res, GameBattleMode battleMode) {
		if (res) {
			MonoBehaviorSingleton<GameLogic>.Instance.PlayBattleMode(battleMode, true);
		}
	}

	/// <summary>
	/// Draws one row per hero. "&lt;&lt;" and "&gt;&gt;" cycle through base avatar types in
	/// heroTypes order and pick the first id of the new type. "&lt;" and "&gt;" cycle through the
	/// ids that share the current base type. All four wrap around: with types [a, b, c], pressing
	/// "&lt;&lt;" on a gives c.
	/// </summary>
	private void EditHeroes(List<HeroData> heroes, string name) {
		GUILayout.Label(name, GUILayout.ExpandWidth(true));
		for (int i = 0; i < heroes.Count; ++i) {
			HeroData hero = heroes[i];
			AvatarEntry p = hero.Parameters;
			GUILayout.BeginHorizontal();

			if (GUILayout.Button("<<", GUILayout.MinHeight(50))) {
				// A base type missing from heroTypes gives IndexOf -1; this becomes -2 and wraps
				// to the last type, while the ">>" path turns -1 into 0, the first type.
				int index = heroTypes.IndexOf(p.BaseAvatarId);
				index = index - 1;
				if (index < 0) {
					index = heroTypes.Count - 1;
				}
				hero.SetAvatarId(heroIdsByType[heroTypes[index]][0]);
			}

			if (GUILayout.Button("<", GUILayout.MinHeight(50))) {
				int index = heroIdsByType[p.BaseAvatarId].IndexOf(p.Id);
				index = index - 1;
				if (index < 0) {
					index = heroIdsByType[p.BaseAvatarId].Count - 1;
				}
				hero.SetAvatarId(heroIdsByType[p.BaseAvatarId][index]);
			}

			GUILayout.Label("Class\n" + hero.AvatarId, GUILayout.Height(50), GUILayout.Width(100));

			if (GUILayout.Button(">", GUILayout.MinHeight(50))) {
				int index = heroIdsByType[p.BaseAvatarId].IndexOf(p.Id);
				index = index + 1;
				if (index >= heroIdsByType[p.BaseAvatarId].Count) {
					index = 0;
				}
				hero.SetAvatarId(heroIdsByType[p.BaseAvatarId][index]);
			}

			if (GUILayout.Button(">>", GUILayout.MinHeight(50))) {
				int index = heroTypes.IndexOf(p.BaseAvatarId);
				index = index + 1;
				if (index >= heroTypes.Count) {
					index = 0;
				}
				hero.SetAvatarId(heroIdsByType[heroTypes[index]][0]);
			}

			GUILayout.Space(10);

			// Level is stored zero-based and shown one-based, so a stored level of 0 is labelled
			// "L:1". Lowering stops at 0, and raising stops at the maximum level for the hero's
			// current quality.
			if (GUILayout.Button("<<", GUILayout.MinHeight(50))) {
				int l = hero.Level;
				l = l - 1;
				if (l < 0) {
					l = 0;
				}
				hero.SetLevel(l);
			}

			GUILayout.Label("L:" + (hero.Level + 1), GUILayout.Height(50));

			if (GUILayout.Button(">>", GUILayout.MinHeight(50))) {
				int l = hero.Level;
				l = l + 1;
				if (l > MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(hero.Quality)) {
					l = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(hero.Quality);
				}
				hero.SetLevel(l);
			}
			
			GUILayout.Space(10);
			
			// Quality is treated as an integer from 0 to 5 and shown as Q:1 to Q:6.
			if (GUILayout.Button("<<", GUILayout.MinHeight(50))) {
				int q = (int)hero.Quality;
				q = q - 1;
				if (q < 0) {
					q = 0;
				}
				hero.SetQuality((HeroQuality)q);
			}
			
			GUILayout.Label("Q:" + ((int)hero.Quality + 1), GUILayout.Height(50));
			
			if (GUILayout.Button(">>", GUILayout.MinHeight(50))) {
				int q = (int)hero.Quality;
				q = q + 1;
				if (q >= 6) {
					q = 5;
				}
				hero.SetQuality((HeroQuality)q);
			}

			GUILayout.Space(10);

			GUI.color = Color.red;
			if (GUILayout.Button("X", GUILayout.MinHeight(50))) {
				// Removes the hero from the caller's list right away, inside the same loop that
				// draws the rows.
				heroes.Remove(hero);
			}
			GUI.color = Color.white;

			GUILayout.EndHorizontal();
		}

		// Heroes can be added only while the list has fewer than 5. A new hero is created with id
		// 0 and level 0. It copies the avatar of the last hero in the list, or takes the first id
		// of the first type when the list is empty.
		if (heroes.Count < 5) {
			if (GUILayout.Button("Add Hero", GUILayout.MinHeight(50))) {
				HeroData h = new HeroData(0);
				if (heroes.Count > 0) {
					h.SetAvatarId(heroes[heroes.Count - 1].AvatarId);
				} else {
					h.SetAvatarId(heroIdsByType[heroTypes[0]][0]);
				}
				h.SetLevel(0);
				heroes.Add(h);
			}
		}
	}

	/// <summary>
	/// Both scroll positions are reset so the new mode opens scrolled to the top.
	/// </summary>
	private void SwitchTo(Mode nextMode) {
		mode = nextMode;
		scrollPosition = Vector2.zero;
		opponentMembersScrollPosition = Vector2.zero;
	}

	private void Init() {
		// Built only once, on the first call. Base ids are sorted, then adjacent duplicates are
		// removed walking backwards so RemoveAt never shifts an index not yet visited: [b, a, b,
		// c] sorts to [a, b, b, c] and becomes [a, b, c].
		if (heroTypes == null) {
			heroTypes = MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries.ConvertAll(x => x.BaseAvatarId);
			heroTypes.Sort();
			for (int i = heroTypes.Count - 1; i >= 1; --i) {
				if (heroTypes[i] == heroTypes[i - 1]) {
					heroTypes.RemoveAt(i);
				}
			}

			// Groups avatar ids by base type, keeping the master-list order that "<" and ">" cycle
			// through.
			heroIdsByType = new Dictionary<string, List<string>>();
			foreach (AvatarEntry e in MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries) {
				if (!heroIdsByType.ContainsKey(e.BaseAvatarId)) {
					heroIdsByType.Add(e.BaseAvatarId, new List<string>());
				}
				heroIdsByType[e.BaseAvatarId].Add(e.Id);
			}
		}

		if (testMatchPlayerHeroes == null) {
			LoadTestMatch();
		}

		// This loop is not guarded and runs on every Init call. The Contains check keeps each
		// slot's stat ids unique, so repeated calls add nothing new. runeMainStatsPerSlot must
		// already be non-null.
		for (int i = 0; i < MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.Entries.Count; ++i) {
			RuneMainStatEntry r = MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.Entries[i];
			if (!runeMainStatsPerSlot.ContainsKey(r.Slot)) {
				runeMainStatsPerSlot.Add(r.Slot, new List<string>());
			}
			if (!runeMainStatsPerSlot[r.Slot].Contains(r.StatId)) {
				runeMainStatsPerSlot[r.Slot].Add(r.StatId);
			}
		}
	}

	/// <summary>
	/// A missing pref or a value that does not decode to a JSON array leaves the list empty.
	/// Entries for which FromJson returns null are skipped.
	/// </summary>
	private void LoadTestMatch() {
		testMatchPlayerHeroes = new List<HeroData>();
		string testMatchPlayerHeroesStr = PlayerPrefsWrapper.GetString("testMatchPlayerHeroes", string.Empty);
		if (!string.IsNullOrEmpty(testMatchPlayerHeroesStr)) {
			object obj = MiniJSON.jsonDecode(testMatchPlayerHeroesStr);
			if (obj is ArrayList) {
				ArrayList playerHeroes = (ArrayList)obj;
				foreach (object o in playerHeroes) {
					HeroData hero = HeroData.FromJson(o);
					if (hero != null) {
						testMatchPlayerHeroes.Add(hero);
					}
				}
			}
		}

		testMatchEnemyHeroes = new List<HeroData>();
		string testMatchEnemyHeroesStr = PlayerPrefsWrapper.GetString("testMatchEnemyHeroes", string.Empty);
		if (!string.IsNullOrEmpty(testMatchEnemyHeroesStr)) {
			object obj = MiniJSON.jsonDecode(testMatchEnemyHeroesStr);
			if (obj is ArrayList) {
				ArrayList enemyHeroes = (ArrayList)obj;
				foreach (object o in enemyHeroes) {
					HeroData hero = HeroData.FromJson(o);
					if (hero != null) {
						testMatchEnemyHeroes.Add(hero);
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes both lists as JSON arrays under the same keys LoadTestMatch reads, then calls Save to
	/// flush them.
	/// </summary>
	private void SaveTestMatch() {
		ArrayList testMatchPlayerHeroesList = new ArrayList();
		foreach (HeroData testMatchPlayerHero in testMatchPlayerHeroes) {
			testMatchPlayerHeroesList.Add(testMatchPlayerHero.ToJson());
		}
		PlayerPrefsWrapper.SetString("testMatchPlayerHeroes", MiniJSON.jsonEncode(testMatchPlayerHeroesList));

		ArrayList testMatchEnemyHeroesList = new ArrayList();
		foreach (HeroData testMatchEnemyHero in testMatchEnemyHeroes) {
			testMatchEnemyHeroesList.Add(testMatchEnemyHero.ToJson());
		}
		PlayerPrefsWrapper.SetString("testMatchEnemyHeroes", MiniJSON.jsonEncode(testMatchEnemyHeroesList));
		PlayerPrefsWrapper.Save();
	}

	// AUTOTEST STARTS

	private void StartTestingAllAvatarsInBattle() {
		// Tests avatars that are enabled, not defense, have SacrificeType None, and are not
		// "dummy-blue". Progress restarts at the first avatar.
		testingMode = TestingMode.AllAvatarsInBattle;
		testingErrors = string.Empty;
		testingAvatarNumber = 0;
		testingAvatars = MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries.FindAll(x => {
			return x.Enabled && !x.IsDefense && x.SacrificeType == SacrificeType.None && x.Id != "dummy-blue";
		});
		testingAvatarCount = testingAvatars.Count;
		testingAvatarId = string.Empty;
	}

	private void StartTestingAllAvatarsInstantiation() {
		testingMode = TestingMode.AllAvatarsInstantiation;
		testingErrors = string.Empty;
		testingAvatarNumber = 0;
		testingAvatars = MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries.FindAll(x => {
			return x.Enabled;
		});
		testingAvatarCount = testingAvatars.Count;
		testingAvatarId = string.Empty;
		// Hides the background and sets the camera culling mask to int.MaxValue, which covers
		// layers 0 to 30, so the previews can be seen. StopTesting sets the mask back to 0 and
		// shows the background again.
		background.SetActive(false);
		MonoBehaviorSingleton<BattleCamera>.Instance.Cam.cullingMask = int.MaxValue;
	}

	private void StopTesting() {
		testingMode = TestingMode.None;
		if (testingAvatarInstance) {
			Destroy(testingAvatarInstance);
			testingAvatarInstance = null;
		}
		MonoBehaviorSingleton<BattleCamera>.Instance.Cam.cullingMask = 0;
		background.SetActive(true);
	}

	/// <summary>
	/// Each call tests one avatar with two mirror battles, first base and then maxed, and appends a
	/// line to testingErrors for each battle that hits the turn limit.
	/// </summary>
	private void UpdateTestAllAvatarsInBattle() {
		if (testingAvatarNumber < testingAvatars.Count) {
			AvatarEntry avatar = testingAvatars[testingAvatarNumber];
			testingAvatarId = avatar.Id;
			Debug.Log("Testing avatar in battle: " + testingAvatarId);
			bool error = TestBattle(avatar, avatar, false);
			if (error) {
				testingErrors += "Error testing BASE avatar: " + testingAvatarId + "\n";
			}
			error = TestBattle(avatar, avatar, true);
			if (error) {
				testingErrors += "Error testing MAXED avatar: " + testingAvatarId + "\n";
			}
		}

		// The counter advances even when the index is past the list, and testing stops once it
		// reaches the count taken at start.
		++testingAvatarNumber;
		if (testingAvatarNumber >= testingAvatarCount) {
			StopTesting();
		}
	}

	/// <summary>
	/// Calls alternate: one call creates the next avatar's preview, and the following call destroys
	/// it and unloads unused assets, so each avatar takes two calls. Testing stops only when the
	/// counter is past the end and no preview is alive, which means the last preview is always
	/// destroyed first.
	/// </summary>
	private void UpdateTestAllAvatarsInstantiation() {
		if (testingAvatarInstance) {
			Destroy(testingAvatarInstance.gameObject);
			Resources.UnloadUnusedAssets();
			testingAvatarInstance = null;
		} else {
			if (testingAvatarNumber < testingAvatars.Count) {
				AvatarEntry avatar = testingAvatars[testingAvatarNumber];
				testingAvatarId = avatar.Id;
				Debug.Log("Testing avatar instantiation: " + testingAvatarId);
				try {
					// The preview hero uses id -1 and the avatar's natural quality.
					HeroData data = new HeroData(-1);
					data.SetAvatarId(avatar.Id);
					data.SetQuality(data.Parameters.NaturalQuality);
					testingAvatarInstance = MonoBehaviorSingleton<HeroFactory>.Instance.GetHeroPreview(data);
					// Parents the preview to the battle camera, places it 5 units ahead and 2
					// below, and turns it 180 degrees around the vertical axis.
					testingAvatarInstance.transform.parent = MonoBehaviorSingleton<BattleCamera>.Instance.transform;
					testingAvatarInstance.transform.localPosition = new Vector3(0.0f, -2.0f, 5.0f);
					testingAvatarInstance.transform.localRotation = Quaternion.Euler(0, -180, 0);
				} catch (Exception e) {
					testingErrors += "Error instantiating avatar: " + testingAvatarId + "\n";
					Debug.LogException(e);
				}
			}

			++testingAvatarNumber;
			if (testingAvatarNumber >= testingAvatarCount && !testingAvatarInstance) {
				StopTesting();
			}
		}
	}

	/// <summary>
	/// Pits five copies of avatar1 (ids 100 to 104) against a single enemy team of five copies of
	/// avatar2 (ids 200 to 204). When maxed, each hero gets MaxNonAwakenQuality, or Quality6 if
	/// awaken, the maximum level for that quality, and MaxLevel - 1 on every skill whose MaxLevel
	/// is above 1. Returns true when the battle did not end within the turn limit.
	/// </summary>
	private bool TestBattle(AvatarEntry avatar1, AvatarEntry avatar2, bool maxed) {
		List<List<HeroData>> enemyTeams = new List<List<HeroData>>();
		List<HeroData> playerHeroes = new List<HeroData>();

		for (int i = 0; i < 5; ++i) {
			HeroData h = new HeroData(100 + i);
			h.SetAvatarId(avatar1.Id);
			if (maxed) {
				if (!h.Parameters.IsAwaken) {
					h.SetQuality(GameConstants.MaxNonAwakenQuality);
				} else {
					h.SetQuality(HeroQuality.Quality6);
				}
				h.SetLevel(MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(h.Quality));
				foreach (SkillEntry s in h.Parameters.AllSkills) {
					if (s.MaxLevel > 1) {
						h.SetSkillLevel(s.Id, s.MaxLevel - 1);
					}
				}
			}
			playerHeroes.Add(h);
		}

		enemyTeams.Add(new List<HeroData>());
		for (int i = 0; i < 5; ++i) {
			HeroData h = new HeroData(200 + i);
			h.SetAvatarId(avatar2.Id);
			if (maxed) {
				if (!h.Parameters.IsAwaken) {
					h.SetQuality(GameConstants.MaxNonAwakenQuality);
				} else {
					h.SetQuality(HeroQuality.Quality6);
				}
				h.SetLevel(MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(h.Quality));
				foreach (SkillEntry s in h.Parameters.AllSkills) {
					if (s.MaxLevel > 1) {
						h.SetSkillLevel(s.Id, s.MaxLevel - 1);
					}
				}
			}
			enemyTeams[0].Add(h);
		}

		// Clears the script cache so each battle starts without scripts cached by the previous
		// test.
		MonoBehaviorSingleton<ScriptFactory>.Instance.ClearCache();

		// No callback is passed, and the returned mode is used right away. The configuration gets
		// attribute definitions and script utils built from them, then SetupBattleSimulation fills
		// in the battle before the Simulation is constructed from it.
		GameBattleMode mode = GameBattleModeFactory.CreateDummyBattle(enemyTeams, playerHeroes, null);
		TurnBattleSimulation.SimulationConfiguration conf = new TurnBattleSimulation.SimulationConfiguration();
		conf.attributeDefinitions = MasterList<AttributeMasterList, AttributeEntry>.Instance.attributeDefinitions;
		conf.scriptUtils = new TurnBattleSimulation.SimulationScriptUtils(conf.attributeDefinitions);
		mode.SetupBattleSimulation(conf);

		TurnBattleSimulation.Simulation simulation = new TurnBattleSimulation.Simulation(conf);
		simulation.Start();
		int turns = 0;
		bool crash = false;
		while (!simulation.Ended && !crash) {
			// Revive prompts are declined automatically so the loop never waits for input.
			if (simulation.IsWaitingRevive) {
				simulation.DontRevive();
			}
			simulation.ProcessTurn();

			// turns is checked before it is incremented, so the limit triggers on the 2002nd
			// processed turn, when turns is 2001.
			if (turns > 2000) {
				crash = true;
			}

			++turns;
		}

		return crash;
	}

	/// <summary>
	/// The request callbacks only show the GUI again; the popup-closed callbacks below also unload
	/// unused assets.
	/// </summary>
	private void OnServerRequestDone(bool result) {
		hideGui = false;
	}

	private void OnServerRequestFinished(bool result) {
		hideGui = false;
	}

	private void OnFirstPopupClosed(GUI3DPopup popup, PopupResult result) {
		hideGui = false;
		Resources.UnloadUnusedAssets();
	}

	private void OnSecondPopupClosed(GUI3DPopup popup, PopupResult result) {
		hideGui = false;
		Resources.UnloadUnusedAssets();
	}

	private void OnThirdPopupClosed(GUI3DPopup popup, PopupResult result) {
		hideGui = false;
		Resources.UnloadUnusedAssets();
	}

	private void OnFourthPopupClosed(GUI3DPopup popup, PopupResult result) {
		hideGui = false;
		Resources.UnloadUnusedAssets();
	}

	private void OnFifthPopupClosed(GUI3DPopup popup, PopupResult result) {
		hideGui = false;
		Resources.UnloadUnusedAssets();
	}

	private void OnSixthPopupClosed(GUI3DPopup popup, PopupResult result) {
		hideGui = false;
		Resources.UnloadUnusedAssets();
	}
}
