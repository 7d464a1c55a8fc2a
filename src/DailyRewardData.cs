/// <summary>
/// Stores daily reward progress: the current step and the server times of the last reward and of
/// the current cycle's start. FromJson reads the three values under the same names as the fields.
/// </summary>
public class DailyRewardData
{
    public int rewardStep;
    public int lastRewardTime = -1;
    public int startedCycleTime = -1;

    #region json
    public static DailyRewardData FromJson(object jsonObj)
    {
        if (!(jsonObj is System.Collections.Hashtable))
            return null;

        System.Collections.Hashtable ht = (System.Collections.Hashtable)jsonObj;

        DailyRewardData data = new DailyRewardData();
        {
            data.rewardStep = MiniJSONUtils.GetInt32(ht, "rewardStep", 0);
            data.lastRewardTime = MiniJSONUtils.GetInt32(ht, "lastRewardTime", 0);
            data.startedCycleTime = MiniJSONUtils.GetInt32(ht, "startedCycleTime", 0);
        }

        return data;
    }
    #endregion
}
