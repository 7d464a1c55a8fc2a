/*
 * Parses level-up records, each a level and its prize list, from MiniJSON tables. FromJsonArray
 * runs FromJson over every element and keeps only those that parse, so entries that are not tables
 * are dropped silently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerLevelUpData {
    public int level;
    public PrizeData[] prizes;

    public PlayerLevelUpData() {
    }

    public static PlayerLevelUpData FromJson(object jsonObj) {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        PlayerLevelUpData playerLevelUpData = new PlayerLevelUpData {
            level = MiniJSONUtils.GetInt32(json, "level"),
            prizes = PrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "prizes", new ArrayList())).ToArray()
        };
        return playerLevelUpData;
    }

    public static List<PlayerLevelUpData> FromJsonArray(object jsonObj) {
        // Unlike the notification parsers, input that is not an array gives null here, not an
        // empty list.
        if (!(jsonObj is ArrayList))
            return null;

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<PlayerLevelUpData> playerLevelUpDatas = new List<PlayerLevelUpData>();

        for (int index = 0; index < jsonArray.Count; index++) {
            PlayerLevelUpData playerLevelUpData = PlayerLevelUpData.FromJson(jsonArray[index]);
            if (playerLevelUpData != null)
                playerLevelUpDatas.Add(playerLevelUpData);
        }
        return playerLevelUpDatas;
    }
}
