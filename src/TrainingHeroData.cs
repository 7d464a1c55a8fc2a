/*
 * Records a hero id, a training slot and an EndTime, and parses that record from a JSON object
 * whose keys match the field names.
 */
using System.Collections;

public class TrainingHeroData
{
    public int HeroId;
    public int EndTime;
    public int TrainingSlot;

    public TrainingHeroData()
    {
    }

    public TrainingHeroData(int heroId, int endTime, int trainingSlot)
    {
        HeroId = heroId;
        EndTime = endTime;
        TrainingSlot = trainingSlot;
    }

    /// <summary>
    /// Returns null for non-Hashtable input; missing keys become 0.
    /// </summary>
    public static TrainingHeroData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}
		Hashtable src = (Hashtable)jsonObj;
		return new TrainingHeroData()
		{
			HeroId = MiniJSONUtils.GetInt32(src, "HeroId", 0),
			EndTime = MiniJSONUtils.GetInt32(src, "EndTime", 0),
	        TrainingSlot  = MiniJSONUtils.GetInt32(src, "TrainingSlot", 0),
		};
	}
}
