using UnityEngine;
using System.Collections;

/// <summary>
/// Battle against another player's squad. It adds to BattleData the honor and level values captured
/// when the battle was initiated.
/// </summary>
public class MultiplayerBattleData : BattleData
{
    // Members
    private const string SLOT_RESOURCE_NAME = "Recordings/slot-{0}";   // resource name template for slot recording

    public int playerHonorPoints;     // player honor points at the time the battle is initiated
    public int playerLevel;           // player level at the time the battle is initiated
    public int enemyHonorPoints;      // enemy honor points at the time the battle is initiated
    public int enemyLevel;            // enemy level at the time the battle is initiated
    public string enemyPartyBuff;
    /// <summary>
    /// Worked example: 1200 honor at initiation and a delta of -15 put the player at 1185.
    /// </summary>
    public int playerDeltaHonorPoints;  // player honor gain/loss (delta from the player's original status when this battle was generated)
    public int enemyDeltaHonorPoints;   // enemy honor delta points from the time the battle was initiated
    public int masterListUniqueIdentifier;

    public bool revenge = false;

    // Enemy Squad
    public SquadData enemySquadData = new SquadData();

    /// <summary>
    /// These read enemySquadData, which starts as a new SquadData so they work before parsing.
    /// FromJson replaces that object.
    /// </summary>
    public override string EnemyName
    {
        get { return enemySquadData.Name; }
    }
    public override string EnemyPlayerId
    {
        get { return enemySquadData.PlayerId; }
    }
    public override SquadData EnemySquadData
    {
        get { return enemySquadData; }
    }

    public static MultiplayerBattleData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;

        MultiplayerBattleData data = new MultiplayerBattleData();
        // The shared BattleData fields are read first, then the fields specific to this class.
        BattleData.SetBattleDataFromJson(data, json);
        data.playerHonorPoints = MiniJSONUtils.GetInt32(json, "playerHonorPoints", 0);
        data.playerLevel = MiniJSONUtils.GetInt32(json, "playerLevel", 0);
        data.enemyHonorPoints = MiniJSONUtils.GetInt32(json, "enemyHonorPoints", 0);
        data.enemyLevel = MiniJSONUtils.GetInt32(json, "enemyLevel", 0);
        data.enemyPartyBuff = MiniJSONUtils.GetString(json, "enemyPartyBuff", string.Empty);
        // A missing enemySquadData key passes an empty Hashtable, not null.
        data.enemySquadData = SquadData.FromJson(MiniJSONUtils.GetJson(json, "enemySquadData", new Hashtable()));
        data.playerDeltaHonorPoints = MiniJSONUtils.GetInt32(json, "playerDeltaHonorPoints", 0);
        data.enemyDeltaHonorPoints = MiniJSONUtils.GetInt32(json, "enemyDeltaHonorPoints", 0);
        data.masterListUniqueIdentifier = MiniJSONUtils.GetInt32(json, "masterListUniqueIdentifier", 0);
        return data;
    }

    /// <summary>
    /// All or nothing: one unparsable entry makes the whole result null, where the other
    /// FromJsonArray methods skip bad entries. An empty array gives an empty result.
    /// </summary>
    public static MultiplayerBattleData[] FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList))
            return null;

        ArrayList array = (ArrayList)jsonObj;
        MultiplayerBattleData[] response = new MultiplayerBattleData[array.Count];
        for (int i = 0; i < array.Count; i++)
        {
            MultiplayerBattleData data = MultiplayerBattleData.FromJson(array[i]);
            if (data == null)
            {
                return null;
            }
            response[i] = data;
        }

        return response;
    }

    public Hashtable ToJson()
    {
        return new Hashtable();
    }
}
