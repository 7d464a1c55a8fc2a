/*
 * Sells runes by sending their ids joined with commas, for example 4,7,9, and removing them
 * locally at once through SellRunes.
 */
using System.Collections.Generic;

public class CmdSellRune : GameServerCommand
	{
		public CmdSellRune(List<RuneData> runes) : base("sell_rune")
		{
			int[] runeIds = new int[runes.Count];
			for (int i = 0; i < runes.Count; i++)
			{
				runeIds[i] = runes[i].Id;
			}
			Parameters.Add("runesIds", StringUtil.JoinIntArray(runeIds, ","));
			GameData.Instance.PlayerData.SellRunes(runes);
		}
	}
