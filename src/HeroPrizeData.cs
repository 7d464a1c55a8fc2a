/*
 * Describes a hero given as a prize, read from a Hashtable whose keys match the field names. Empty
 * id, 0 and false are passed as fallbacks. FromJsonArray parses a list of them, skipping elements
 * that are not Hashtables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroPrizeData
{
	public string AvatarId;
	public HeroQuality Quality;
	public int Level;
	public HeroPersonality Personality;
	public bool Shiny;
	public static HeroPrizeData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}
		Hashtable json = (Hashtable)jsonObj;
		return new HeroPrizeData
		{
			AvatarId = MiniJSONUtils.GetString(json, "AvatarId", string.Empty),
			Quality = (HeroQuality)MiniJSONUtils.GetInt32(json, "Quality", 0),
			Level = MiniJSONUtils.GetInt32(json, "Level", 0),
			Personality = (HeroPersonality)MiniJSONUtils.GetInt32(json, "Personality", 0),
			Shiny = MiniJSONUtils.GetBool(json, "Shiny", false)
		};
	}
	public static HeroPrizeData[] FromJsonArray(object jsonObj)
	{
		// Input that is not an ArrayList gives null rather than an empty array.
		if (!(jsonObj is ArrayList))
		{
			return null;
		}
		ArrayList jsonArray = (ArrayList)jsonObj;
		List<HeroPrizeData> list = new List<HeroPrizeData>();
		for (int i = 0; i < jsonArray.Count; i++)
		{
			HeroPrizeData heroPrizeData = HeroPrizeData.FromJson(jsonArray[i]);
			if (heroPrizeData != null)
			{
				list.Add(heroPrizeData);
			}
		}
		return list.ToArray();
	}
}
