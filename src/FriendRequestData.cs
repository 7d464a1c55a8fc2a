/*
 * Turns MiniJSON-style data into friend-request records and checks them against a server time the
 * caller supplies. A Hashtable becomes one record. An ArrayList becomes an array, built by running
 * FromJson on each element and skipping any element that is not a Hashtable.
 */
using System.Collections;

public class FriendRequestData
{
    public string playerId;

    public string playerName;

    public int expirationTime;

    public bool IsExpired(int serverTime)
    {
        // The request is expired at exactly its expiration time: expirationTime 100 with
        // serverTime 100 returns true. A missing expirationTime parses as 0, so that request is
        // expired at any non-negative server time.
        return serverTime >= this.expirationTime;
    }

    public static FriendRequestData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
        {
            return null;
        }
        Hashtable json = (Hashtable)jsonObj;
        return new FriendRequestData
        {
            playerId = MiniJSONUtils.GetString(json, "playerId", string.Empty),
            playerName = MiniJSONUtils.GetString(json, "playerName", string.Empty),
            expirationTime = MiniJSONUtils.GetInt32(json, "expirationTime", 0)
        };
    }

    public static FriendRequestData[] FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList))
        {
            // Input that is not a list gives null, but an empty ArrayList gives an empty array.
            return null;
        }
        ArrayList jsonArray = (ArrayList)jsonObj;
        var list = new System.Collections.Generic.List<FriendRequestData>();
        for (int i = 0; i < jsonArray.Count; i++)
        {
            FriendRequestData friendRequestData = FriendRequestData.FromJson(jsonArray[i]);
            if (friendRequestData != null)
            {
                list.Add(friendRequestData);
            }
        }
        return list.ToArray();
    }
}
