/*
 * Runs debug cheats. The constructor sends the cheat id and three string parameters with the
 * server time, and immediately applies the same cheat to the global player and squad data through
 * HandleCheat. The id is kept so OnResponseOk can run follow-ups that need server data, such as
 * replacing guild or war state or reloading a rune from JSON. Parameters arrive as strings and
 * each case parses only the ones it uses, so a malformed number throws FormatException from
 * int.Parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class CmdCheat : GameServerCommand
{
    /// <summary>
    /// Kept for OnResponseOk, which picks its follow-up by the same id the constructor sent.
    /// </summary>
    private string commandId;

    public CmdCheat(string id, string param1, string param2, string param3, int serverTime) : base("cheat")
    {
        commandId = id;
        Parameters.Add("id", id);
        Parameters.Add("param1", param1);
        Parameters.Add("param2", param2);
        Parameters.Add("param3", param3);
        Parameters.Add("serverTime", serverTime);

        // Local state changes before any response arrives; the server receives the same id and
        // parameters.
        HandleCheat(id, param1, param2, param3, serverTime, GameData.Instance.PlayerData, GameData.Instance.PlayerData.SquadData);
    }

    /// <summary>
    /// Applies one cheat by id to the given player and squad; an id with no case here changes
    /// nothing. The data comes in as arguments, yet runeAdd, boostEditExpirationTime,
    /// clearFriendsHelp and resetFirstTimeOffers read GameData.Instance.PlayerData instead.
    /// </summary>
    public static void HandleCheat(string id, string param1, string param2, string param3, int serverTime, PlayerData playerData, SquadData squadData)
    {
        switch (id)
        {
            case "awakeHero":
                {
                    int heroId = int.Parse(param1);
                    HeroData hero = squadData.GetHeroById(heroId);
                    // Only heroes whose parameters name an awaken id are awakened, and an unknown
                    // instance id does nothing.
                    if (hero != null && !string.IsNullOrEmpty(hero.Parameters.AwakenId))
                    {
                        hero.Awake(hero.Parameters.AwakenId);
                    }
                }
                break;

            case "addPlayerXp":
                {
                    int xp = int.Parse(param1);
                    playerData.AddXp(xp, serverTime);
                }
                break;

            case "playerSetLevel":
                {
                    int level = int.Parse(param1);
                    // Accepts levels from 0 up to the master list's maximum; any other value is
                    // ignored.
                    if (level >= 0 && level <= MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetMaxLevel())
                    {
                        playerData.SetLevel(level);
                        // XP is then kept below the next threshold. At the top level it becomes 0;
                        // otherwise it is clamped, so XP 1500 with NextLevelXp 1000 becomes 999.
                        if (!MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.HasNextLevel(playerData.Level))
                        {
                            playerData.SetXp(0);
                        }
                        else
                        {
                            playerData.SetXp(Math.Min(playerData.XP, MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(playerData.Level).NextLevelXp - 1));
                        }
                    }
                }
                break;

            case "playerSetXp":
                {
                    int xp = int.Parse(param1);
                    // Ignored for negative values or at the top level. Otherwise it is clamped the
                    // same way, so 5000 with NextLevelXp 1000 sets 999.
                    if (xp >= 0 && MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.HasNextLevel(playerData.Level))
                    {
                        playerData.SetXp(Math.Min(xp, MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel(playerData.Level).NextLevelXp - 1));
                    }
                }
                break;

            case "addScrolls":
                {
                    string scrollType = param1;
                    int count = int.Parse(param2);
                    playerData.Inventory.AddScroll(scrollType, count);
                }
                break;

            case "removeScrolls":
                {
                    string scrollType = param1;
                    int count = int.Parse(param2);
                    playerData.Inventory.RemoveScroll(scrollType, count);
                }
                break;

            case "setFirstGemScrollUsed":
                {
                    // bool.Parse accepts only true or false, in any letter case, and throws on
                    // anything else.
                    bool firstTimeGemScrollUsed = bool.Parse(param1);
                    playerData.firstTimeGemScrollUsed = firstTimeGemScrollUsed;
                }
                break;

            case "addLuckyStones":
                {
                    string luckyStoneType = param1;
                    int count = int.Parse(param2);
                    playerData.Inventory.AddLuckyStone(luckyStoneType, count);
                }
                break;

            case "removeLuckyStones":
                {
                    string luckyStoneType = param1;
                    int count = int.Parse(param2);
                    playerData.Inventory.RemoveLuckyStone(luckyStoneType, count);
                }
                break;

            case "addResources":
                {
                    string resourceId = param1;
                    int count = int.Parse(param2);
                    playerData.Inventory.AddResources(resourceId, count);
                }
                break;

            case "removeResources":
                {
                    string resourceId = param1;
                    int count = int.Parse(param2);
                    playerData.Inventory.RemoveResources(resourceId, count);
                }
                break;

            case "setTransmutationPoints":
                {
                    int transmutationPoints = int.Parse(param1);
                    playerData.SetTransmutationPoints(transmutationPoints);
                }
                break;

            case "addGold":
                {
                    int goldAmount = int.Parse(param1);
                    playerData.AddGold(goldAmount, false);
                }
                break;

            case "addPvpCurrency":
                {
                    int pvpTokensAmount = int.Parse(param1);
                    playerData.AddPvpCurrency(pvpTokensAmount);
                }
                break;

            case "removePvpCurrency":
                {
                    int pvpTokensAmount = int.Parse(param1);
                    playerData.RemovePvpCurrency(pvpTokensAmount);
                }
                break;

            case "addGems":
                {
                    int gemsAmount = int.Parse(param1);
                    playerData.AddGems(gemsAmount);
                }
                break;

            case "removeGold":
                {
                    int goldAmount = int.Parse(param1);
                    playerData.RemoveGold(goldAmount);
                }
                break;

            case "removeGems":
                {
                    int gemsAmount = int.Parse(param1);
                    playerData.RemoveGems(gemsAmount);
                }
                break;

            case "addHonorPoints":
                {
                    int honorPointsAmount = int.Parse(param1);
                    playerData.AddOrRemoveHonorPoints(honorPointsAmount);
                }
                break;

            case "removeHonorPoints":
                {
                    int honorPointsAmount = int.Parse(param1);
                    // Negates the amount so the shared add-or-remove call subtracts it.
                    playerData.AddOrRemoveHonorPoints(-honorPointsAmount);
                }
                break;

            case "setSinglePlayerEnergy":
                {
                    int energy = int.Parse(param1);
                    playerData.SetSinglePlayerEnergy(energy, serverTime);
                }
                break;

            case "setMultiplayerEnergy":
                {
                    var newEnergy = int.Parse(param1);
                    playerData.SetMultiplayerEnergy(newEnergy, serverTime);
                }
                break;

            case "setGuildEnergy":
                {
                    var newEnergy = int.Parse(param1);
                    playerData.SetGuildEnergy(newEnergy, serverTime);
                }
                break;

            case "heroSetAvatarId":
                {
                    // The hero cases below use GetHeroById's result directly, so the instance id
                    // must exist in the squad.
                    int heroInstanceId = int.Parse(param1);
                    string heroAvatarId = param2;
                    squadData.GetHeroById(heroInstanceId).SetAvatarId(heroAvatarId);
                }
                break;

            case "heroSetLevel":
                {
                    int heroInstanceId = int.Parse(param1);
                    int heroLevel = int.Parse(param2);
                    squadData.GetHeroById(heroInstanceId).SetLevel(heroLevel);
                }
                break;

            case "heroSetQuality":
                {
                    int heroInstanceId = int.Parse(param1);
                    int heroQuality = int.Parse(param2);
                    squadData.GetHeroById(heroInstanceId).SetQuality((HeroQuality)heroQuality);
                }
                break;

            case "heroSetXp":
                {
                    int heroInstanceId = int.Parse(param1);
                    int xp = int.Parse(param2);
                    squadData.GetHeroById(heroInstanceId).SetXp(xp);
                }
                break;

            case "heroAdd":
                {
                    var avatarId = param1;
                    var heroLevel = int.Parse(param2);
                    // If AddHero returns null the case ends early; otherwise the avatar and level
                    // are set on the new hero.
                    var newHero = squadData.AddHero(true, avatarId);
                    if (newHero == null)
                        break;
                    newHero.SetAvatarId(avatarId);
                    newHero.SetLevel(heroLevel);
                }
                break;

            case "heroRemove":
                {
                    int heroInstanceId = int.Parse(param1);
                    squadData.RemoveHero(squadData.GetHeroById(heroInstanceId));
                }
                break;

            case "setSquadCapacityLevel":
                {
                    int squadCapacityLevel = int.Parse(param1);
                    squadData.SetCapacityLevel(squadCapacityLevel);
                }
                break;

            case "trainingHeroForwardTime":
                {
                    int trainingSlot = int.Parse(param1);
                    int time = int.Parse(param2);
                    TrainingHeroData heroData = squadData.GetTrainingHeroDataBySlot(trainingSlot);
                    // Pulling EndTime earlier by time shortens the remaining training; for
                    // example, 300 moves an end time of 1000 to 700.
                    heroData.EndTime -= time;
                }
                break;

            case "runeAdd":
                {
                    var runeMainStatId = param1;
                    var runeSet = param2;
                    RuneMainStatEntry entry = MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.GetEntryById(runeMainStatId);
                    RuneData newRune = RuneData.CreateRune(entry, runeSet);
                    // Adds the rune to GameData.Instance's squad rather than squadData and
                    // increments Stats.rr. OnResponseOk then reloads a rune from the server's
                    // JSON.
                    GameData.Instance.PlayerData.SquadData.AddRune(newRune);
                    GameData.Instance.PlayerData.Stats.rr++;
                }
                break;

            case "runeRemove":
                {
                    int runeInstanceId = int.Parse(param1);
                    squadData.RemoveRune(runeInstanceId);
                }
                break;

            case "heroSetSkillLevel":
                {
                    int heroInstanceId = int.Parse(param1);
                    string skillId = param2;
                    int level = int.Parse(param3);
                    HeroData hero = squadData.GetHeroById(heroInstanceId);
                    // Accepts levels from 0 to one below the skill's MaxLevel, and only for skills
                    // the hero has. For example, MaxLevel 5 allows 0 to 4.
                    if (hero != null && hero.Parameters.HasSkill(skillId) && level >= 0 && level < MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById(skillId).MaxLevel)
                    {
                        hero.SetSkillLevel(skillId, level);
                    }
                }
                break;

            case "runeEditMainStat":
                {
                    var runeInstanceId = int.Parse(param1);
                    var runeMainStatId = param2;
                    RuneData rune = squadData.GetRuneById(runeInstanceId);
                    RuneMainStatEntry entry = MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.GetEntryById(runeMainStatId);
                    rune.SetMainStat(entry);
                    // Slot and quality follow the chosen main stat entry, not the rune's old
                    // values.
                    rune.slot = entry.Slot;
                    rune.quality = entry.Quality;
                }
                break;

            // runeAddLevel and runeReset make no local change; OnResponseOk reloads the rune from
            // the response.
            case "runeAddLevel":
                break;

            case "runeReset":
                break;

            case "runeEditSet":
                {
                    var runeInstanceId = int.Parse(param1);
                    var runeSet = param2;
                    RuneData rune = squadData.GetRuneById(runeInstanceId);
                    rune.runeSet = runeSet;
                }
                break;


            case "dailyRewardChangeTime":
                {
                    int seconds = int.Parse(param1);
                    DailyRewardData dailyRewardData = playerData.DailyRewardData;
                    // A positive value moves the last reward time later, and a negative value
                    // moves it earlier.
                    dailyRewardData.lastRewardTime += seconds;
                }
                break;

            case "trainingHeroRemove":
                {
                    int heroInstanceId = int.Parse(param1);
                    squadData.RemoveTrainingHero(squadData.GetHeroById(heroInstanceId));
                }
                break;

            // Makes no local change; OnResponseOk reports the reset as an error through
            // GameServer.
            case "resetPlayer":
                break;

            case "boostAdd":
                string addBoostId = param1;
                playerData.Inventory.AddBoost(MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(addBoostId));
                break;

            case "boostRemove":
                string removeBoostId = param1;
                playerData.Inventory.RemoveBoost(MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(removeBoostId));
                break;

            case "boostActivate":
                var activateBoostId = param1;
                BoostEntry boostActivate = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(activateBoostId);
                // Unknown boost ids are skipped; the others are activated at serverTime.
                if (boostActivate != null)
                {
                    playerData.ActiveBoosts.ActivateBoost(boostActivate, serverTime);
                }
                break;

            case "boostDeactivateAll":
                playerData.ActiveBoosts.DeactivateAllBoosts();
                break;

            case "boostEditExpirationTime":
                {
                    string boostId = param1;
                    int timeToChange = int.Parse(param2);
                    // Every active boost with this id is shifted, not only the first, and
                    // timeToChange may be negative.
                    for (int i = 0; i < GameData.Instance.PlayerData.ActiveBoosts.ActiveBoosts.Count; i++)
                    {
                        ActiveBoostData data = GameData.Instance.PlayerData.ActiveBoosts.ActiveBoosts[i];
                        if (data.BoostId == boostId)
                        {
                            data.ExpirationTime += timeToChange;
                        }
                    }
                }
                break;

            case "setTutorialStep":
                {
                    string tutorialId = param1;
                    int step = int.Parse(param2);
                    // Applies steps 0 through step inclusive, in order, so step 2 applies 0, 1 and
                    // 2. At the first missing step it finishes the active tutorial and stops.
                    for (int i = 0; i <= step; i++)
                    {
                        TutorialStepEntry tutorialStepEntry = MasterList<TutorialStepMasterList, TutorialStepEntry>.Instance.GetEntryByIdAndStep(tutorialId, i);
                        if (tutorialStepEntry != null)
                        {
                            PlayerData.ApplyTutorialStepToPlayer(tutorialStepEntry, serverTime, playerData, squadData);
                        }
                        else
                        {
                            playerData.FinishActiveTutorial(serverTime);
                            break;
                        }
                    }
                }
                break;

            case "setMinesFull":
                break;

            case "setTutorialFinished":
                {
                    string tutorialId = param1;
                    // Applies steps from 0 until one is missing, then finishes the tutorial. The
                    // loop runs for at most 100 steps.
                    for (int tempStep = 0; tempStep < 100; tempStep++)
                    {
                        TutorialStepEntry tutorialStepEntry = MasterList<TutorialStepMasterList, TutorialStepEntry>.Instance.GetEntryByIdAndStep(tutorialId, tempStep);
                        if (tutorialStepEntry != null)
                        {
                            PlayerData.ApplyTutorialStepToPlayer(tutorialStepEntry, serverTime, playerData, squadData);
                        }
                        else
                        {
                            playerData.FinishActiveTutorial(serverTime);
                            break;
                        }
                    }
                }
                break;

            case "setTutorialNotFinished":
                {
                    string tutorialId = param1;
                    playerData.RemoveFinishedTutorial(tutorialId);
                }
                break;

            case "setSinglePlayerWonCount":
                {
                    string singlePlayerSection = param1;
                    int wonCount = int.Parse(param2);
                    // Any positive count marks the section won, and zero or less marks it not won,
                    // so exact counts are not stored.
                    if (wonCount > 0)
                    {
                        playerData.SinglePlayerProgress.SetWon(singlePlayerSection);
                    }
                    else
                    {
                        playerData.SinglePlayerProgress.SetNotWon(singlePlayerSection);
                    }
                }
                break;

            case "setActiveQuestWonCount":
                {
                    int wonCount = int.Parse(param1);
                    // Acts only while an active quest exists at serverTime, and keeps the player's
                    // current difficulty for that quest.
                    if (GameData.Instance.ActiveQuest != null && GameData.Instance.ActiveQuest.IsActive(serverTime))
                    {
                        playerData.QuestProgress.SetWonCount(GameData.Instance.ActiveQuest.Id, playerData.QuestProgress.GetDifficulty(GameData.Instance.ActiveQuest.Id), wonCount);
                    }
                }
                break;

            case "setMissionProgress":
                {
                    string missionId = param1;
                    int startValue = int.Parse(param2);
                    // There are three outcomes: 0 or more sets the start value, -1 is stored as
                    // is, and anything below -1 deletes the mission progress, so -5 deletes it.
                    if (startValue >= 0)
                    {
                        playerData.MissionsProgress.SetStartingValue(missionId, startValue);
                    }
                    else if (startValue == -1)
                    {
                        playerData.MissionsProgress.SetStartingValue(missionId, -1);
                    }
                    else
                    {
                        playerData.MissionsProgress.Delete(missionId);
                    }
                }
                break;

            case "addGuildCurrency":
                {
                    int currencyAmount = int.Parse(param1);
                    // The guild currency and guild timing cases do nothing when the player has no
                    // guild.
                    if (playerData.GuildData != null)
                    {
                        playerData.GuildData.AddCurrency(currencyAmount);
                    }
                }
                break;

            case "removeGuildCurrency":
                {
                    int currencyAmount = int.Parse(param1);
                    if (playerData.GuildData != null)
                    {
                        playerData.GuildData.RemoveCurrency(currencyAmount);
                    }
                }
                break;

            case "setGuildUpgradeBoughtLevel":
                {
                    string upgradeId = param1;
                    int upgradeLevel = int.Parse(param2);
                    if (playerData.GuildData != null)
                    {
                        // A level of 0 or more must exist in the guild upgrade master list, or the
                        // case stops here. Negative levels skip this check and remove the upgrade
                        // instead.
                        if (upgradeLevel >= 0 && MasterList<GuildUpgradeMasterList, GuildUpgradeEntry>.Instance.GetEntryByUpgradeIdAndLevel(upgradeId, upgradeLevel) == null)
                        {
                            break;
                        }
                        if (upgradeLevel >= 0)
                        {
                            bool found = false;
                            // Updates the first bought entry with this id, or appends a new entry
                            // when none matches.
                            for (int i = 0; i < playerData.GuildData.BoughtUpgrades.Count; i++)
                            {
                                if (playerData.GuildData.BoughtUpgrades[i].UpgradeId == upgradeId)
                                {
                                    playerData.GuildData.BoughtUpgrades[i].UpgradeLevel = upgradeLevel;
                                    found = true;
                                    break;
                                }
                            }
                            if (found == false)
                            {
                                GuildBoughtUpgradeData data = new GuildBoughtUpgradeData();
                                data.UpgradeId = upgradeId;
                                data.UpgradeLevel = upgradeLevel;
                                playerData.GuildData.BoughtUpgrades.Add(data);
                            }
                        }
                        else
                        {
                            // Removes only the first entry with this id.
                            for (int i = 0; i < playerData.GuildData.BoughtUpgrades.Count; i++)
                            {
                                if (playerData.GuildData.BoughtUpgrades[i].UpgradeId == upgradeId)
                                {
                                    playerData.GuildData.BoughtUpgrades.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }
                }
                break;

            case "setGuildLastUpgradeFinishTime":
                {
                    int time = int.Parse(param1);
                    if (playerData.GuildData != null)
                    {
                        playerData.GuildData.LastUpgradeFinishTime = time;
                    }
                }
                break;

            // addGuildFakePlayer and forceUpdateGuildState make no local change; OnResponseOk
            // replaces the guild data with the server's copy.
            case "addGuildFakePlayer":
                break;

            // Removes the member locally, and OnResponseOk then also replaces the whole guild with
            // the server's copy.
            case "removeGuildPlayer":
                {
                    string playerId = param1;
                    if (playerData.GuildData != null)
                    {
                        playerData.GuildData.RemoveMember(playerId);
                    }
                }
                break;

            case "forceUpdateGuildState":
                break;

            case "setGuildWarStateAndTime":
                {
                    // The war state arrives as its int value. OnResponseOk afterwards replaces the
                    // war data with the server's copy.
                    GuildWarState state = (GuildWarState)(int.Parse(param1));
                    int time = int.Parse(param2);
                    if (playerData.GuildData != null && playerData.GuildData.ActiveWarData != null)
                    {
                        playerData.GuildData.ActiveWarData.State = state;
                        playerData.GuildData.ActiveWarData.StateEndTime = time;
                    }
                }
                break;

            case "setGuildWarMemberScore":
                {
                    string playerId = param1;
                    // param2 must hold at least five comma-separated integers in this order:
                    // attack victories, attack defeats, defense victories, defense defeats and
                    // score, for example 3,1,2,0,150.
                    string[] warTimings = param2.Split(new char[]{ ',' });
                    if (playerData.GuildData != null && playerData.GuildData.ActiveWarData != null)
                    {
                        GuildWarMemberData member = playerData.GuildData.ActiveWarData.GetMemberById(playerId);
                        if (member != null)
                        {
                            member.AttackVictories = int.Parse(warTimings[0]);
                            member.AttackDefeats = int.Parse(warTimings[1]);
                            member.DefenseVictories = int.Parse(warTimings[2]);
                            member.DefenseDefeats = int.Parse(warTimings[3]);
                            member.Score = int.Parse(warTimings[4]);
                        }
                    }
                }
                break;

            case "deleteGuildWar":
                {
                    if (playerData.GuildData != null && playerData.GuildData.ActiveWarData != null)
                    {
                        // Clears both the war id and the war data, and only when war data is
                        // present.
                        playerData.GuildData.ActiveWarId = null;
                        playerData.GuildData.ActiveWarData = null;
                    }
                }
                break;

            case "setLastJoinGuildTime":
                {
                    int time = int.Parse(param1);
                    playerData.SetLastJoinGuildTime(time);
                }
                break;

            case "clearFriendsHelp":
                {
                    GameData.Instance.PlayerData.FriendListData.ClearHelp();
                }
                break;

            case "resetGuildHelp":
                {
                    if (playerData.GuildData != null)
                    {
                        playerData.GuildData.ResetGuildHelp();
                    }
                    // The player-level guild help is reset even when the player has no guild.
                    playerData.ResetGuildHelp();
                }
                break;

            case "clearEventLimits":
                {
                    playerData.EventProgressData.Clear();
                }
                break;

            case "clearDungeonProgress":
                {
                    playerData.DungeonProgressData.Clear();
                }
                break;

            case "resetVaultProgress":
                {
                    playerData.VaultProgress.Clear();
                }
                break;

            case "resetAdNetwork":
                {
                    playerData.AdNetworkData.Clear();
                }
                break;

            case "resetFirstTimeOffers":
                {
                    GameData.Instance.PlayerData.ResetFirstTimeOffers(serverTime);
                }
                break;

            case "setStats":
                {
                    int newValue = int.Parse(param1);
                    // Negative values are clamped to 0, and an unknown key in param2 changes
                    // nothing.
                    if(newValue < 0)
                    {
                        newValue = 0;
                    }

                    switch(param2)
                    {
                        case "sp":
                        playerData.Stats.sp = newValue;
                        break;

                        case "ws":
                        playerData.Stats.ws = newValue;
                        break;

                        case "sno":
                        playerData.Stats.sno = newValue;
                        break;

                        case "sh":
                        playerData.Stats.sh = newValue;
                        break;

                        case "sni":
                        playerData.Stats.sni = newValue;
                        break;

                        case "mp":
                        playerData.Stats.mp = newValue;
                        break;

                        case "wm":
                        playerData.Stats.wm = newValue;
                        break;

                        case "qm":
                        playerData.Stats.qm = newValue;
                        break;

                        case "wq":
                        playerData.Stats.wq = newValue;
                        break;

                        case "dm":
                        playerData.Stats.dm = newValue;
                        break;

                        case "wd":
                        playerData.Stats.wd = newValue;
                        break;

                        case "gm":
                        playerData.Stats.gm = newValue;
                        break;

                        case "gb":
                        playerData.Stats.gb = newValue;
                        break;

                        case "gs":
                        playerData.Stats.gs = newValue;
                        break;

                        case "up":
                        playerData.Stats.up = newValue;
                        break;

                        case "hs":
                        playerData.Stats.hs = newValue;
                        break;

                        case "hh":
                        playerData.Stats.hh = newValue;
                        break;

                        case "hp":
                        playerData.Stats.hp = newValue;
                        break;

                        case "cg":
                        playerData.Stats.cg = newValue;
                        break;

                        case "rr":
                        playerData.Stats.rr = newValue;
                        break;

                        case "es":
                        playerData.Stats.es = newValue;
                        break;

                        case "em":
                        playerData.Stats.em = newValue;
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Runs follow-ups by the stored cheat id. It returns the decoded guild or war data for the
    /// guild cases and null for any other id.
    /// </summary>
    protected override object OnResponseOk(Dictionary<string, object> responseParameters)
    {
        object result = null;

        switch(commandId)
        {
            case "resetPlayer":
                MonoBehaviorSingleton<GameServer>.Instance.SetError("User was reset", GameServerErrorType.Error);
                break;

            case "setGuildWarStateAndTime":
            // Several of these ids have no case in HandleCheat, so this response step is their
            // only local effect.
            case "addGuildWarMemberWonBattle":
            case "addGuildWarMemberLostBattle":
            case "clearGuildWarMemberBattles":
            case "setGuildWarMemberNotDefeated":
            case "setGuildWarMemberDefeated":
                {
                    GuildWarData guildWarData = GuildWarData.FromJson(MiniJSON.jsonDecode((string)responseParameters["data"]));
                    if(guildWarData != null)
                    {
                        // The decoded war replaces the local one only when decoding succeeds, and
                        // GuildData must be non-null at that point.
                        GameData.Instance.PlayerData.GuildData.ActiveWarData = guildWarData;
                    }
                    result = guildWarData;
                }
                break;

            // clearDeck and addPrisoner have no case in HandleCheat; they only restart GameLogic
            // once the server answers.
            case "clearDeck":
                {
                    MonoBehaviorSingleton<GameLogic>.Instance.Restart();
                }
                break;

            case "addPrisoner":
                {
                    MonoBehaviorSingleton<GameLogic>.Instance.Restart();
                }
                break;

            case "addGuildFakePlayer":
            case "removeGuildPlayer":
            case "forceUpdateGuildState":
                {
                    GuildData guildData = GuildData.FromJson(MiniJSON.jsonDecode((string)responseParameters["data"]));
                    if(guildData != null)
                    {
                        // The old war data is saved before GuildData is replaced. It is put back
                        // only when the new guild's ActiveWarId equals that war's Id; otherwise
                        // the new guild keeps whatever FromJson produced.
                        GuildWarData activeWarData = null;
                        if (GameData.Instance.PlayerData.GuildData != null)
                        {
                            activeWarData = GameData.Instance.PlayerData.GuildData.ActiveWarData;
                        }
                        GameData.Instance.PlayerData.GuildData = guildData;
                        if (GameData.Instance.PlayerData.GuildData != null && activeWarData != null && GameData.Instance.PlayerData.GuildData.ActiveWarId == activeWarData.Id)
                        {
                            GameData.Instance.PlayerData.GuildData.ActiveWarData = activeWarData;
                        }
                    }
                    result = guildData;
                }
                break;

            case "runeAdd":
            case "runeAddLevel":
            case "runeReset":
                {
                    // data2 carries the rune instance id and data carries its JSON, so a rune with
                    // that id must already be in the squad.
                    int runeInstanceId = Convert.ToInt32(responseParameters["data2"]);
                    RuneData runeData = GameData.Instance.PlayerData.SquadData.GetRuneById(runeInstanceId);
                    runeData.InitFromJson((Hashtable)MiniJSON.jsonDecode((string)responseParameters["data"]));
                }
                break;
        }
        return result;
    }
}
