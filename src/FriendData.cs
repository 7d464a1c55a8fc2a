/*
 * Parses a friend record (player id, name, last update time, one hero and that hero's runes) and a
 * per-friend record of when the player last helped them. FriendData can also be turned back into a
 * hashtable, while FriendHelpData is only read. Both array parsers skip entries that are not
 * hashtables and return null for input that is not an array.
 */
using System.Collections;
using System.Collections.Generic;

public class FriendData
{
    public string playerId;
    public string name;
    public int lastUpdateTime;
    public HeroData hero;
    public RuneData[] heroRunes;

    public static FriendData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;
        return new FriendData()
        {
            playerId = MiniJSONUtils.GetString(ht, "playerId", string.Empty),
            name = MiniJSONUtils.GetString(ht, "name", string.Empty),
            lastUpdateTime = MiniJSONUtils.GetInt32(ht, "lastUpdateTime", 0),
            hero = HeroData.FromJson(MiniJSONUtils.GetJson(ht, "hero", null)),
            heroRunes = RuneData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "heroRunes", null)),
        };
    }

    public static FriendData[] FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList)) return null;

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<FriendData> dataList = new List<FriendData>();
        for (int i = 0; i < jsonArray.Count; ++i)
        {
		    FriendData data = FromJson(jsonArray[i]);
            if (data != null)
                dataList.Add(data);
        }
        return dataList.ToArray();
    }
	
    /// <summary>
    /// Always writes playerId, name and lastUpdateTime, and writes the hero only when it is set;
    /// heroRunes is not written.
    /// </summary>
    public Hashtable ToJson()
    {
        Hashtable jsonObj = new Hashtable();
        MiniJSONUtils.SetString(jsonObj, "playerId", playerId);
        MiniJSONUtils.SetString(jsonObj, "name", name);
        MiniJSONUtils.SetInt32(jsonObj, "lastUpdateTime", lastUpdateTime);
        if (hero != null)
            MiniJSONUtils.SetJson(jsonObj, "hero", hero.ToJson());
        return jsonObj;
    }
}

public class FriendHelpData
{
    public string playerId;
    /// <summary>
    /// Server time of the last help, compared by FriendListData.CanHelpFriend against the help
    /// cooldown.
    /// </summary>
    public int lastHelpTime;

    public static FriendHelpData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;
        return new FriendHelpData()
        {
            playerId = MiniJSONUtils.GetString(ht, "playerId", string.Empty),
            lastHelpTime = MiniJSONUtils.GetInt32(ht, "lastHelpTime", 0),
        };
    }

    public static FriendHelpData[] FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList)) return null;

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<FriendHelpData> dataList = new List<FriendHelpData>();
        for (int i = 0; i < jsonArray.Count; ++i)
        {
            FriendHelpData data = FromJson(jsonArray[i]);
            if (data != null)
                dataList.Add(data);
        }
        return dataList.ToArray();
    }
}
