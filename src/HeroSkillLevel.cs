/*
 * Holds a skill id paired with a level and builds instances from parsed JSON objects, either one
 * at a time or from an array. FromJsonArray runs each element through FromJson and drops null
 * results, so the returned list can be shorter than the input array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroSkillLevel
{
    public string skillId;
    public int level;
    public HeroSkillLevel()
    {
    }
    public HeroSkillLevel(string skillId, int level)
    {
        this.skillId = skillId;
        this.level = level;
    }
    public static HeroSkillLevel FromJson(object jsonObj)
    {
        if (jsonObj == null)
        {
            return null;
        }
        Hashtable hash = (Hashtable)jsonObj;
        // Missing keys fall back to an empty skill id and level 0.
        return new HeroSkillLevel(MiniJSONUtils.GetString(hash, "skillId", string.Empty), MiniJSONUtils.GetInt32(hash, "level", 0));
    }
    public static List<HeroSkillLevel> FromJsonArray(object jsonObj)
    {
        if (!(jsonObj is ArrayList))
        {
            return null;
        }
        ArrayList jsonArray = (ArrayList)jsonObj;
        List<HeroSkillLevel> list = new List<HeroSkillLevel>();
        for (int i = 0; i < jsonArray.Count; i++)
        {
            HeroSkillLevel heroSkillLevel = HeroSkillLevel.FromJson(jsonArray[i]);
            if (heroSkillLevel != null)
            {
                list.Add(heroSkillLevel);
            }
        }
        return list;
    }
}
