/*
 * Keeps per-mission starting values as a list searched by mission id, supporting lookup,
 * insert-or-update, delete, a claimed check and a newline-joined text dump.
 */
using System.Collections;
using System.Collections.Generic;

public class MissionsProgressData
{
    public List<MissionProgressData> Missions = new List<MissionProgressData>();

    public int GetStartingValue(string missionId)
    {
        for (int i = 0; i < this.Missions.Count; i++)
        {
            if (this.Missions[i].MissionId == missionId)
            {
                return this.Missions[i].StartingValue;
            }
        }
        // A missing mission reads as 0, the same as a stored 0; HasMissionId tells the two apart.
        return 0;
    }

    public void SetStartingValue(string missionId, int startingValue)
    {
        bool recordDoesntExist = true;
        // Overwrites the first matching record; if none matches, a new record is appended, so
        // repeated calls for one id never add duplicates.
        for (int j = 0; j < this.Missions.Count; j++)
        {
            if (this.Missions[j].MissionId == missionId)
            {
                this.Missions[j].StartingValue = startingValue;
                recordDoesntExist = false;
                break;
            }
        }
        if (recordDoesntExist)
        {
            MissionProgressData newMissionProgressData = new MissionProgressData();
            newMissionProgressData.MissionId = missionId;
            newMissionProgressData.StartingValue = startingValue;
            
            this.Missions.Add(newMissionProgressData);
        }
    }

    public void Delete(string missionId)
    {
        // Removes every record with this id, including any duplicates loaded from JSON.
        this.Missions.RemoveAll(x => x.MissionId == missionId);
    }
    
    public bool HasMissionId(string missionId)
    {
        for (int i = 0; i < this.Missions.Count; i++)
        {
            if (this.Missions[i].MissionId == missionId)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsClaimed(string missionId)
    {
        // Example: a stored value of -1 counts as claimed, while a missing mission reads 0 and
        // does not.
        return this.GetStartingValue(missionId) == MissionProgressData.STARTING_VALUE_CLAIMED;
    }

    //reset all missions
    public void Clear()
    {
        this.Missions.Clear();
    }

    public static MissionsProgressData FromJson(object jsonObj)
    {
        if (!(jsonObj is Hashtable))
            return null;

        Hashtable json = (Hashtable)jsonObj;
        MissionsProgressData data = new MissionsProgressData
        {
            Missions = MissionProgressData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "Missions", new ArrayList())),
        };

        return data;
    }

    public override string ToString()
    {
        string str = string.Empty;
        foreach (MissionProgressData missionData in this.Missions)
        {
            // A newline goes only between records, so there is none before the first or after the
            // last.
            if (str != string.Empty)
                str += "\n";
            str += missionData.ToString();
        }
        return str;
    }

}
