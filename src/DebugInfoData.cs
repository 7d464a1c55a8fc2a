/*
 * Takes a snapshot of player state to check that client and server agree after a command. The
 * client builds its snapshot from PlayerData, the server's snapshot comes from JSON, and Validate
 * on the client snapshot compares the two field by field. Each mismatch logs a warning rather than
 * stopping. The squad totals are sums over all heroes, so they catch drift without comparing
 * heroes one by one.
 */
using System;
using System.Collections;
using UnityEngine;

public class DebugInfoData
{
    public string commandId;
    public int gold;
    public int gems;
    public int pvpCurrency;
    public int honorPoints;
    public int spEnergy;
    public int mpEnergy;
    public int guEnergy;
    public int playerXp;
    public int playerLevel;
    public string activeTutorialId;
    public int activeTutorialStep;
    public string questProgressId;
    public int questProgressWonCount;
    public int totalSquadXp;
    public int totalSquadLevels;

    /// <summary>
    /// Parameterless constructor used by the object initializer in FromJson.
    /// </summary>
    public DebugInfoData()
    {
    }

    public DebugInfoData(string commandId, PlayerData playerData)
    {
        this.commandId = commandId;
        
        this.gold = playerData.Gold;
        this.pvpCurrency = playerData.PvpCurrency;
        this.gems = playerData.Gems;
        this.honorPoints = playerData.HonorPoints;
        // The three energy values come from the PlayerData debug energy properties for single
        // player, multiplayer and guild.
        this.spEnergy = playerData.DebugEnergySinglePlayer;
        this.mpEnergy = playerData.DebugEnergyMultiplayer;
        this.guEnergy = playerData.DebugEnergyGuild;
        this.playerXp = playerData.XP;
        this.playerLevel = playerData.Level;
        this.activeTutorialId = playerData.ActiveTutorialId;
        this.activeTutorialStep = playerData.ActiveTutorialStep;
        this.questProgressId = playerData.QuestProgress.DebugId;
        this.questProgressWonCount = playerData.QuestProgress.DebugWonCount;

        // A missing squad or hero list leaves both totals at 0. Example: heroes at levels 3 and 5
        // give totalSquadLevels 8.
        if (playerData.SquadData != null && playerData.SquadData.Heroes != null)
        {
            for (int i = 0; i < playerData.SquadData.Heroes.Count; i++)
            {
                totalSquadLevels += playerData.SquadData.Heroes[i].Level;
                totalSquadXp += playerData.SquadData.Heroes[i].Xp;
            }
        }
    }

    public static DebugInfoData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable ht = (Hashtable)jsonObj;

        // commandId is not read, so the parsed snapshot has a null command id. Validate logs the
        // id of the instance it is called on. A missing quest progress id becomes "0", while the
        // other string field defaults to empty, and the client value must match it to compare
        // equal.
        return new DebugInfoData
        {
            gold = MiniJSONUtils.GetInt32(ht, "gold", 0),
            gems = MiniJSONUtils.GetInt32(ht, "gems", 0),
            pvpCurrency = MiniJSONUtils.GetInt32(ht, "pvpCurrency", 0),
            honorPoints = MiniJSONUtils.GetInt32(ht, "honorPoints", 0),
            spEnergy = MiniJSONUtils.GetInt32(ht, "spEnergy", 0),
            mpEnergy = MiniJSONUtils.GetInt32(ht, "mpEnergy", 0),
            guEnergy = MiniJSONUtils.GetInt32(ht, "guEnergy", 0),
            playerXp = MiniJSONUtils.GetInt32(ht, "playerXp", 0),
            playerLevel = MiniJSONUtils.GetInt32(ht, "playerLevel", 0),
            activeTutorialId = MiniJSONUtils.GetString(ht, "activeTutorialId", string.Empty),
            activeTutorialStep = MiniJSONUtils.GetInt32(ht, "activeTutorialStep", 0),
            questProgressId = MiniJSONUtils.GetString(ht, "questProgressId", "0"),
            questProgressWonCount = MiniJSONUtils.GetInt32(ht, "questProgressWonCount", 0),
            totalSquadXp = MiniJSONUtils.GetInt32(ht, "totalSquadXp", 0),
            totalSquadLevels = MiniJSONUtils.GetInt32(ht, "totalSquadLevels", 0),
        };
    }

    /// <summary>
    /// Call this on the client snapshot, passing the server one. Each field is checked on its own,
    /// so several mismatches log several warnings.
    /// </summary>
    public void Validate(DebugInfoData serverDebugInfo)
    {
        Assert(this.gold, serverDebugInfo.gold, "gold");
        Assert(this.gems, serverDebugInfo.gems, "gems");
        Assert(this.pvpCurrency, serverDebugInfo.pvpCurrency, "pvpCurrency");
        Assert(this.honorPoints, serverDebugInfo.honorPoints, "honorPoints");
        Assert(this.spEnergy, serverDebugInfo.spEnergy, "spEnergy");
        Assert(this.mpEnergy, serverDebugInfo.mpEnergy, "mpEnergy");
        Assert(this.guEnergy, serverDebugInfo.guEnergy, "guEnergy");
        Assert(this.playerLevel, serverDebugInfo.playerLevel, "playerLevel");
        Assert(this.playerXp, serverDebugInfo.playerXp, "playerXp");
        Assert(this.activeTutorialId, serverDebugInfo.activeTutorialId, "activeTutorialId");
        Assert(this.activeTutorialStep, serverDebugInfo.activeTutorialStep, "activeTutorialStep");
        Assert(this.questProgressId, serverDebugInfo.questProgressId, "questProgressId");
        Assert(this.questProgressWonCount, serverDebugInfo.questProgressWonCount, "questProgressWonCount");
        Assert(this.totalSquadXp, serverDebugInfo.totalSquadXp, "totalSquadXp");
        Assert(this.totalSquadLevels, serverDebugInfo.totalSquadLevels, "totalSquadLevels");
    }

    /// <summary>
    /// Compares through IComparable, so int fields are boxed and string fields need a non-null
    /// client value. The log names the field next to both the client value and the server value.
    /// </summary>
    private void Assert<T>(T client, T server, string name) where T : IComparable
    {
        if (client.CompareTo(server) != 0)
        {
            Debug.LogWarning(String.Format("SYNC ERROR - Command {0} - Client {1}: {2} Server {1} : {3}", this.commandId, name, client, server));
        }
    }
}
