/*
 * Holds one player's defense setup (id, level and squad) built from a parsed JSON table. FromJson
 * returns null for anything not a Hashtable, and a missing squadData key gives SquadData.FromJson
 * an empty table.
 */
using System;
using System.Collections;

[Serializable]
public class PlayerDefenseData {
    public string playerId = string.Empty;
    public int playerLevel;
    public SquadData squadData;

    public PlayerDefenseData() {
    }

    public static PlayerDefenseData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;

        return new PlayerDefenseData {
            playerId = MiniJSONUtils.GetString(json, "playerId", string.Empty),
            playerLevel = MiniJSONUtils.GetInt32(json, "playerLevel"),
            squadData = SquadData.FromJson(MiniJSONUtils.GetJson(json, "squadData", new Hashtable()))
        };
    }
}
