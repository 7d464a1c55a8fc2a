/*
 * Provides an immediate-mode Unity GUI editor for single-player battle entries. It shows a working
 * copy of an entry with its energy cost, enemy waves and a player party, plus aggregate stats, and
 * it keeps running headless turn-based simulations of the battle. OnGUI is meant to be called for
 * every GUI event. It compares the entry's JSON with the previous call's JSON and, on any
 * difference or any party edit, rebuilds battleDef, which resets the accumulated simulation
 * counters. The player party is stored in PlayerPrefs under a key built from the entry id;
 * UpdateCurrentEntry and BuildBattleDefinition read it back through LoadPartyForBattle.
 */
using System;
using System.Collections.Generic;
using TurnBattleSimulation;
using UnityEngine;

public class CheatsBattleEditor
{
    /// <summary>
    /// Cycles with wrap-around through a fixed list of map names, drawn in the top-left window.
    /// </summary>
    GUILister<string> mapLister;
    /// <summary>
    /// Holds the working copy of the selected entry, produced by UpdateCurrentEntry whenever the
    /// selection changes.
    /// </summary>
    GUILister<SinglePlayerEntry> entryLister;
    Texture2D whiteTexture;
    /// <summary>
    /// Clipboard for a whole hero list, shared by the party editor and every wave. Copy Heroes,
    /// Clear Heroes and the panel X button all fill it. It holds references to the same HeroData
    /// objects, not clones.
    /// </summary>
    List<HeroData> heroesCopy = new List<HeroData>();
    /// <summary>
    /// Stays null until Copy ALL Waves is pressed; while it is null or empty, the Paste ALL Waves
    /// button is not drawn.
    /// </summary>
    EnemiesWave[] wavesCopy;

    public CheatsBattleEditor()
    {
        whiteTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        whiteTexture.SetPixel(0, 0, Color.white);
        whiteTexture.Apply();

        mapLister = new GUILister<string>(0, new string[]{ "Backyard", "Lab", "Arcade", "Temple", "Aquarium", "Dungeon", "ZodaFactory"});
        // GUILister calls its clone method in its own constructor, so UpdateCurrentEntry already
        // runs here for the first entry and loads playerHeroes from PlayerPrefs. That works
        // because field initializers, including playerHeroes, run before this constructor body.
        entryLister = new GUILister<SinglePlayerEntry>(0, MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.Entries.ToArray(), (s)=>s.Id, UpdateCurrentEntry);
        // The sorted full avatar ids are used to pick a default avatar for new heroes, to check
        // whether a promoted variant exists, and to look up natural quality.
        heroIds = MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries.ConvertAll((x) => {return x.Id;});
        heroIds.Sort( (a, b) => {return a.CompareTo(b);} );
        baseHeroIds = MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries.ConvertAll((x) => {return x.BaseAvatarId;});
        baseHeroIds.Sort( (a, b) => {return a.CompareTo(b);} );
        // Passing the sorted list through a HashSet drops repeated base ids, since several avatars
        // share one base avatar.
        baseHeroIds = new List<string>(new HashSet<string>(baseHeroIds));
        factionIds = MasterList<FactionMasterList, FactionEntry>.Instance.Entries.ConvertAll((x) => {return x.Id;});
        factionIds.Sort( (a, b) => {return a.CompareTo(b);} );
        // Waves is the panel shown first; the Heroes, Prizes and Waves buttons switch it later.
        currentEditMode = EditMode.Waves;
    }

    List<string> heroIds;
    List<string> baseHeroIds;
    List<string> factionIds;

    /// <summary>
    /// Acts as the entry lister's clone method. A JSON round trip gives a separate
    /// SinglePlayerEntry, so edits never touch the master list entry. As a side effect it reloads
    /// playerHeroes for the new entry. A null entry is passed through unchanged.
    /// </summary>
    private SinglePlayerEntry UpdateCurrentEntry(SinglePlayerEntry entry)
    {
        if (entry != null)
        {
            SinglePlayerEntry newEntry = new SinglePlayerEntry();
            newEntry.InitFromJson(entry.ToJson());
            playerHeroes = LoadPartyForBattle(newEntry);
            return newEntry;
        }
        else
        {
            return entry;
        }
    }

