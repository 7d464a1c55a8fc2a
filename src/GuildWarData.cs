/*
 * Holds the client-side state of one war between two guilds and derives per-side figures from the
 * member lists. Every side-relative getter compares Guild1Id with the local player's GuildId from
 * GameData: guild 1 counts as the player's side on a match, and guild 2 in every other case.
 * Scores and battle counts are summed from the members only while State is War or End. FromJson
 * builds the object, UpdateBattleResult applies a locally finished battle, and UpdateFromData
 * overwrites counters, state and result from a server update. Both parsing and updating point
 * Result.WarData back at this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildWarData
{
    public const int GUILD_WAR_TOTAL_SCORE = 1000;
    
    public string Id;
    public string Guild1Id;
    public string Guild2Id;
    
    public int CreationTime;
    public GuildWarState State;
    /// <summary>
    /// Compared against serverTime in IsInState, so it must use the same clock as the server time
    /// the caller passes.
    /// </summary>
    public int StateEndTime;
    
    public List<GuildWarMemberData> Guild1Members;
    public List<GuildWarMemberData> Guild2Members;

    public GuildWarResultData Result;

    public int LastUpdateTime;

    #region Getters

    public string OpponentGuildId
    {
        get
        {
            // If the player belongs to neither guild, this returns Guild1Id, just as
            // CurrentGuildId returns Guild2Id.
            return Guild1Id == GameData.Instance.PlayerData.GuildId ? Guild2Id : Guild1Id;
        }
    }
    
    public string CurrentGuildId
    {
        get
        {
            return Guild1Id == GameData.Instance.PlayerData.GuildId ? Guild1Id : Guild2Id;
        }
    }

    public List<GuildWarMemberData> OpponentGuildMembers
    {
        get
        {
            return Guild1Id == GameData.Instance.PlayerData.GuildId ? Guild2Members : Guild1Members;
        }   
    }

    public List<GuildWarMemberData> CurrentGuildMembers
    {
        get
        {
            return Guild1Id == GameData.Instance.PlayerData.GuildId ? Guild1Members : Guild2Members;
        }
    }

    /// <summary>
    /// Outside the War and End states, this getter and the other aggregates below return 0 even
    /// when members carry counts. Battles won and lost count attacks only, because the member
    /// properties return AttackVictories and AttackDefeats.
    /// </summary>
    public int CurrentGuildBattlesWon
    {
        get
        {
            int capturedBattlesWon = 0;
            if (State == GuildWarState.War || State == GuildWarState.End)
            {
                foreach (GuildWarMemberData member in CurrentGuildMembers)
                    capturedBattlesWon += member.BattlesWon;
            }
            return capturedBattlesWon;
        }
    }

    public int CurrentGuildBattlesLost
    {
        get
        {
            int capturedBattlesLost = 0;
            if (State == GuildWarState.War || State == GuildWarState.End)
            {
                foreach (GuildWarMemberData member in CurrentGuildMembers)
                    capturedBattlesLost += member.BattlesLost;
            }
            return capturedBattlesLost;
        }
    }

    public int CurrentGuildDefeatedMembersCount
    {
        get
        {
            int defeated = 0;
            if (State == GuildWarState.War || State == GuildWarState.End)
            {
                foreach (GuildWarMemberData member in CurrentGuildMembers)
                {
                    if (member.IsDefeated)
                        defeated++;
                }
            }
            return defeated;
        }
    }

    public int CurrentGuildScore
    {
        get
        {
            int currentGuildScore = 0;
            if (State == GuildWarState.War || State == GuildWarState.End)
            {
                foreach (GuildWarMemberData member in CurrentGuildMembers)
                    currentGuildScore += member.Score;
            }
            return currentGuildScore;
        }
    }

    public int OpponentGuildBattlesWon
    {
        get
        {
            int capturedBattlesWon = 0;
            if (State == GuildWarState.War || State == GuildWarState.End)
            {
                foreach (GuildWarMemberData member in OpponentGuildMembers)
                    capturedBattlesWon += member.BattlesWon;
            }
            return capturedBattlesWon;
        }
    }

    public int OpponentGuildBattlesLost
    {
        get
        {
            int capturedBattlesLost = 0;
            if (State == GuildWarState.War || State == GuildWarState.End)
            {
                foreach (GuildWarMemberData member in OpponentGuildMembers)
                    capturedBattlesLost += member.BattlesLost;
            }
            return capturedBattlesLost;
        }
    }

    public int OpponentGuildDefeatedMembersCount
    {
        get
        {
            int defeated = 0;
            if (State == GuildWarState.War || State == GuildWarState.End)
            {
                foreach (GuildWarMemberData member in OpponentGuildMembers)
                {
                    if (member.IsDefeated)
                        defeated++;
                }
            }
            return defeated;   
        }
    }

    public int OpponentGuildScore
    {
        get
        {
            int opponentGuildScore = 0;
            if (State == GuildWarState.War || State == GuildWarState.End)
            {
                foreach (GuildWarMemberData member in OpponentGuildMembers)
                    opponentGuildScore += member.Score;
            }
            return opponentGuildScore;
        }
    }

    /// <summary>
    /// Sums BattlesPlayed, which counts attacks only, over both member lists, so each battle
    /// recorded through UpdateBattleResult adds exactly 1.
    /// </summary>
    public int TotalBattlesPlayed
    {
        get
        {
            int totalBattles = 0;
            if (State == GuildWarState.War || State == GuildWarState.End)
            {
                foreach (GuildWarMemberData member in CurrentGuildMembers)
                    totalBattles += member.BattlesPlayed;
                foreach (GuildWarMemberData member in OpponentGuildMembers)
                    totalBattles += member.BattlesPlayed;
            }
            return totalBattles;
        }
    }

    /// <summary>
    /// Returns true only if State is War and each side still has a member below MAX_DEFEATS defense
    /// defeats. Unlike CanStartBattle, it ignores StateEndTime. An empty member list counts as
    /// fully defeated, because 0 defeated equals a Count of 0.
    /// </summary>
    public bool CanPlayMoreBattles
    {
        get
        {
            if (State != GuildWarState.War)
                return false;

            bool allMembersCurrentDefeated = CurrentGuildDefeatedMembersCount == CurrentGuildMembers.Count;
            bool allMembersOpponentDefeated = OpponentGuildDefeatedMembersCount == OpponentGuildMembers.Count;

            if (allMembersCurrentDefeated)
                return false;
            if (allMembersOpponentDefeated)
                return false;
            
            return true;
        }
    }

    #endregion

    /// <summary>
    /// Requires both the matching state and serverTime strictly before StateEndTime. With
    /// StateEndTime 1000, a serverTime of 999 passes and 1000 fails.
    /// </summary>
    public bool IsInState(GuildWarState state, int serverTime)
    {
        return State == state && serverTime < StateEndTime;
    }

    public bool CanStartBattle(int serverTime)
    {
        return IsInState(GuildWarState.War, serverTime);
    }

    public GuildWarMemberData GetCurrentMember()
    {
        return GetMemberById(GameData.Instance.PlayerData.PlayerId);
    }

    /// <summary>
    /// Searches Guild1Members before Guild2Members and returns the first match, so an id present in
    /// both lists resolves to the guild 1 entry. Both lists must be non-null, which after FromJson
    /// holds only if both member arrays were present.
    /// </summary>
    public GuildWarMemberData GetMemberById(string playerId)
    {
        GuildWarMemberData member = null;
        if (member == null)
            member = Guild1Members.Find(x => x.PlayerId == playerId);
        if (member == null)
            member = Guild2Members.Find(x => x.PlayerId == playerId);
        return member;
    }
    
    /// <summary>
    /// Uses the same search order as GetMemberById. Returns Guild1Id or Guild2Id for the list
    /// holding the player, and null when neither does.
    /// </summary>
    public string GetGuildIdByMemberId(string playerId)
    {
        for (int i = 0; i < Guild1Members.Count; i++)
        {
            if (Guild1Members[i].PlayerId == playerId)
                return Guild1Id;
        }
        for (int i = 0; i < Guild2Members.Count; i++)
        {
            if (Guild2Members[i].PlayerId == playerId)
                return Guild2Id;
        }
        return null;
    }
    
    /// <summary>
    /// Applies one battle between the attacker in playerSquadData and the defender in
    /// enemySquadData. Returns false without changes when either player is not in the war or the
    /// defender already has MAX_DEFEATS defense defeats.
    /// </summary>
    public bool UpdateBattleResult(GuildBattleData battleData)
    {
        GuildWarMemberData member = GetMemberById(battleData.playerSquadData.PlayerId);
        GuildWarMemberData enemyMember = GetMemberById(battleData.enemySquadData.PlayerId);

        if (member == null || enemyMember == null)
            return false;
        
        if (enemyMember.IsDefeated)
            return false;

        // The defender's attack lock is cleared whether the attack was won or lost.
        enemyMember.UnderAttackUntilTime = 0;
        
        if (battleData.result.result == BattleResultDataType.PlayerWon)
        {
            // GetDefeatScore reads DefenseDefeats, so it must run before the increment below. A
            // defender with Value 100 and 0 defense defeats gives 50 here, and the next win
            // against them gives 25.
            member.Score += enemyMember.GetDefeatScore();
            member.AttackVictories++;
            enemyMember.DefenseDefeats++;
        }
        else
        {
            member.AttackDefeats++;
            enemyMember.DefenseVictories++;
        }
        return true;
    }

    /// <summary>
    /// Member counters are replaced rather than added to, and entries whose pi matches no member
    /// are ignored. State, StateEndTime, Result and LastUpdateTime are then overwritten
    /// unconditionally, so a null re clears any earlier result.
    /// </summary>
    public void UpdateFromData(GuildWarUpdateData updateData)
    {
        Debug.Log("Updating GuildWarData - old update time: " + LastUpdateTime + " new update time: " + updateData.lu);
        foreach (GuildWarUpdateMemberData updateMemberData in updateData.mu)
        {
            GuildWarMemberData memberData = GetMemberById(updateMemberData.pi);
            if (memberData != null)
                memberData.UpdateFromData(updateMemberData);
        }

        State = updateData.st;
        StateEndTime = updateData.se;
        Result = updateData.re;
        // The GuildWarResultData getters read WarData.Guild1Id, so this back-reference must be set
        // before anything asks the result for current or opponent values.
        if (Result != null)
            Result.WarData = this;
        LastUpdateTime = updateData.lu;
    }

    #region FromJson

    /// <summary>
    /// Returns null for anything but a Hashtable. String fields default to empty and integers to 0.
    /// A missing member array leaves that list null, because FromJsonArray returns null for
    /// non-ArrayList input.
    /// </summary>
    public static GuildWarData FromJson(object jsonObj)
    {
        if (jsonObj is Hashtable)
        {
            Hashtable ht = (Hashtable)jsonObj;

            GuildWarData guildWarData = new GuildWarData();
            guildWarData.Id = MiniJSONUtils.GetString(ht, "Id", string.Empty);
            guildWarData.Guild1Id = MiniJSONUtils.GetString(ht, "Guild1Id", string.Empty);
            guildWarData.Guild2Id = MiniJSONUtils.GetString(ht, "Guild2Id", string.Empty);
            guildWarData.CreationTime = MiniJSONUtils.GetInt32(ht, "CreationTime", 0);
            guildWarData.State = (GuildWarState)MiniJSONUtils.GetInt32(ht, "State", 0);
            guildWarData.StateEndTime = MiniJSONUtils.GetInt32(ht, "StateEndTime", 0);
            guildWarData.Guild1Members = GuildWarMemberData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "Guild1Members", null));
            guildWarData.Guild2Members = GuildWarMemberData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "Guild2Members", null));
            guildWarData.Result = GuildWarResultData.FromJson(MiniJSONUtils.GetJson(ht, "Result", null));
            guildWarData.LastUpdateTime = MiniJSONUtils.GetInt32(ht, "LastUpdateTime", 0);
            // Sets the same back-reference as UpdateFromData, because GuildWarResultData.FromJson
            // leaves WarData unset.
            if (guildWarData.Result != null)
                guildWarData.Result.WarData = guildWarData;
            return guildWarData;
        }
        else
        {
            return null;
        }
    }

    #endregion
}
