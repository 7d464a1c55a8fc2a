/*
 * Orders heroes by their faction's Order, lowest first.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroDataFactionComparer : Comparer<HeroData>
{
	public override int Compare(HeroData x, HeroData y)
	{
		return x.FactionEntry.Order - y.FactionEntry.Order;
	}
}
