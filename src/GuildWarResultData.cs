/*
 * Holds the final outcome of a guild war, with scores and won currency stored per fixed guild
 * slot. The Current and Opponent getters map those slots to the local player's side by comparing
 * WarData.Guild1Id with the player's GuildId; guild 2 is treated as current when it does not
 * match. FromJson fills only the per-slot fields. WarData must be assigned before any getter is
 * used, which GuildWarData does in both FromJson and UpdateFromData.
 */
using System.Collections;

public class GuildWarResultData
{
    public string GuildIdWinner;
    
    public int Guild1WonCurrency;
    public int Guild1Score;
    
    public int Guild2WonCurrency;
    public int Guild2Score;

    public GuildWarData WarData;

    public int CurrentGuildScore
    {
        get
        {
            return WarData.Guild1Id == GameData.Instance.PlayerData.GuildId ? Guild1Score : Guild2Score;
        }
    }
    
    public int OpponentGuildScore
    {
        get
        {
            return WarData.Guild1Id == GameData.Instance.PlayerData.GuildId ? Guild2Score : Guild1Score;
        }
    }
    
    public int CurrentGuildWonCurrency
    {
        get
        {
            return WarData.Guild1Id == GameData.Instance.PlayerData.GuildId ? Guild1WonCurrency : Guild2WonCurrency;
        }
    }

    public int OpponentGuildWonCurrency
    {
        get
        {
            return WarData.Guild1Id == GameData.Instance.PlayerData.GuildId ? Guild2WonCurrency : Guild1WonCurrency;
        }
    }

    #region FromJson

    public static GuildWarResultData FromJson(object jsonObj)
    {
        if (jsonObj is Hashtable)
        {
            Hashtable ht = (Hashtable)jsonObj;

            return new GuildWarResultData()
            {
                GuildIdWinner = MiniJSONUtils.GetString(ht, "GuildIdWinner", string.Empty),

                Guild1WonCurrency = MiniJSONUtils.GetInt32(ht, "Guild1WonCurrency", 0),
                Guild1Score = MiniJSONUtils.GetInt32(ht, "Guild1Score", 0),
                
                Guild2WonCurrency = MiniJSONUtils.GetInt32(ht, "Guild2WonCurrency", 0),
                Guild2Score = MiniJSONUtils.GetInt32(ht, "Guild2Score", 0),
            };
        }
        else
        {
            return null;
        }
    }

    #endregion
}
