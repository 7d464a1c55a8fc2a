/*
 * Tracks one war participant: their squad, their attack and defense tallies, and Value, the total
 * that GetDefeatScore splits across the MAX_DEFEATS defense defeats. A member counts as defeated
 * once DefenseDefeats reaches MAX_DEFEATS. FromJson builds members from the war JSON, and
 * UpdateFromData replaces the mutable counters from a server update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildWarMemberData
{
    public const int MAX_DEFEATS = 6;
        
    public string PlayerId;
    public string Name;
    public long PowerRating;
    public SquadData Squad;
    public int DefenseVictories;
    public int DefenseDefeats;
    public int AttackVictories;
    public int AttackDefeats;
    public int UnderAttackUntilTime;

    public int Value;

    public int Score; // Own score
    
    /// <summary>
    /// Uses &gt;= so a count above MAX_DEFEATS still reads as defeated; DefeatsRemaining clamps to
    /// 0 in that case.
    /// </summary>
    public bool IsDefeated
    {
        get
        {
            return DefenseDefeats >= MAX_DEFEATS;
        }
    }

    public int DefeatsRemaining
    {
        get
        {
            return Mathf.Max(MAX_DEFEATS - DefenseDefeats, 0);
        }
    }

    public int BattlesPlayed
    {
        get
        {
            return AttackVictories + AttackDefeats;
        }
    }
    
    public int BattlesWon
    {
        get
        {
            return AttackVictories;
        }
    }

    public int BattlesLost
    {
        get
        {
            return AttackDefeats;
        }
    }
    
    /// <summary>
    /// The difference is clamped at 0, so a lock that has passed, or an UnderAttackUntilTime of 0,
    /// reports 0.
    /// </summary>
    public int GetRemainingUnderAttackUntilTime(int serverTime)
    {
        return Mathf.Max(UnderAttackUntilTime - serverTime, 0);
    }

    #region Defeat Score

    public int GetDefeatScore()
    {
        return GetDefeatScore(Value, DefenseDefeats);
    }

    /// <summary>
    /// Returns the score for the next win against a defender with the given Value who already has
    /// defenseDefeats losses. For any value of 6 or more, the six successive awards add up to
    /// exactly value.
    /// </summary>
    public static int GetDefeatScore(int value, int defenseDefeats)
    {
        // Below 6, each defeat count from 0 through value earns 1 point and later counts earn 0.
        // For value 3 the awards are 1, 1, 1, 1, 0, 0.
        if (value < 6)
        {
            if (defenseDefeats <= value)
                return 1;
            return 0;
        }   
        
        // The first five defeats earn value/6 and the sixth takes the remainder. Value 20 gives 3,
        // 3, 3, 3, 3 and then 20 - 15 = 5.
        if (value < 32)
        {
            if (defenseDefeats < 5)
                return value / 6;
            return value - 5 * (value / 6);
        }

        // From 32 upward, each part takes half of what is left and the last part takes the rest.
        // Value 100 gives 50, 25, 12, 6, 3 and then 4.
        int[] parts = new int[MAX_DEFEATS];
        int sum = value;
        int partsSum = 0;
        for (int i = 0; i < MAX_DEFEATS; i++)
        {
            if (i == MAX_DEFEATS - 1)
                parts[i] = sum;
            else
                parts[i] = sum / 2;
            sum -= parts[i];
            if (value >= 6 && parts[i] == 0)
                parts[i] = 1;
            if (i < MAX_DEFEATS - 1)
                partsSum += parts[i];
        }
        // Recomputes the last part as value minus the first five, so the six parts total exactly
        // value.
        parts[5] = value - partsSum;
        
        List<int> partsList = new List<int>(parts);
        partsList.Sort();
        // After an ascending sort, the index 5 - min(defenseDefeats, 5) hands out the largest part
        // first. For value 100 the awards are 50, 25, 12, 6, 4, 3, and any later defeat keeps
        // earning 3.
        return partsList[MAX_DEFEATS - 1 - Mathf.Min(defenseDefeats, MAX_DEFEATS - 1)];
    }

    #endregion
    
    /// <summary>
    /// Overwrites the tallies, Score and UnderAttackUntilTime wholesale; Name, Squad, PowerRating
    /// and Value keep their parsed values.
    /// </summary>
    public void UpdateFromData(GuildWarUpdateMemberData updateData)
    {
        DefenseVictories = updateData.dv;
        DefenseDefeats = updateData.dd;
        AttackVictories = updateData.av;
        AttackDefeats = updateData.ad;
        Score = updateData.sc;
        UnderAttackUntilTime = updateData.ua;
    }

    #region FromJson

    public static GuildWarMemberData FromJson(object jsonObj)
    {
        if (jsonObj is Hashtable)
        {
            Hashtable ht = (Hashtable)jsonObj;

            GuildWarMemberData guildWarMemberData = new GuildWarMemberData();
            guildWarMemberData.PlayerId = MiniJSONUtils.GetString(ht, "PlayerId", string.Empty);
            guildWarMemberData.Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
            guildWarMemberData.PowerRating = MiniJSONUtils.GetInt64(ht, "PowerRating", 0);
            guildWarMemberData.Squad = SquadData.FromJson(MiniJSONUtils.GetJson(ht, "Squad", null));
            guildWarMemberData.DefenseVictories = MiniJSONUtils.GetInt32(ht, "DefenseVictories", 0);
            guildWarMemberData.DefenseDefeats = MiniJSONUtils.GetInt32(ht, "DefenseDefeats", 0);
            guildWarMemberData.AttackVictories = MiniJSONUtils.GetInt32(ht, "AttackVictories", 0);
            guildWarMemberData.AttackDefeats = MiniJSONUtils.GetInt32(ht, "AttackDefeats", 0);
            guildWarMemberData.UnderAttackUntilTime = MiniJSONUtils.GetInt32(ht, "UnderAttackUntilTime", 0);
            guildWarMemberData.Value = MiniJSONUtils.GetInt32(ht, "Value", 0);
            guildWarMemberData.Score = MiniJSONUtils.GetInt32(ht, "Score", 0);
            return guildWarMemberData;
        }
        else
        {
            return null;
        }
    }
    
    /// <summary>
    /// Drops elements that FromJson rejects as non-objects, and returns null rather than an empty
    /// list for input that is not an ArrayList.
    /// </summary>
    public static List<GuildWarMemberData> FromJsonArray(object jsonObj)
    {
        if (jsonObj is ArrayList)
        {
            ArrayList array = (ArrayList)jsonObj;
            List<GuildWarMemberData> list = new List<GuildWarMemberData>();
            for (int i = 0; i < array.Count; i++)
            {
                GuildWarMemberData data = FromJson(array[i]);
                if (data != null)
                    list.Add(data);
            }
            return list;
        }
        else
        {
            return null;
        }
    }

    #endregion
}
