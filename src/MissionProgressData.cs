/*
 * Records a mission id with its starting value, parsed from JSON singly or as a list, and formats
 * itself as text for logging.
 */
using System.Collections;
using System.Collections.Generic;

public class MissionProgressData
{
    /// <summary>
    /// A starting value equal to this marks the mission as claimed; MissionsProgressData.IsClaimed
    /// compares against it.
    /// </summary>
    public const int STARTING_VALUE_CLAIMED = -1;

    public string MissionId;
    public int StartingValue;

    public static MissionProgressData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        MissionProgressData data = new MissionProgressData
        {
            MissionId = MiniJSONUtils.GetString(json, "MissionId", string.Empty),
            StartingValue = MiniJSONUtils.GetInt32(json, "StartingValue", 0),
        };

        return data;
    }

    public static List<MissionProgressData> FromJsonArray(ArrayList jsonArray)
    {
        List<MissionProgressData> response = new List<MissionProgressData>();

        // Elements that are not Hashtables come back null from FromJson and are skipped.
        foreach (var json in jsonArray)
        {
            MissionProgressData data = MissionProgressData.FromJson(json);
            if (data != null)
            {
                response.Add(data);
            }
        }

        return response;
    }

    public override string ToString()
    {
        return string.Format("MissionId: {0} StartingValue: {1}", MissionId, StartingValue);
    }
}
