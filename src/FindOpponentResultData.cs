/*
 * Parses the opponents offered for a battle from JSON. Each one holds the opponent's player id,
 * squad, honor points, level, leaderboard position and the honor change tied to a defeat. The
 * array parser drops entries that are not hashtables and returns an array in JSON order, or null
 * when the input is not an array.
 */
using System.Collections;
using System.Collections.Generic;

public class FindOpponentResultData
{
    public string playerId;
    public SquadData squad;
    public int honorPoints;
    public int level;
    public int leaderboardPosition;
    public int honorPointsDeltaOnDefeat;

    public static FindOpponentResultData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable)) return null;

        Hashtable ht = (Hashtable)jsonObj;
        return new FindOpponentResultData()
        {
            playerId = MiniJSONUtils.GetString(ht, "playerId", string.Empty),
            squad = SquadData.FromJson(MiniJSONUtils.GetJson(ht, "squad", new Hashtable())),
            honorPoints = MiniJSONUtils.GetInt32(ht, "honorPoints", 0),
            level = MiniJSONUtils.GetInt32(ht, "level", 0),
            leaderboardPosition = MiniJSONUtils.GetInt32(ht, "leaderboardPosition", 0),
            honorPointsDeltaOnDefeat = MiniJSONUtils.GetInt32(ht, "honorPointsDeltaOnDefeat", 0),
        };
    }

    public static FindOpponentResultData[] FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList)) return null;

        ArrayList jsonArray = (ArrayList)jsonObj;
        List<FindOpponentResultData> dataList = new List<FindOpponentResultData>();
        for (int i = 0; i < jsonArray.Count; ++i)
        {
            FindOpponentResultData data = FromJson(jsonArray[i]);
            // Skipped entries shift later ones down, so indices in the result may differ from the
            // JSON.
            if (data != null)
                dataList.Add(data);
        }
        return dataList.ToArray();
    }
}
