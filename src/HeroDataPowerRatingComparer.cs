/*
 * Orders heroes by power rating, highest first, with runes resolved through the player's squad.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroDataPowerRatingComparer : Comparer<HeroData>
{
	public override int Compare(HeroData x, HeroData y)
	{
		return (int)y.GetPowerRating(GameData.Instance.PlayerData.SquadData) - (int)x.GetPowerRating(GameData.Instance.PlayerData.SquadData);
	}
}