    /// <summary>
    /// Shows the number in a text field each frame and parses the edited text back. Text that does
    /// not parse, such as "12a" or a cleared field, yields 0.
    /// </summary>
    int IntField(int number)
    {
        string v = GUILayout.TextField(number.ToString());

        int res = 0;
        
        if (Int32.TryParse(v, out res))
        {
            return res;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Draws the editor in three areas: top-left for entry data, top-right for statistics, bottom
    /// half for the active edit panel. It returns false only when Back is pressed, so the caller
    /// can close the editor; otherwise it returns true. Each GUILayout.BeginArea here has a
    /// matching EndArea on every return path, which keeps the layout balanced.
    /// </summary>
    public bool OnGUI(Rect mainAreaRect)
    {
        GUILayout.BeginArea(new Rect(0, 0, mainAreaRect.width / 2, mainAreaRect.height / 2), "Battle Editor", "Window");
        SinglePlayerEntry entry = entryLister.CurrentValue;
        // Without a selected entry nothing else can be drawn, so the area is closed at once and
        // the editor stays open.
        if (entry == null) 
        {
            GUILayout.EndArea();
            return true;
        }
        entryLister.OnGUI(50);
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Name");
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Energy Cost");
        // The clamp means a cleared or non-numeric field becomes 1, not 0. For example, typing
        // "abc" gives IntField 0, and Max(0, 1) stores 1.
        entry.EnergyCost = Mathf.Max(IntField(entry.EnergyCost), 1);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Map");
        mapLister.OnGUI();

        GUILayout.EndHorizontal();

        // Stats are recomputed from the wave data on every GUI event, so they always match the
        // current edits.
        EntryStats stats = CalculateStats(entry);
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUILayout.Label("Waves: " + stats.wavesCount);
        GUILayout.Label("Heroes: " + stats.heroesCount);
        GUILayout.Label("Power Rating: " + stats.powerRating);
        GUILayout.EndVertical();
        
        GUILayout.BeginVertical();
        GUILayout.Label("Min level: " + stats.minLevel);
        GUILayout.Label("Max Level: " + stats.maxLevel);
        GUILayout.EndVertical();
        
        GUILayout.BeginVertical();
        GUILayout.Label("Min quality: " + GetQualityName(stats.minQuality));
        GUILayout.Label("Max quality: " + GetQualityName(stats.maxQuality));
        GUILayout.EndVertical();

        GUILayout.EndHorizontal();

        if (GUILayout.Button("Test Battle", GUILayout.Height(30)))
        {
            // battleDef here is the one built on an earlier call. It stays unusable until
            // BuildBattleDefinition has run at least once.
            if (battleDef.playerHeroes != null && battleDef.enemyWaves != null)
            {
                GameBattleModeFactory.CreateDummyBattle(battleDef.enemyWaves, battleDef.playerHeroes, OnDummyBattleCreated);
            }
        }
        // This JSON serves both the clipboard button and the change detection further down.
        string newJSON = MiniJSON.jsonEncode(entry.ToJson()); 
        
        if (WarnUser(entry))
        {
            GUI.color = Color.red;
            GUILayout.Label("WARNING. Some data may be problematic.");
            GUI.color = Color.white;
        }

        if (GUILayout.Button("COPY TO CLIPBOARD", GUILayout.MinHeight(50)))
        {
            GUIUtility.systemCopyBuffer = newJSON;
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();

        // previousJSON is null on the first call, so the definition is always built then. After
        // that, any edit to energy cost or waves changes the JSON and triggers a rebuild.
        bool recalculate = newJSON != previousJSON;

        GUILayout.BeginArea(new Rect(0, mainAreaRect.height / 2, mainAreaRect.width, mainAreaRect.height / 2));
            
        switch(currentEditMode)
        {
            case EditMode.Waves:
                ShowWaves(entry, new Rect(0, mainAreaRect.height / 2, mainAreaRect.width, mainAreaRect.height / 2));
                break;
            
            case EditMode.PlayerHeroes:
                // Party edits live in PlayerPrefs rather than in the entry JSON, so
                // ShowPlayerHeroes reports its own change flag. The flag is OR-ed with the JSON
                // check.
                recalculate = ShowPlayerHeroes(entry, new Rect(0, mainAreaRect.height / 2, mainAreaRect.width, mainAreaRect.height / 2)) || recalculate;
                break;

            case EditMode.Prizes:
                break;
        }

        GUILayout.EndArea();

        GUILayout.BeginArea(new Rect(mainAreaRect.width / 2, 0, mainAreaRect.width / 2, mainAreaRect.height / 2), "Battle Statistics", "Window");
           
        if (recalculate)
        {
            // A new definition starts with all counters at zero, so the statistics after an edit
            // describe only the edited battle.
            battleDef = BuildBattleDefinition(entry);
        }

        if (battleDef.simulationCount > 0)
        {
            GUILayout.Label("Count: " + battleDef.simulationCount);  
            // Each ratio divides by simulationCount, and this block runs only when that count is
            // positive, which avoids division by zero.
            GUILayout.Label("Average simulation time: " + ((1000 * battleDef.simulationTime) / battleDef.simulationCount).ToString("0.00") + "ms");  
            GUILayout.Label("Player victories: " + ((100.0f * battleDef.playerVictoryCount) / battleDef.simulationCount).ToString("0.00") + "%");  
            GUILayout.Label("Average turns: " + ((float)battleDef.turnCount / battleDef.simulationCount).ToString("0.00"));  
            GUILayout.Label("Average errors: " + ((100.0f * battleDef.errorCount) / battleDef.simulationCount).ToString("0.00") + "%");  
            // Integer arithmetic throughout. For example, 300 turns over 10 simulations gives 5 *
            // 300 / 10 = 150, which is passed to FormatTimeToSmallDHMS.
            GUILayout.Label("Average estimated session time: " + DateUtil.FormatTimeToSmallDHMS(5 * battleDef.turnCount / battleDef.simulationCount));  
        }
        
        if (Event.current.type == EventType.Repaint)
        {
            // One simulation per Repaint event makes the statistics build up steadily while the
            // window redraws, without stalling a frame.
            SimulateBattle(entry, 1);
        }

        if (GUILayout.Button("Simulate 1000 battles (SLOW)", GUILayout.Height(25)))
        {
            SimulateBattle(entry, 1000);
        }
       
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Heroes", GUILayout.MinHeight(30)))
        {
            currentEditMode = EditMode.PlayerHeroes;
        }

        if (GUILayout.Button("Prizes", GUILayout.MinHeight(30)))
        {
            currentEditMode = EditMode.Prizes;
        }

        if (GUILayout.Button("Waves", GUILayout.MinHeight(30)))
        {
            currentEditMode = EditMode.Waves;
        }
        GUILayout.EndHorizontal();
    
        
        // Back copies the current entry JSON to the clipboard before leaving. It skips the
        // previousJSON update, so the next call rebuilds the definition.
        if (GUILayout.Button("Back", GUILayout.MinHeight(30)))
        {
            if (entry != null)
            {
                string json = MiniJSON.jsonEncode(entry.ToJson()); 
                GUIUtility.systemCopyBuffer = json;
            }
            GUILayout.EndArea();
            return false;
        }
        
        GUILayout.EndArea();

        // Stored only at the end of a full call; the next call compares against it.
        previousJSON = newJSON;
        return true;
    }

    /// <summary>
    /// Callback for the Test Battle button; the prepared battle mode is played only when creation
    /// reports success.
    /// </summary>
    void OnDummyBattleCreated(bool res, GameBattleMode battleMode)
    {
        if (res)
        {
            MonoBehaviorSingleton<GameLogic>.Instance.PlayBattleMode(battleMode, true);
        }
    }

    /// <summary>
    /// Encodes the party before editing and lets SavePartyForBattle re-encode it afterwards.
    /// SavePartyForBattle writes to PlayerPrefs only when the two encodings differ, and this method
    /// returns true in exactly that case.
    /// </summary>
    bool ShowPlayerHeroes(SinglePlayerEntry entry, Rect rect)
    {
        GUILayout.BeginVertical("Player Heroes Editor", "Window");
        GUILayout.BeginHorizontal();

        string encoded = HeroData.EncodeHeroesToKeyValueCollection(playerHeroes.ToArray()).ToString();

        bool rem = false;        
        playerHeroes = EditHeroes(playerHeroes, "Player Party", out rem);

        GUILayout.EndHorizontal();

        GUILayout.EndVertical();

        return encoded != SavePartyForBattle(playerHeroes, entry, encoded);
    }

    List<HeroData> playerHeroes = new List<HeroData>();

    Vector2 wavesScroll = Vector2.zero;

    /// <summary>
    /// Decodes each wave's enemies into HeroData, lets EditHeroes change them, and re-encodes them
    /// into the wave on every call. The entry's waves therefore always hold the edited state.
    /// </summary>
    void ShowWaves(SinglePlayerEntry entry, Rect rect)
    {
        GUILayout.BeginVertical("Waves Editor", "Window");
        GUILayout.BeginHorizontal();

        // The button is hidden once there are 10 waves, which caps the count through this editor.
        // A new wave gets number Count + 1 and no enemies.
        if (entry.Waves.Length < 10 && GUILayout.Button("New Wave", GUILayout.MinHeight(35)))
        {
            List<EnemiesWave> nw = new List<EnemiesWave>(entry.Waves);
            nw.Add(new EnemiesWave(nw.Count + 1, new List<HeroData>()));
            entry.Waves = nw.ToArray();
        }

        if (GUILayout.Button("Copy ALL Waves", GUILayout.MinHeight(35)))
        {
            wavesCopy = new EnemiesWave[entry.Waves.Length];
            
            for (int i = 0; i < entry.Waves.Length; ++i)
            {
                // Decoding and re-encoding gives each copied wave its own enemy data, so later
                // edits to the entry do not change the copy.
                wavesCopy[i] = new EnemiesWave(entry.Waves[i].WaveNumber, HeroData.EncodeHeroesToKeyValueCollection(HeroData.BuildHeroesTemplate(entry.Waves[i].Enemies)));
            }
        }

        if (wavesCopy != null && wavesCopy.Length > 0 && GUILayout.Button("Paste ALL Waves", GUILayout.MinHeight(35)))
        {
            entry.Waves = new EnemiesWave[wavesCopy.Length];
            
            for (int i = 0; i < wavesCopy.Length; ++i)
            {
                // Pasting re-encodes from the copy again, so the same copy can be pasted
                // repeatedly and each paste is independent.
                entry.Waves[i] = new EnemiesWave(wavesCopy[i].WaveNumber, HeroData.EncodeHeroesToKeyValueCollection(HeroData.BuildHeroesTemplate(wavesCopy[i].Enemies)));
            }
        }
        GUILayout.EndHorizontal();

        wavesScroll = GUILayout.BeginScrollView(wavesScroll, false, true);

        // Removals are collected and applied after the loop. The X button of a wave panel only
        // marks it here.
        List<EnemiesWave> toRemove = new List<EnemiesWave>();
        foreach (EnemiesWave wave in entry.Waves)
        {
            List<HeroData> heroes = new List<HeroData>(HeroData.BuildHeroesTemplate(wave.Enemies));
            GUILayout.BeginVertical();
            bool remove = false;
            heroes = EditHeroes(heroes, "Wave " + wave.WaveNumber, out remove);

            if (remove)
            {
                toRemove.Add(wave);
            }

            wave.Enemies = HeroData.EncodeHeroesToKeyValueCollection(heroes.ToArray());
            GUILayout.EndVertical();
            GUILayout.Space(10);
        }

        List<EnemiesWave> newWaves = new List<EnemiesWave>(entry.Waves);

        foreach (EnemiesWave wave in toRemove)
        {
            newWaves.Remove(wave);
        }

        entry.Waves = newWaves.ToArray();
       
        // Renumbering keeps wave numbers consecutive after removals or pastes. For example,
        // removing wave 2 of 1, 2, 3 leaves 1, 2.
        for (int i = 0; i < entry.Waves.Length; ++i)
        {
            entry.Waves[i].WaveNumber = i + 1;
        }
        
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
    }


    /// <summary>
    /// True when energy cost is outside 1 to 20. OnGUI already clamps the cost to at least 1, so in
    /// practice only values above 20 trigger it, such as 25. A null entry gives false.
    /// </summary>
    bool WarnUser(SinglePlayerEntry entry)
    {
        if (entry != null)
        {
            if (entry.EnergyCost <= 0 || entry.EnergyCost > 20)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Draws one titled panel for a hero list and returns the list to use afterwards. Several
    /// buttons replace the list object instead of editing it in place, so callers must use the
    /// return value. The out flag is true only when the panel's own X button was pressed during
    /// this event.
    /// </summary>
    List<HeroData> EditHeroes(List<HeroData> heroes, string name, out bool remove)
    {

        GUILayout.BeginVertical(name, "Window");

        GUILayout.BeginHorizontal();
        // At most 5 heroes can be added here. A new hero copies the last hero's avatar, or the
        // first sorted avatar id when the list is empty, and starts at stored level 0, which is
        // shown as "Level 1".
        if (heroes.Count < 5 && GUILayout.Button("Add Hero", GUILayout.MinHeight(35)))
        {
            HeroData hero = new HeroData(0);
            if (heroes.Count > 0)
            {
                hero.SetAvatarId(heroes[heroes.Count - 1].AvatarId);
            }
            else
            {
                hero.SetAvatarId(heroIds[0]);
            }
            hero.SetLevel(0);
            heroes.Add(hero);
        }

        if (GUILayout.Button("From Player"))
        {
            // Replaces the list with clones of the player's current squad heroes, so editing them
            // does not change the player's data.
            heroes = new List<HeroData>(GameData.Instance.PlayerData.SquadData.Heroes).ConvertAll((x) => x.Clone());
        }

        if (heroes.Count > 0 && GUILayout.Button("Copy Heroes", GUILayout.MinHeight(35)))
        {
            heroesCopy = new List<HeroData>(heroes);
        }

     
        // Red tints the Paste, Clear and X buttons until the color is reset to white after them.
        GUI.color = Color.red;
        if (heroesCopy.Count > 0 && GUILayout.Button("Paste Heroes", GUILayout.MinHeight(35)))
        {
            if (heroesCopy.Count > 0)
            {
                heroes = heroesCopy;
            }
        }

        if (heroes.Count > 0 && GUILayout.Button("Clear Heroes", GUILayout.MinHeight(35)))
        {
            // Clearing first saves the heroes into heroesCopy, so Paste Heroes can bring them
            // back.
            heroesCopy = new List<HeroData>(heroes);
            heroes.Clear();
        }

        
        if (GUILayout.Button("X", GUILayout.MinHeight(35)))
        {
            // The panel's X also keeps its heroes in heroesCopy before the caller drops the panel.
            heroesCopy = new List<HeroData>(heroes);
            remove = true;
        }
        else
        {
            remove = false;
        }
        
        GUI.color = Color.white;

        GUILayout.EndHorizontal();

        for (int i = 0; i < heroes.Count; ++i)
        {
            HeroData h = heroes[i];
            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Copy"))
            {
                // heroCopy is one hero clipboard shared by every row of every panel; Paste does
                // nothing until a hero has been copied.
                heroCopy = h.Clone();
            }

            if (GUILayout.Button("Paste") && heroCopy != null)
            {
                h = heroCopy.Clone();
                heroes[i] = h;
            }

            AvatarEntry e = MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(h.AvatarId);

            // Avatar ids are built as base + "-" + faction, with "-promoted" appended for promoted
            // variants. The buttons below change base and faction separately, and the id is
            // rebuilt from them.
            string baseHero = e.BaseAvatarId;
            string faction = e.FactionType;
            bool prom = e.Id.EndsWith("promoted");

            prom = GUILayout.Toggle(prom, "Promoted");

            if (GUILayout.Button("<<", GUILayout.MinHeight(25)))
            {
                // Base hero selection wraps: stepping back from the first base id lands on the
                // last one.
                int index = baseHeroIds.IndexOf(e.BaseAvatarId);
                index--;
                if (index < 0)
                {
                    index = baseHeroIds.Count - 1;
                }
                
                baseHero = baseHeroIds[index];
            }

            GUILayout.Label(e.Name, GUILayout.Height(25), GUILayout.Width(100));
            
            if (GUILayout.Button(">>", GUILayout.MinHeight(25)))
            {
                int index = baseHeroIds.IndexOf(e.BaseAvatarId);
                index++;
                if (index >= baseHeroIds.Count)
                {
                    index = 0;
                }
                
                baseHero = baseHeroIds[index];
            }

            bool prev = false;

            if (GUILayout.Button("<<", GUILayout.MinHeight(25)))
            {
                int index = factionIds.IndexOf(e.FactionType);
                index--;
                if (index < 0)
                {
                    index = factionIds.Count - 1;
                }
                
                faction = factionIds[index];
                // prev records that the faction moved backwards. If the new combination does not
                // exist, the fallback below then picks the last variant of the base hero instead
                // of the first.
                prev = true;
            }

        
            // The label color comes from the hero's current faction, before any change made by
            // this event.
            FactionEntry f = MasterList<FactionMasterList, FactionEntry>.Instance.GetEntryById(e.FactionType);

            switch (f.Id)
            {
                case "faction1":
                    GUI.color = Color.blue;
                break;
                case "faction2":
                    GUI.color = Color.red;
                break;
                case "faction3":
                    GUI.color = Color.green;
                break;
                case "faction4":
                    GUI.color = Color.white;
                break;
                case "faction5":
                    GUI.color = Color.black;
                break;
            }
            
            GUILayout.Label(f.Name, GUILayout.Height(25), GUILayout.Width(100));
            GUI.color = Color.white;
            if (GUILayout.Button(">>", GUILayout.MinHeight(25)))
            {
                int index = factionIds.IndexOf(e.FactionType);
                index++;
                if (index >= factionIds.Count)
                {
                    index = 0;
                }
                
                faction = factionIds[index];
            }

            // When base + faction names no avatar, the hero falls back to a variant of the same
            // base hero, chosen from variants sorted by faction. For example, if a base hero has
            // only faction1 and faction3 variants and >> moves to faction4, the faction1 variant
            // is chosen.
            if (MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(baseHero + "-" + faction) == null)
            {

                List<AvatarEntry> otherHeroes = new List<AvatarEntry>();

                foreach (AvatarEntry a in MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries)
                {
                    if (a.BaseAvatarId == baseHero)
                    {
                        otherHeroes.Add(a);
                    }
                }

                otherHeroes.Sort( (a, b) => a.FactionType.CompareTo(b.FactionType) );

                if (otherHeroes.Count > 0)
                {
                    if (prev)
                    {
                        h.SetAvatarId(otherHeroes[otherHeroes.Count - 1].Id);
                    }
                    else
                    {
                        h.SetAvatarId(otherHeroes[0].Id);
                    }
                }
            }
            else
            {
                string nextHero = baseHero + "-" + faction + "-promoted";
                // Promotion applies only when that promoted id exists among the avatar ids;
                // otherwise the plain base + faction id is used, which also clears a promotion.
                if (prom && heroIds.IndexOf(nextHero) >= 0)
                {
                    h.SetAvatarId(nextHero);
                }
                else
                {
                    h.SetAvatarId(baseHero + "-" + faction);
                }
            }
            
            GUILayout.Space(10);

            if (GUILayout.Button("<<", GUILayout.MinHeight(25)))
            {
                // A left click steps the level by 1, any other mouse button by 10. The result is
                // clamped at 0; for example, level 3 with a right click gives -7, stored as 0.
                int level = h.Level - (Event.current.button == 0 ? 1 : 10);

                if (level < 0)
                {
                    level = 0;
                }

                h.SetLevel(level);
            }

            GUILayout.Label("Level: " + (h.Level + 1), GUILayout.Height(25), GUILayout.Width(60));

            if (GUILayout.Button(">>", GUILayout.MinHeight(25)))
            {   
                int level = h.Level + (Event.current.button == 0 ? 1 : 10);

                // The upper bound depends on the hero's current quality, so the level range can
                // change when quality changes.
                if (level > MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(h.Quality))
                {
                    level = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(h.Quality);
                }

                h.SetLevel(level);
            }

            GUILayout.Space(10);

            // The avatar's natural quality is the lowest quality allowed for this hero.
            int quality = (int)MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(heroIds[heroIds.IndexOf(h.AvatarId)]).NaturalQuality;
            int qualityPre = (int)h.Quality;

            if (GUILayout.Button("<<", GUILayout.MinHeight(25))) { --qualityPre; }
            // This clamp runs on every event, not only after a click, so a hero below its natural
            // quality is raised at once. For example, with natural 2 and current 2, pressing <<
            // gives 1, which is clamped back to 2.
            if (qualityPre < quality){ qualityPre = quality; }
            h.SetQuality((HeroQuality)qualityPre);

            GUILayout.Label(GetQualityName(h.Quality), GUILayout.Height(25), GUILayout.Width(75));

            if (GUILayout.Button(">>", GUILayout.MinHeight(25)))
            {   
                qualityPre++;
                // Quality values are capped at 5, so >> at the top value has no effect.
                if (qualityPre >= 6)
                {
                    qualityPre = 5;
                }
                h.SetQuality((HeroQuality)qualityPre);
            }

            GUILayout.Space(10);

            GUI.color = Color.red;
            if (GUILayout.Button("X", GUILayout.MinHeight(25)))
            {
                // The hero is removed from the list while the rows are still being drawn.
                heroes.Remove(h);
            }
            GUI.color = Color.white;

            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();

        return heroes;
    }

    /// <summary>
    /// Min fields start at their highest value and max fields at their lowest, so the first hero
    /// sets both. With no heroes at all, min level stays at int.MaxValue. Levels here are the
    /// stored zero-based values, one less than the per-hero "Level" labels. Power rating is
    /// truncated to an int per hero before summing.
    /// </summary>
    private EntryStats CalculateStats(SinglePlayerEntry entry)
    {
        EntryStats stats = new EntryStats();

        stats.wavesCount = entry.Waves.Length;
        stats.minLevel = int.MaxValue;
        stats.maxLevel = 0;
        stats.minQuality = HeroQuality.Quality5;
        stats.maxQuality = HeroQuality.Quality1;
        stats.powerRating = 0;

        foreach (EnemiesWave wave in entry.Waves)
        {
            HeroData[] heroes = HeroData.BuildHeroesTemplate(wave.Enemies);
            stats.heroesCount += heroes.Length;

            foreach (HeroData h in heroes)
            {
                stats.minLevel = Mathf.Min(stats.minLevel, h.Level);
                stats.maxLevel = Mathf.Max(stats.maxLevel, h.Level);
                stats.minQuality = (HeroQuality)Mathf.Min((int)stats.minQuality, (int)h.Quality);
                stats.maxQuality = (HeroQuality)Mathf.Max((int)stats.maxQuality, (int)h.Quality);
                stats.powerRating += (int)h.CalculatePowerRating(null);
            }            
        }
        return stats;
    }

    /// <summary>
    /// Stars and the number are the enum value plus one; for example, a value of 2 gives "★★★ (3)".
    /// </summary>
    private string GetQualityName(HeroQuality q)
    {
        int qualityNumber = (int)q + 1;
        string stars = string.Empty;

        for (int i = 0; i < qualityNumber; ++i)
        {
            stars += "★";
        }

        return stars + " (" + qualityNumber + ")";
    }

    /// <summary>
    /// Writes the encoded party to PlayerPrefs under a key per entry id, and flushes it only when
    /// the encoding differs from previousEncoded. It returns the encoding so the caller can detect
    /// a change.
    /// </summary>
    private string SavePartyForBattle(List<HeroData> heroes, SinglePlayerEntry entry, string previousEncoded = "")
    {
        string key = "CHEAT_BattleEditor_" + entry.Id;
        string encoded = HeroData.EncodeHeroesToKeyValueCollection(heroes.ToArray()).ToString();

        if (encoded != previousEncoded)
        {
            PlayerPrefsWrapper.SetString(key, encoded);
            PlayerPrefsWrapper.Save();
        }
        return encoded;
    }

    /// <summary>
    /// Reads the party from the same key that SavePartyForBattle writes, and returns a new list
    /// each time.
    /// </summary>
    private List<HeroData> LoadPartyForBattle(SinglePlayerEntry entry)
    {
        string key = "CHEAT_BattleEditor_" + entry.Id;

        string encoded = PlayerPrefsWrapper.GetString(key, string.Empty);
        HeroData[] playerHeroes = HeroData.BuildHeroesTemplate(KeyValueCollection.FromString(encoded));
        return new List<HeroData>(playerHeroes);
    }

    /// <summary>
    /// Builds the simulation input from the entry's waves and from the party as last saved in
    /// PlayerPrefs. The struct is new, so every counter starts at zero.
    /// </summary>
    private BattleSimulationDefinition BuildBattleDefinition(SinglePlayerEntry entry)
    {
        List<List<HeroData>> heroesInWaves = new List<List<HeroData>>();
        foreach (EnemiesWave wave in entry.Waves)
        {
            heroesInWaves.Add(new List<HeroData>(wave.GetHeroes()));
        }

        List<HeroData> playerHeroes = LoadPartyForBattle(entry);

        return new BattleSimulationDefinition()
        { 
            enemyWaves = heroesInWaves, 
            playerHeroes = playerHeroes
        };
    }

    /// <summary>
    /// Runs the given number of full simulations and adds their results to battleDef. It does
    /// nothing until a definition with waves and a party exists. battleDef is a struct field, and
    /// it is updated through the field directly, so the totals persist across calls.
    /// </summary>
    private void SimulateBattle(SinglePlayerEntry entry, int simulationsPerFrame)
    {
        if (battleDef.enemyWaves == null || battleDef.playerHeroes == null)
        {
            return; 
        }

        int playerVictoryCount = 0;
        int errorCount = 0;
        int turnCount = 0;
         
        for (int i = 0; i < simulationsPerFrame; ++i )
        {
            // Every run starts from a cleared script cache and a freshly created battle and
            // configuration, so runs do not share state.
            MonoBehaviorSingleton<ScriptFactory>.Instance.ClearCache();
            GameBattleMode m = GameBattleModeFactory.CreateDummyBattle(battleDef.enemyWaves, battleDef.playerHeroes, null);
            TurnBattleSimulation.SimulationConfiguration config = new TurnBattleSimulation.SimulationConfiguration();

            config.attributeDefinitions = MasterList<AttributeMasterList, AttributeEntry>.Instance.attributeDefinitions;
            config.scriptUtils = new SimulationScriptUtils(config.attributeDefinitions);
            m.SetupBattleSimulation(config);
        
            TurnBattleSimulation.Simulation s = new TurnBattleSimulation.Simulation(config);
            s.Start();
        
            int n = 0;
            bool abort = false;
           
            while (!s.Ended && !abort)
            {
                // Revives are always declined, so a simulated battle never waits for input.
                if (s.IsWaitingRevive)
                {
                    s.DontRevive();
                }
                s.ProcessTurn();
                
                // n is checked before it is incremented, so a battle is aborted after 1002
                // ProcessTurn calls without ending.
                if (n > 1000)
                {
                    abort = true;
                }
                ++n;
            }

            // Aborted runs count as errors and add nothing to victories or turns. They are still
            // included in simulationCount, which divides every reported ratio.
            if (!abort)
            {
                playerVictoryCount += s.EndStats.WinningTeam == TurnBattleSimulation.EntityTeam.Player ? 1 : 0;
                turnCount += n;
            }
            else
            {
                ++errorCount;
            }
        }

        battleDef.simulationCount += simulationsPerFrame;
        battleDef.turnCount += turnCount;
        battleDef.playerVictoryCount += playerVictoryCount;
        battleDef.errorCount += errorCount; 
    }

    void OnTestInBattleButtonClick()
    {
    }

    EditMode currentEditMode;

    private struct EntryStats
    {
        public int wavesCount;
        public int heroesCount;
        public int minLevel;
        public int maxLevel;
        public HeroQuality minQuality;
        public HeroQuality maxQuality;
        public int powerRating;
    }

    /// <summary>
    /// Keeps an index into a fixed array and a cached current value. The cached value is recomputed
    /// only when &lt;&lt; or &gt;&gt; changes the index, so edits to CurrentValue last until the
    /// user navigates away. Coming back to the same index produces a fresh value through the clone
    /// method.
    /// </summary>
    private class GUILister<T>
    {

        private T[] list;
        private int index;
        private Func<T, string> nameLambda;
        private Func<T, T> cloneMethod;
        private T currentValue;

        public GUILister(int initialIndex, T[] list, Func<T,string> nameLambda = null, Func<T, T> cloneMethod = null)
        {
            this.index = initialIndex;
            this.list = list;
            this.nameLambda = nameLambda;
            this.cloneMethod = cloneMethod;
            this.currentValue = CloneCurrentValue();
        }

        /// <summary>
        /// With an index out of range the result is default(T); the clone method still receives
        /// that value when one is set.
        /// </summary>
        private T CloneCurrentValue()
        {
            T res = default(T);

            if (index >= 0 && index < list.Length)
            {
                res = list[index];
            }

            if (cloneMethod != null)
            {
                res = cloneMethod(res);
            }

            return res;
        }

        public T CurrentValue
        {
            get
            {
                return currentValue;
            }
        }

        public void OnGUI(int verticalSize = 25)
        {
            GUILayout.BeginHorizontal();
            // Both arrow buttons wrap around. With an empty list, << sets the index to -1 and >>
            // sets it to 0, and both are out of range, so the label shows "None".
            if (GUILayout.Button("<<", GUILayout.MinHeight(verticalSize)))
            {
                if (index - 1 < 0)
                {
                    index = list.Length - 1;
                }
                else
                {
                    --index;
                }
                currentValue = CloneCurrentValue();
            }
            if (index >= 0 && index < list.Length)
            {
                GUILayout.Label(nameLambda != null ? nameLambda(list[index]) : list[index].ToString());
            }
            else
            {
                GUILayout.Label("None");
            }
            if (GUILayout.Button(">>", GUILayout.MinHeight(verticalSize)))
            {
                if (index + 1 >= list.Length)
                {
                    index = 0;
                }
                else
                {
                    ++index;
                }
                currentValue = CloneCurrentValue();
            } 
            GUILayout.EndHorizontal();
        }

    }


    private struct BattleSimulationDefinition
    {
        public List<List<HeroData>> enemyWaves;
        public List<HeroData> playerHeroes;
        public int simulationCount;
        public int playerVictoryCount;
        public int errorCount;
        public int turnCount;
        public int enemyHeroesKillCount;
        public int playerHeroesKillCount;
        public float simulationTime;
    }

    /// <summary>
    /// Holds the current battle inputs and the counters accumulated by SimulateBattle.
    /// BuildBattleDefinition replaces it whenever OnGUI detects an edit.
    /// </summary>
    BattleSimulationDefinition battleDef = new BattleSimulationDefinition();

    private string previousHeroesKV;
    private string previousJSON;

    HeroData heroCopy;

    private enum EditMode
    {
        Waves = 1,
        PlayerHeroes = 2,
        Prizes = 3
    }
}
